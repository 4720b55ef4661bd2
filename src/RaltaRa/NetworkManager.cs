using System;
using System.Collections;
using UnityEngine;

namespace RaltaRa {
	/// <summary>
	/// The game's one event channel to the server: a static front over a single
	/// NetworkEventManager. Listeners may be added before Initialize; they are kept when the
	/// endpoint is set or changed later.
	/// </summary>
	public static class NetworkManager {
		/// <summary>
		/// Seconds to wait before sending an event again after a transient failure or a timeout.
		/// </summary>
		public const float SecondsBetweenTries = 3f;

		static readonly NetworkEventManager eventManager = new NetworkEventManager(null);

		public static bool Initialized {
			get { return !string.IsNullOrEmpty(eventManager.Endpoint); }
		}

		/// <summary>
		/// Points the channel at path on the current Settings endpoint, e.g. "/api/client_event",
		/// so Settings.Instance.Endpoint must be set first.
		/// </summary>
		public static void Initialize(string path) {
			eventManager.Endpoint = HTTP.URLFor(path);
		}

		public static void AddListener(string eventName, NetworkEventCommandHandler.HandlerDelegate handler) {
			eventManager.AddListener(eventName, handler);
		}

		public static void RemoveListener(string eventName, NetworkEventCommandHandler.HandlerDelegate handler) {
			eventManager.RemoveListener(eventName, handler);
		}

		/// <summary>
		/// Sends the event with a null payload.
		/// </summary>
		public static void SendEvent(string eventName, Action<HTTPResponse> successAction = null, Action<HTTPResponse> failureAction = null) {
			SendObject(eventName, null, successAction, failureAction);
		}

		/// <summary>
		/// Posts {event, payload}; the reply's events reach the listeners before the success or
		/// failure action runs. With maxTries above 1, a transient failure (no answer, 408, 5xx
		/// gateway codes) or a timeout sends the event again after SecondsBetweenTries, and the
		/// failure or timeout action runs only for the last try. Other failures end at once.
		/// </summary>
		public static void SendObject(string eventName, object payload, Action<HTTPResponse> successAction = null, Action<HTTPResponse> failureAction = null, Action timeoutAction = null, float timeoutInSeconds = 10f, int maxTries = 1) {
			if (!Initialized) {
				throw new InvalidOperationException("NetworkManager.Initialize must be called before sending " + eventName);
			}

			Send(eventName, payload, successAction, failureAction, timeoutAction, timeoutInSeconds, Math.Max(1, maxTries), 1);
		}

		static void Send(string eventName, object payload, Action<HTTPResponse> successAction, Action<HTTPResponse> failureAction, Action timeoutAction, float timeoutInSeconds, int maxTries, int tryNumber) {
			if (tryNumber >= maxTries) {
				eventManager.SendObject(eventName, payload, successAction, failureAction, timeoutAction, timeoutInSeconds);
				return;
			}

			Action sendAgain = () => Send(eventName, payload, successAction, failureAction, timeoutAction, timeoutInSeconds, maxTries, tryNumber + 1);

			Action<HTTPResponse> onFailure = response => {
				if (response.TransientFailure) {
					Debug.Log("Sending " + eventName + " failed (try " + tryNumber + " of " + maxTries + "), trying again");
					RetryLater(sendAgain);
				} else if (failureAction != null) {
					failureAction(response);
				}
			};

			// Only a caller's timeout action arms the request timeout; without one the request has
			// no time limit of its own and ends in success or failure.
			Action onTimeout = null;
			if (timeoutAction != null) {
				onTimeout = () => {
					Debug.Log("Sending " + eventName + " timed out (try " + tryNumber + " of " + maxTries + "), trying again");
					RetryLater(sendAgain);
				};
			}

			eventManager.SendObject(eventName, payload, successAction, onFailure, onTimeout, timeoutInSeconds);
		}

		static void RetryLater(Action send) {
			HTTP.Instance.StartCoroutine(WaitThen(SecondsBetweenTries, send));
		}

		static IEnumerator WaitThen(float seconds, Action then) {
			yield return new WaitForSeconds(seconds);
			then();
		}
	}
}
