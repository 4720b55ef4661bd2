using System;
using UnityEngine;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>FacebookConnectEventConverter</c> is a class that knows how to convert
/// FacebookConnect AnalogEvents into an Analog library format.
///
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "social" )
///        .EventData( "event_type", "facebook_connect" )
///        .EventData( "first_name", "Redacted_First_Name" )
///        .EventData( "last_initial", "Redacted_Last_Initial" )
///        .EventData( "name", "Redacted_Full_Name" )
///        .EventData( "facebook_id", "redacted_facebook_id" );
/// </summary>
public class FacebookConnectEventConverter : EventConverter {

	public FacebookConnectEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// first_name, last_initial, name and facebook_id are all required strings, and a missing
		// one throws KeyNotFoundException.
		var firstName = (string)analogEvent[ "first_name" ];
		var lastInitial = (string)analogEvent[ "last_initial" ];
		var fullName = (string)analogEvent[ "name" ];
		var friendsCount = string.Empty; //Setting to Empty as Analog does not consume this yet
		var facebookId = (string)analogEvent[ "facebook_id" ];

		// AddAllEventData is not called, so every key other than these four is dropped. The
		// trailing arguments are passed as empty strings.
		var baseEvent = new FacebookConnect( firstName, lastInitial, fullName, friendsCount, facebookId, string.Empty, string.Empty, string.Empty, string.Empty );

		return baseEvent;
	}
}
