/*
 * Handles push token registration and incoming notification delivery on one persistent component.
 * RegisterPushToken only raises a flag and stores callbacks; on the next Update the native
 * registrar is asked once for a token, an empty token fails the registration at once, and a real
 * one is posted with the platform to the backend, whose response resolves the stored callbacks.
 * Update also hands notifications to a single receive callback and flushes the native message
 * queue whenever the native side has set the check flag, but only after that callback is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using JsonDict = System.Collections.Generic.Dictionary<string, object>;

namespace RaltaRa {
  public class Push : SingletonMonoBehaviour<Push> {
    // Internal tracking state
    bool registering = false;
    Action<string> registerSuccess;
    Action registerFailure;

    bool deregistering = false;
    Action deregisterSuccess;
    Action deregisterFailure;

    bool shouldCheckForMessages = false;
    Action<string> onReceiveNotification = null;

    public void CheckForMessages() {
		AndroidJavaClass tinyPluginClass = new AndroidJavaClass( "com.velrilix.servicesplugin.Registrar" );
		tinyPluginClass.CallStatic("flushQueue");

		shouldCheckForMessages = false;
    }

    //
    // Device Native API
    //
    public void RegisterPushToken(Action<string> success = null, Action failure = null) {
    // Already registering? Don't bother
      if (registering) {
        // A call made while one is pending is ignored, and its callbacks are never invoked.
        Debug.Log("Already registering push token");
        return;
      }

      registering = true;
      registerSuccess = success;
      registerFailure = failure;

      RequestPushPermissions();
    }

    public void ClearAllNotifications() {
      Debug.Log("Clearing all notifications");
    }

    public void UnregisterPushToken(Action success = null, Action failure = null) {
      if (deregistering) {
        Debug.Log("Already deregistering token");
        return;
      }

      deregistering = true;
      deregisterSuccess = success;
      deregisterFailure = failure;
    }

    public void AckNotification(string uid) {
      Debug.Log("Acknowledging notification: "+uid);
    }

    // Called by and from the native code
    public void ReceiveNotification(string jsonPayload) {
      if (this.onReceiveNotification != null) {
    	 this.onReceiveNotification(jsonPayload);
      }
    }

    /// <summary>
    /// Only the exact lowercase string true sets the flag; True or any other text clears it.
    /// </summary>
    public void SetShouldCheckForMessages(string booleanString) {
      this.shouldCheckForMessages = (booleanString == "true");
    }

    public void SetReceiveNotificationCallback(Action<string> onReceiveCallback) {
      onReceiveNotification = onReceiveCallback;
    }

    // MonoBehavior update
    void Update() {
      // Runs before the callback check, so registration proceeds even when no receive callback is
      // set.
      checkRegistrationState();

  		if (this.onReceiveNotification == null) {
  			return;
  		}

      checkPushQueue();

  		// CheckForMessages clears this flag, so each true from the native side causes one flush.
  		if (!this.shouldCheckForMessages) {
  			return;
  		}
      CheckForMessages();
    }

    //
    // Private Methods
    //
    public void RequestPushPermissions() {
    }

    void checkPushQueue() {
    }

    void checkRegistrationState() {
		if (!this.registering && !this.deregistering) {
			return;
		}

		if (registering) {
			AndroidJavaClass tinyPluginClass = new AndroidJavaClass( "com.velrilix.servicesplugin.Registrar" );
			var token = tinyPluginClass.CallStatic<string>("getToken", "YOUR_GCM_SENDER_ID");

			// There is no retry: a null or empty token resolves as failed and clears the pending
			// flag.
			if (String.IsNullOrEmpty(token)) {
				resolveRegistration(false);
				return;
			}

			reportToBackend(token);
		}
    }

    void reportToBackend(string token) {
      // Cleared before the request goes out so later frames do not fetch and post the token again
      // while it is in flight.
      registering = false;

      Debug.Log("Reporting push token to backend: "+token);

      Action<HTTPResponse> netSuccess = (HTTPResponse resp) => {
        resolveRegistration(true, token);
      };

      Action<HTTPResponse> netFailure = (HTTPResponse resp) => {
        resolveRegistration(false, token);
      };

      WWWForm postParams = new WWWForm();
      postParams.AddField("platform", Device.Native.Platform); 
      postParams.AddField("token", token);

      HTTPRequest req = HTTP.AuthPOST(HTTP.URLFor("/services/v1/notification_tokens"), postParams);
      req.Send(netSuccess, netFailure, null, 10f);
    }

    void resolveDeregistration(bool success) {
      if (success) {
        if (deregisterSuccess != null) {
          deregisterSuccess();
        }
      } else {
        if (deregisterFailure != null) {
          deregisterFailure();
        }
      }

      // Reset the state
      deregistering = false;
      deregisterSuccess = null;
      deregisterFailure = null;
    }

    /// <summary>
    /// Runs at most one stored callback, then resets the flag and drops both callbacks so a new
    /// registration can start.
    /// </summary>
    void resolveRegistration(bool success, string token = null) {
      if (success) {
        if (registerSuccess != null) {
          registerSuccess(token);
        }
      } else {
        if (registerFailure != null) {
          registerFailure();
        }
      }

      // Reset state
      registering = false;
      registerSuccess = null;
      registerFailure = null;
    }
  }
}
