using System;
using System.Collections.Generic;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>GenericEventConverter</c> is a class that knows how to convert
/// generic AnalogEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "ui" )
///        .EventData( "event_type", "ui_pushed" )
///        .EventData( "ui_name", "win_screen" );
///
/// The following table outlines how arguments will be persisted to the
/// event in Snowplow
/// 
/// event_category --> categoryName
/// event_type --> actionName
/// game_id --> match_id
///
/// Any other fields will be listed as event_info.data.*
/// </summary>
public class GenericEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type",
		"game_id"
	};

	public GenericEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		var eventCategory = (string)analogEvent[ "event_category" ];
		var eventType = (string)analogEvent[ "event_type" ];

		var category = default(string);
		switch( eventCategory ) {
		// Only "ui_ftue" is renamed, to "ftue". Every other category passes through unchanged.
		case "ui_ftue":
			category = "ftue";
			break;
		default:
			category = eventCategory;
			break;
		}

		// Add uniquely identifying attributes if they're sent in the analogEvent
		if( analogEvent.ContainsKey( "game_id" ) ) {
			// game_id is copied to match_id and is itself excluded, so the data carries only
			// match_id. The caller's event is changed in place.
			analogEvent.Add( "match_id", (string)analogEvent[ "game_id" ] );
		}

		var baseEvent = new GenericEvent( category, eventType );

		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}

}
