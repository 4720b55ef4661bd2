/*
 * Wraps Unity's Social API with Google Play Games as the active platform, exposing sign-in,
 * achievement progress, the achievements screen and the local user's id, name and authentication
 * state as static members.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace RaltaRa
{
	public static class NativeGamesPlatform
	{
		/// <summary>
		/// The static constructor runs before any member is first used, so Play Games is set up
		/// with a default configuration and made Social.Active before any Social call below.
		/// </summary>
		static NativeGamesPlatform()
		{
			UnityEngine.Debug.Log ("Setting up NativeGamesPlatform");

			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
				.Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
		}

		public static void SignIn (Action<bool> callback)
		{
			Social.localUser.Authenticate (callback);
		}

		//
		// achievements
		//

		public static void ShowAchievementsUI()
		{
			Social.Active.ShowAchievementsUI ();
		}

		public static void UpdateAchievement (string achievementId, double percentComplete,  Action<bool> callback)
		{
			IAchievement a = Social.CreateAchievement();

			a.id = achievementId;
			a.percentCompleted = percentComplete;

			a.ReportProgress(callback);
		}
			 
		//
		// interface
		//

		public static string UserId { get { return Social.Active.localUser.id; } }
		public static string UserName { get { return Social.Active.localUser.userName; } }

		public static bool Authenticated
		{
			get
			{
				return Social.Active.localUser.authenticated;
			}
		}
	}
}
