using System.Collections.Generic;
using UnityEngine;

using JsonDict = System.Collections.Generic.Dictionary<string, object>;
using RaltaRa.LitJson;

namespace RaltaRa { 
	/// <summary>
	/// Holds a command with its payload both as parsed JSON and as a JSON string. ToObject reads
	/// the string form.
	/// </summary>
	public class NetworkDataEvent {
		// get only properties
		public string Command { get; private set; }
		public JsonData JsonPayload;
		public string Payload;

		// Private constructor
		NetworkDataEvent(string command) {
			Command = command;
		}

		// Construct a message from JSON data
		public static NetworkDataEvent FromJsonData(string command, JsonData jsonPayload) {
			// Create the object
			var ev = new NetworkDataEvent(command);

			// With a null payload both forms stay null.
			if (jsonPayload != null) {
				ev.JsonPayload = jsonPayload;
				ev.Payload = ev.JsonPayload.ToJson();
			}

			return ev;
		}

		// Construct a message from an object, which we'll serialize to JSON
		public static NetworkDataEvent FromObject(string command, object objToSerialize) {
			// Create the object
			var ev = new NetworkDataEvent(command);
			// Serializing and then reparsing keeps JsonPayload matching the string that ToObject
			// will read.
			ev.Payload = JsonMapper.ToJson(objToSerialize);
			ev.JsonPayload = JsonMapper.ToObject(ev.Payload);

			return ev;
		}

		public T ToObject<T>() {
			return JsonMapper.ToObject<T>(this.Payload);
		}
	}
}
