using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>EventLoadEndEventConverter</c> is a class that knows how to convert EventLoadEnd AnalogEvents into an Analog library
///
/// Example event:
///    var event = new AnalogEvent()
///        .EventData( "event_category", "application" )
///        .EventData( "event_type", "content_download_end" )
///        .EventData( "name", "Game Name" )
///        .EventData( "ip_address", "10.1.2.2" );
/// </summary>
public class EventLoadEndEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type",
		"name"
	};

	public EventLoadEndEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// name is required and becomes the content type. It is excluded from the copy so it isn't
		// duplicated, while keys such as ip_address are forwarded.
		var contentType = (string)analogEvent[ "name" ];
		var baseEvent = new EventLoadEnd(contentType);
		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}
}
