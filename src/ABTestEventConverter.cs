using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
/// <c>ABTestEventConverter</c> is a class that knows how to convert a
/// ABTest AnalogEvents into an Analog library format.
/// 
/// Example event:
///
///    var event = new AnalogEvent()
///        .EventData( "event_category", "ab_test" )
///        .EventData( "event_type", "ab_test_join" )
///        .EventData( "test_name", "prizes" )
///        .EventData( "choice_name", "A" );
///
/// The following attributes are added at the point that the join occurs:
///
/// event_category
/// event_type
/// test_name
/// choice_name
/// </summary>
public class ABTestEventConverter : EventConverter {

	/// <summary>
	/// These keys are kept out of event_info.data because they only route the event or reach ABJoin
	/// as arguments.
	/// </summary>
	private HashSet<string> exceptions = new HashSet<string>() {
		"choice_name",
		"event_category",
		"event_type",
		"test_name"
	};

	public ABTestEventConverter() {
	}

	public override BaseEvent Convert(AnalogEvent analogEvent) {
		// All three keys must be present, or KeyNotFoundException is thrown. Their values must be
		// strings, or the cast fails.
		var eventType = (string)analogEvent[ "event_type" ];
		var experimentName = (string)analogEvent[ "test_name" ];
		var experimentGroup = (string)analogEvent[ "choice_name" ];

		BaseEvent baseEvent = null;
		// Only "ab_test_join" builds an ABJoin. Every other type routed here, such as
		// "ab_test_exit", becomes a generic exit event.
		if( eventType == "ab_test_join" ) {
			baseEvent = new ABJoin( experimentName, experimentGroup );
		} else {
			// The Analog ABTest exit event has two required fields: experiement_name and
			// experiment_group.  Add these in.
			analogEvent[ "experiment_name" ] = experimentName;
			analogEvent[ "experiment_group" ] = experimentGroup;

			baseEvent = new GenericEvent( "ab_test", "exit_experiment" );
		}

		// experiment_name and experiment_group are not in exceptions, so on the exit path they are
		// forwarded into event_info.data.
		AddAllEventData( baseEvent, analogEvent, exceptions );
		return baseEvent;
	}
}
