using System;
using System.Collections.Generic;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>MatchStartEventConverter</c> is a class that knows how to convert Jeopardy
/// MatchStart AnalogEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData("event_category", "application")
///        .EventData("event_type", "game_start")
///        .EventData( "game_id", "5e39cdb8-68dd-4aff-b024-c74be9fecc9c" )
///        .EventData( "boosts_owned", 1000 )
///        .EventData( "match_status", "start_new" )
///        .EventData( "range", "1-99" )
///        .EventData( "skill_level", 0 )
///        .EventData( "boosts_redeemed", 0 )
///        .EventData( "available_questions_count", 0 )
///        .EventData( "available_questions_tags", "None" );
///
/// The following table outlines how arguments will be persisted to the
/// event in Snowplow
/// 
/// game_id --> match_id
/// match_status --> match_status
/// Others are stored in event_info.data.*
/// </summary>
public class MatchStartEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type",
		"game_id",
		"games_played"
	};

	public MatchStartEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// game_id is required and must be in Guid format, or the constructor throws.
		var matchId = new Guid((string)analogEvent[ "game_id" ]);
		var baseEvent = new MatchStart( matchId );

		// Using optional typed values for optional fields
		if( analogEvent.ContainsKey( "games_played" ) ) {
			// games_played must be a boxed int. It is re-added as matches_played and the original
			// is excluded, so only matches_played reaches event_info.data. match_status and the
			// other keys are forwarded as ordinary data.
			analogEvent.Add( "matches_played", (int)analogEvent[ "games_played" ] );
		}

		AddAllEventData( baseEvent, analogEvent, exceptions);
		return baseEvent;
	}
}
