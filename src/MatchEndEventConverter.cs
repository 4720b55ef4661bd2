using System;
using System.Collections.Generic;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>MatchEndEventConverter</c> is a class that knows how to convert MatchEnd AnalogEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData("event_category", "application")
///        .EventData("event_type", "game_end")
///        .EventData( "game_id", "5e39cdb8-68dd-4aff-b024-c74be9fecc9c" )
///	   .EventData( "end_status", "Complete" )
///        .EventData( "boosts_redeemed", 0 )
///	   .EventData( "questions_answered", "20" );
///
/// The following table outlines how arguments will be persisted to the
/// event in Snowplow
/// 
/// game_id --> match_id
/// end_status --> end_status
/// Others are stored in event_info.data.*
/// </summary>
public class MatchEndEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type",
		"game_id",
		"games_played"
	};

	public MatchEndEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// game_id is required and must be in Guid format, or the constructor throws.
		var matchId = new Guid((string)analogEvent[ "game_id" ]);
		var baseEvent = new MatchEnd( matchId );

		// Using optional typed values for optional fields
		if( analogEvent.ContainsKey( "games_played" ) ) {
			// games_played must be a boxed int. It is re-added as matches_played and the original
			// is excluded, so only matches_played reaches event_info.data. end_status is forwarded
			// as ordinary data.
			analogEvent.Add( "matches_played", (int)analogEvent[ "games_played" ] );
		}

		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}
}
