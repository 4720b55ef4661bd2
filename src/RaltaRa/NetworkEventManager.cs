/*
 * Sends events as authenticated JSON POSTs to one endpoint and dispatches the events a server
 * returns to per-command handlers. Each send wraps its payload in an upstream envelope and hands
 * the request to a wrapper, which feeds the response body back into ExecuteJSON; that parses a
 * list of downstream envelopes and calls Execute for each in order. Handler entries are created on
 * demand, so adding, removing or executing an unknown command registers an empty entry instead of
 * failing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using JsonDict = System.Collections.Generic.Dictionary<string, object>;
using RaltaRa.LitJson;

namespace RaltaRa {
    /// <summary>
    /// One element of a response body: an event name and its raw JSON payload, aliased to the event
    /// and payload keys.
    /// </summary>
    public class NetworkDownstreamEvent {
		[JsonAlias("payload", false)]
		public JsonData Payload;

		[JsonAlias("event", false)]
		public string eventName;
	}

	public class NetworkUpstreamEvent {
		[JsonAlias("payload", false)]
		public object Payload;

		[JsonAlias("event", false)]
		public string eventName;
	}

	public class NetworkEventManager {
		public string Endpoint { get; set; }
		public Dictionary<string, NetworkEventCommandHandler> CommandHandlers = new Dictionary<string, NetworkEventCommandHandler>();

		public NetworkEventManager(string url) {
			Endpoint = url;
		}

		/// <summary>
		/// Handlers combine as a multicast delegate: adding one twice makes it run twice, and each
		/// removal takes out one copy.
		/// </summary>
		public void AddListener(string command, NetworkEventCommandHandler.HandlerDelegate handler) {
			checkHandlerExist(command);
			CommandHandlers[command].Handler += handler;
		}

		public void RemoveListener(string command, NetworkEventCommandHandler.HandlerDelegate handler) {
			checkHandlerExist(command);
			CommandHandlers[command].Handler -= handler;
		}

		public void Execute(NetworkDataEvent ev) {
			checkHandlerExist(ev.Command);
			CommandHandlers[ev.Command].Execute(ev);
		}

		public void ExecuteJSON(string rawJson) {
			try {
				var events = JsonMapper.ToObject<List<NetworkDownstreamEvent>>(rawJson);

				// If parsing yields null, an empty list is used, so nothing is dispatched and
				// nothing is logged.
				if (events == null) {
					events = new List<NetworkDownstreamEvent>();
				}

				foreach(var ev in events) {
					string commandNm = ev.eventName;
					var payload = ev.Payload;
					Execute(NetworkDataEvent.FromJsonData(commandNm, payload));
				}
			} catch (KeyNotFoundException) {
				Debug.Log("Received invalid event from server");
			} catch (Exception e) {
				Debug.Log("Received an exception while attempting to ExecuteJSON: " + e.Message+", "+e);
				Debug.Log("Stack: " + e.StackTrace);
				Debug.Log("The JSON was: "+rawJson);
			}
		}

		public void SendObject(string eventName, object toEncode, Action<HTTPResponse> onSuccess = null, Action<HTTPResponse> onFailure = null, Action onTimeout = null, float timeout = 10.0f) {
			// Build up the upstreamEvent object
			var upstreamEvent = new NetworkUpstreamEvent();
			upstreamEvent.eventName = eventName;
			upstreamEvent.Payload = toEncode;

			// Build up the request
			var req = HTTP.AuthPOSTJson(Endpoint, upstreamEvent);
			var netEventWrapper = new NetworkEventActionWrapper(this, onSuccess, onFailure, onTimeout);
			netEventWrapper.Send(req, timeout);
		}

		public void SendObjectRoute(string eventName, object toEncode, Action<HTTPResponse> onSuccess = null, Action<HTTPResponse> onFailure = null, Action onTimeout = null, float timeout = 10.0f) {
			// Build up the upstreamEvent object
			var upstreamEvent = new NetworkUpstreamEvent();
			upstreamEvent.Payload = toEncode;

			// Build up the request
			var req = HTTP.AuthPOSTJson(Endpoint+"/"+eventName, upstreamEvent);
			// Unlike SendObject, the event name goes into the URL path and the envelope's
			// eventName is left null.
			var netEventWrapper = new NetworkEventActionWrapper(this, onSuccess, onFailure, onTimeout);
			netEventWrapper.Send(req, timeout);
		}

		public void SendEvent(string eventName, Action<HTTPResponse> onSuccess = null, Action<HTTPResponse> onFailure = null) {
			// No timeout callback is passed, so the wrapper falls back to its fixed 10-second
			// timeout.
			SendObject(eventName, null, onSuccess, onFailure);
		}

		void checkHandlerExist(string command) {
			if (!CommandHandlers.ContainsKey(command)) {
				CommandHandlers.Add(command, new NetworkEventCommandHandler());
			}
		} 
	}
}
