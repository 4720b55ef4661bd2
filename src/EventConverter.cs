using System;
using System.Collections.Generic;
using Velrilix.Library.Analog.Events.Base;

/// <summary>
///     <c>EventConverter</c> is an abstract class that should be derived.
/// </summary>
public class EventConverter {

	public EventConverter() {

	}

	/// Converts an AnalogEvent into an Analog BaseEvent
	public virtual BaseEvent Convert(AnalogEvent analogEvent) {
		// The base version always throws, so any converter placed in a routing map must override
		// Convert.
		throw new System.Exception( "EventConverter: Convert must be implemented by the superclass." );
	}

	/// <summary>
	/// Adds all data from AnalogEvent into the baseEvent
	/// </summary>
	/// <param name="baseEvent">Base event.</param>
	/// <param name="analogEvent">Analog event.</param>
	/// <param name="exceptions">Exceptions is a set of exceptions to ignore.</param>
	protected void AddAllEventData( BaseEvent baseEvent, AnalogEvent analogEvent, HashSet<string> exceptions = null ) {
		foreach (var kvp in analogEvent) {
			if( exceptions != null && exceptions.Contains( kvp.Key ) ) {
				continue;
			}
			// The indexer overwrites a key already in event_info.data rather than failing. With a
			// null exception set, every key is copied.
			baseEvent.event_info.data[kvp.Key] = kvp.Value;
		}
	}
}
