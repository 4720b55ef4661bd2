using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

// <summary>
/// <c>EventLoadStartEventConverter</c> is a class that knows how to convert Jeopardy EventLoadStart AnalogEvents into an Analog library format.
///
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "application" )
///        .EventData( "event_type", "content_download_start" )
///        .EventData( "name", "Game Name" )
///        .EventData( "ip_address", "10.1.2.2" );
///
/// </summary>
public class EventLoadStartEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type",
		"name"
	};

	public EventLoadStartEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// name is required and becomes the content type. It is excluded from the copy so it isn't
		// duplicated, while other keys such as ip_address are forwarded.
		var contentType = (string)analogEvent[ "name" ];
		var baseEvent = new EventLoadStart(contentType);
		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}
}
