using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>ApplicationUpdateUserIdEventConverter</c> is a class that knows how to convert
/// ApplicationUpdateUserId AnalogEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///	.EventData( "event_category", "application" )
///	.EventData( "event_type", "update_user" )
///     .EventData( "new_user_id", "b4f38b4feda7c07c339ace2956c18f4cf30d7e649aea2cce95cf94b4fd01f252" )
///	.EventData( "old_user_id", "a3e27d5e37f9c67952e00ff9234740e7810530f9d9c74827d9ffee4c2f6fea4d" );
///
/// The following attributes are added at the point that the join occurs:
///
/// new_user_id
/// old_user_id (optional)
/// </summary>
public class ApplicationUpdateUserIdEventConverter : EventConverter {

	private HashSet<string> exceptions = new HashSet<string>() {
		"event_category",
		"event_type"
	};
	public ApplicationUpdateUserIdEventConverter() {
	}

	///<inheritdoc/>
	public override BaseEvent Convert(AnalogEvent analogEvent) {
		//Setting to false if the old user id is contained in the event
		var isAnonymous = true;
		// Only the presence of the key counts, not its value. An old_user_id holding null or an
		// empty string still marks the user as not anonymous.
		if( analogEvent.ContainsKey( "old_user_id" ) ) {
			isAnonymous = false;
		}
		var baseEvent = new ApplicationUpdateUserId( isAnonymous );

		// new_user_id and old_user_id travel as ordinary event data, not as constructor arguments.
		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}
}
