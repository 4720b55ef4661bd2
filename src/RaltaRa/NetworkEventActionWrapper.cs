/*
 * Routes the outcome of one HTTP request to both the event manager and the caller. On success or
 * failure the response body first goes to the manager's ExecuteJSON, which dispatches any server
 * events, and only then does the caller's optional callback run; a timeout skips dispatch and only
 * notifies the caller.
 */
using System;
using UnityEngine;


namespace RaltaRa
{
	public class NetworkEventActionWrapper {
		public Action<HTTPResponse> dataManagerSuccess;
		public Action<HTTPResponse> dataManagerFailure;
		public Action dataManagerTimeout = null;
		private NetworkEventManager manager;

		public NetworkEventActionWrapper(NetworkEventManager manager, Action<HTTPResponse> success, Action<HTTPResponse> failure, Action timeout) {
			this.manager = manager;
			this.dataManagerSuccess = success;
			this.dataManagerFailure = failure;
			this.dataManagerTimeout = timeout;
		}

		public void networkSuccess(HTTPResponse response) {
			manager.ExecuteJSON(response.Body);

			if (this.dataManagerSuccess != null) {
				this.dataManagerSuccess(response);
			}
		}

		public void networkFailure(HTTPResponse response) {
			Debug.Log("Failed to send request");
			manager.ExecuteJSON(response.Body);

			if (this.dataManagerFailure != null) {
				this.dataManagerFailure(response);
			}
		}

		public void networkTimeout() {
			Debug.Log("Failed to send request due to timeout");

			if (this.dataManagerTimeout != null) {
				this.dataManagerTimeout();
			}
		}

		public void Send(HTTPRequest req, float timeout) {
			if (this.dataManagerTimeout == null) {
				// With no timeout callback, no timeout handler is passed and the timeout argument
				// is replaced by a fixed 10.
				req.Send(this.networkSuccess, this.networkFailure, null, 10);
			} else {
				req.Send(this.networkSuccess, this.networkFailure, this.networkTimeout, timeout);
			}
		}
	}
}
