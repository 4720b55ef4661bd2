using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>MatchActionEventConverter</c> is a class that knows how to convert
/// MatchAction AnalogEvents into an Analog library format.
///
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "core_game" )
///        .EventData( "game_id", "5e39cdb8-68dd-4aff-b024-c74be9fecc9c" )
///        .EventData( "event_type", "question_timeout" );
///
/// The following table outlines how arguments will be persisted to the
/// event in Snowplow
/// 
/// game_id --> match_id
/// categoryName: 'Program Event Type' (static value)
/// Others are stored in event_info.data.*
/// </summary>
public class MatchActionEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type",
		"game_id"
	};

	public MatchActionEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// game_id must be a string in Guid format. A malformed value throws FormatException, and
		// null throws ArgumentNullException.
		var matchId = new Guid((string)analogEvent[ "game_id" ]);
		// event_type becomes the action name. So every core_game type without its own event_type
		// route becomes a MatchAction.
		var actionName = (string)analogEvent[ "event_type" ];

		var baseEvent = new MatchAction( matchId, actionName );

		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}
}
