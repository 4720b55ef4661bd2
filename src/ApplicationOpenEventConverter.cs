using System;
using UnityEngine;
using Velrilix.Library.Analog.Events;

/// <summary>
///     <c>ApplicationOpenEventConverter</c> is a class that knows how to convert
///     ApplicationOpen AnalogEvents into an Analog library format.
///
///     Example event:
///
///         var event = new AnalogEvent()
///             .EventData( "event_category", "application" )
///             .EventData( "event_type", "application_open" );
/// </summary>
public class ApplicationOpenEventConverter : EventConverter {

	public ApplicationOpenEventConverter() {
	}

	///<inheritdoc/>
	public override Velrilix.Library.Analog.Events.Base.BaseEvent Convert(AnalogEvent analogEvent) {
		// This serves both application_open and application_resume. Both are sent as the same
		// ApplicationOpen, with no payload data.
		return new ApplicationOpen();
	}
}
