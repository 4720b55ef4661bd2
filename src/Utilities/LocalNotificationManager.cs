using System;
using RaltaRa;
using UnityEngine;
using Newtonsoft.Json;

namespace Utilities
{
	public class LocalNotificationManager : SingletonMonoBehaviour<LocalNotificationManager>
	{
		AndroidJavaObject androidPlugin;
		AndroidJavaObject androidContext;
		bool shouldCheckForNotifications = false;
		Action<LocalNotificationType> onReceiveNotification;
		
		public LocalNotificationManager()
		{
			// Every plugin call below goes through AndroidPluginExists, so each one does nothing
			// while androidPlugin is null, and Cancel returns false.
			if (androidPlugin == null)
			{
				//get the current activity
				using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					androidContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
	
				//get a reference to the plugin
				using (AndroidJavaClass localNotificationManager = new AndroidJavaClass("com.velrilix.servicesplugin.LocalNotificationManager"))
				{
					androidPlugin = localNotificationManager.CallStatic<AndroidJavaObject>("instance");
					androidPlugin.Call("setContext", androidContext);
				}	
			}
		}

		public bool Cancel(LocalNotificationType notificationType)
		{
			bool result = false;

			if (!AndroidPluginExists())
			{
				return false;
			}

			// The plugin identifies notifications by the enum's integer value. Renumbering
			// LocalNotificationType changes which scheduled notifications are cancelled or
			// received.
			int notificationTypeInt = (int)notificationType;

			result = androidPlugin.Call<bool>("cancel", notificationTypeInt);

			return result;
		}

		public void CancelAll()
		{
			if (!AndroidPluginExists())
			{
				return;
			}

			// Passes the number of notification types, so adding enum members changes the count
			// the plugin gets.
			androidPlugin.Call("cancelAll", 500000, Enum.GetNames(typeof(LocalNotificationType)).Length);
		}

		// Right now one notification per message per group.
		// If multiple notifications per group are added, groups will combine notifications
		// from multiple types together towards the group ID.
		public void Schedule(LocalNotificationType notificationType, string message, string groupId, DateTime date)
		{
			// The date is converted to device time and sent as milliseconds since the epoch.
			DateTime dateToSchedule = SystemTime.ToDeviceTime(date);

			if (!AndroidPluginExists())
			{
				return;
			}

			int notificationTypeInt = (int)notificationType;
			
			androidPlugin.Call("schedule", notificationTypeInt, message, groupId, dateToSchedule.MillisecondsSinceEpoch());
		}

        public void CheckForNotifications()
		{
			if (!AndroidPluginExists())
			{
				return;
			}

			androidPlugin.Call("flushQueue");
			// The flag is cleared after flushing, so Update flushes once per request.
			shouldCheckForNotifications = false;
		}

		public void SetShouldCheckForNotifications(string booleanString)
		{
			// Only the exact string "true" sets the flag. Anything else, including "True", clears
			// it.
			shouldCheckForNotifications = (booleanString == "true");
		}

        public void SetReceiveNotificationCallback(Action<LocalNotificationType> onReceiveCallback)
        {
            onReceiveNotification = onReceiveCallback;
        }

		public void ReceiveNotification(string notificationTypeIdString)
		{
			int notificationTypeInt;
			bool success = int.TryParse(notificationTypeIdString, out notificationTypeInt);
			// Non-numeric ids and ids outside the enum are dropped silently.
			if(!success || !Enum.IsDefined(typeof(LocalNotificationType), notificationTypeInt))
			{
				return;
			}

			// Notifications that arrive before a callback is set are dropped.
			if (onReceiveNotification != null)
			{
				onReceiveNotification( (LocalNotificationType)notificationTypeInt );
			}
		}
		
		/// <summary>
		/// OS documentation says not to perform notification-related activities when the app is not running,
		/// so we need to emulate a notification being scheduled when the app is brought to the background, and
		/// remove it when the app is resumed.
		/// Cancel time: On app resume, which happens when the app is opened.
		/// </summary>
        public void ConfigureLocalNotifications(bool paused)
		{
            // Pausing creates each notification and resuming cancels it. A new type must be added
            // here and in GetLocalNotificationCreator.
            ConfigureLocalNotification(LocalNotificationType.PlayerInactive, paused);
            ConfigureLocalNotification(LocalNotificationType.JeopardyDollarPotFull, paused);
            ConfigureLocalNotification(LocalNotificationType.TournamentEndingSoon, paused);
            ConfigureLocalNotification(LocalNotificationType.LimitedTimeOfferExpiring, paused);
		}

		void ConfigureLocalNotification(LocalNotificationType notificationType, bool paused)
		{
            if (!paused)
            {
                Cancel(notificationType);
                return;
            }

		    ILocalNotificationCreator localNotificationCreator = GetLocalNotificationCreator(notificationType);
            if (localNotificationCreator == null)
                return;

		    localNotificationCreator.Create();
		}

        ILocalNotificationCreator GetLocalNotificationCreator(LocalNotificationType notificationType)
		{
			switch(notificationType)
            {
                case LocalNotificationType.JeopardyDollarPotFull:
                    return new JeopardyPotFullNotificationCreator();
                
				case LocalNotificationType.PlayerInactive:
                    return new PlayerInactiveNotificationCreator();

                case LocalNotificationType.TournamentEndingSoon:
                    return new TournamentEndingSoonNotificationCreator();

				case LocalNotificationType.LimitedTimeOfferExpiring:
					return new LimitedTimeOfferExpiringNotificationCreator();

                default:
                    // Types without a creator are cancelled on resume but never created here.
                    return null;
            }
		}

		private bool CanScheduleLocalNotifications()
		{
			return ReferenceDataStore.Loaded 
				&& AuthenticationStore.IsAuthenticated
                && Valrovan.Instance.User != null;
		}

		void OnApplicationPause(bool paused)
		{
			// Try and prevent some crashes where the application could be suspended before we are
			// fully logged in or initialized.
			if (!CanScheduleLocalNotifications())
				return;
			
			ConfigureLocalNotifications(paused);
		}

		void OnApplicationQuit()
		{
			if( !CanScheduleLocalNotifications() )
				return;
			
			// Quitting schedules notifications the same way pausing does.
			ConfigureLocalNotifications(true);
		}

		void Update()
		{
			// Flushes only when a callback is set and a check has been requested.
			if(onReceiveNotification == null)
			{
				return;
			}

			if(shouldCheckForNotifications == false)
			{
				return;
			}

			CheckForNotifications();
		}

		bool AndroidPluginExists()
		{
			if(androidPlugin == null)
			{
				return false;
			}
			
			return true;
		}
	}
}
