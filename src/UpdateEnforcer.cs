/*
 * Records whether the server has asked for an update, once Initialize has registered the
 * ForceUpdate listener. The first such event sets the flag, and nothing here clears it.
 * DoForceUpdate loads the ForceUpdate scene unless that scene is already active.
 */
using System;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using RaltaRa;
using RaltaRa.LitJson;
using Store = PlayerPrefsFast;

public static class UpdateEnforcer
{

	private struct ForceUpdateResponse
	{
		[JsonAlias("expected_version", false)]
		public string expectedVersion;
	}

	private static bool triggered;

	public static void Initialize()
	{
		NetworkManager.AddListener("ForceUpdate", HandleForceUpdate);
	}

    public static bool CurrentVersionIsOutOfDate()
    {
        return triggered;
    }

	public static void DoForceUpdate()
	{
		if (!SceneManager.GetActiveScene().name.Equals("ForceUpdate"))
		{
			SceneManager.LoadScene("ForceUpdate");
		}
	}

	private static void HandleForceUpdate(NetworkDataEvent forceUpdateEvent)
	{
		string expectedVersion = forceUpdateEvent.ToObject<ForceUpdateResponse>().expectedVersion;
		triggered = true;
	}

}
