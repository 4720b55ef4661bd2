using System;
using Velrilix.Library.Analog.Events;

/// <summary>
/// <c>ApplicationInstallEventConverter</c> is a class that knows how to convert Jeopardy
/// ApplicationInstall AnalogEvents into an Analog library format.
///
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "application" )
///        .EventData( "event_type", "application_install" );
/// </summary>
public class ApplicationInstallEventConverter : EventConverter {

	public ApplicationInstallEventConverter() {
	}

	///<inheritdoc/>
	public override Velrilix.Library.Analog.Events.Base.BaseEvent Convert(AnalogEvent analogEvent) {
		// The incoming payload is ignored. Only the install itself is reported, with no extra
		// data.
		return new ApplicationInstall();
	}
}
