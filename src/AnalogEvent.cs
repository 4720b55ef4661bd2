using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class AnalogEvent : Dictionary<string, object> {

	/// Construct an empty AnalogEvent 
	public AnalogEvent() {

	}

	/// Dispatch this event to the configured Analog server.
	///
	/// @param contextDataOverrides: property overrides to apply to the dispatched event
	/// see JeopardyLoggerConfig.cs for local context data overrides needed for the client
	[Conditional("ANALOG_ENABLED")]
	public void Dispatch(Dictionary<string, object> contextDataOverrides) {
		// Calls to this method are compiled away unless ANALOG_ENABLED is defined. The context is
		// updated before conversion and send, so this event goes out with context built from these
		// overrides.
		AnalogAnalytics.Instance.UpdateEventContext(JeopardyLoggerConfig.GetContextData(contextDataOverrides));
		var baseEvent = AnalogEventConverter.Convert(this);
		AnalogAnalytics.Instance.Send(baseEvent);
	}

	/// Append a key-value pair to the event payload.  Repeated method invocations
	/// can chain these calls to create events with full payloads.
	/// 
	/// @param key key name of key-value pair to be added
	/// @param value value of key-value pair to be added
	/// 
	/// @returns this event
	public AnalogEvent EventData(string key, object value) {
		// The indexer overwrites, so repeating a key keeps the last value instead of throwing.
		this[key] = value;
		return this;
	}
}
