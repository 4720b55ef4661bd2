using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>AppCrashEventConverter</c> is a class that knows how to convert
/// AppCrash AnalogEvents into an Analog library format.
///
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "app_crash" )
///        .EventData( "event_type", "application_crash_unhandled_exception" )
///
/// The following attributes are added at the point that the event_type =
///     'application_crash_unhandled_exception' is detected when we set up the
///     client logger:
///
/// sku
/// version
/// </summary>
public class AppCrashEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type"
	};

	public AppCrashEventConverter() {
	}

	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// Category and action are fixed, whatever event_category was sent, so only the event_type
		// route decides that this converter runs.
		var baseEvent = new GenericEvent( "app_crash", "application_crash_unhandled_exception" );
		// Every other key, such as sku and version, is forwarded into event_info.data.
		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}
}
