/*
 * Checks the client's reference data and event versions with the server and stores any newer data
 * for later use. The static constructor registers the four message handlers before any member is
 * first used. Update sends the request, and the reply arrives as messages whose handlers save
 * payloads, set updatePending and call the shared callback. Saved data reaches ReferenceDataStore
 * and EventStore only when ApplyPendingUpdate is called.
 */
using System;
using System.Collections.Generic;
using RaltaRa;

public static class ReferenceDataUpdater
{
	private static Action callback;

	private static bool updating;
	private static bool updatePending;

	static ReferenceDataUpdater()
	{
		NetworkManager.AddListener("ReferenceDataLoad", HandleReferenceLoad);
		NetworkManager.AddListener("ReferenceDataUpToDate", HandleReferenceDataUpToDate);
		NetworkManager.AddListener("EventsLoad", HandleEventsLoad);
		NetworkManager.AddListener("TournamentLeaderboardsLoad", HandleTournamentLeaderboardsLoad);
	}

	public static void Update(Action callbackAction = null)
	{
		// Only one request at a time; either response callback clears updating.
		if(updating) throw new JeopardyException.InvalidAccessException("Reference data update is already in progress");

		updating = true;
		callback = callbackAction;

		var parameters = new Dictionary<string, object> {
			{"reference_data_version", ReferenceDataStore.Version},
			{"reference_data_iteration", ReferenceDataStore.Iteration},
			{"event_last_update", EventStore.Version},
			{"ab_tests", ReferenceDataStore.RefData.ABTestChoices}
		};

		// Success only clears the flag, because the caller's callback is run by the message
		// handlers; a failure calls it directly.
		Action<HTTPResponse> successCallback = (HTTPResponse response) => {
			updating = false;
		};
		Action<HTTPResponse> failCallback = (HTTPResponse response) => {
			updating = false;
			if(callback != null)
			{
				callback();
			}
		};

		NetworkManager.SendObject("ReferenceDataLoad", parameters, successCallback, failCallback, maxTries: 10);
	}

	public static bool ApplyPendingUpdate()
	{
		if(!updatePending) return false;

		ReferenceDataStore.Load(true);
		EventStore.Load(true);

		updatePending = false;
		return true;
	}

	/// <summary>
	/// Call this only when not in a game or transitioning between stages. It will occur in the background without impact.
	/// </summary>
	public static void BackgroundUpdate()
	{
		if(updating) return;

		// Update reads EventStore.Version into the request before EventStore.Unload runs.
		Update();
		EventStore.Unload();
	}

	private static void HandleReferenceLoad(NetworkDataEvent networkDataEvent)
	{
		updatePending = true;
		ReferenceDataStore.SaveNewData(networkDataEvent.Payload);
		if(callback != null)
		{
			callback();
		}
	}

	private static void HandleReferenceDataUpToDate(NetworkDataEvent networkDataEvent)
	{
		if(callback != null)
		{
			callback();
		}
	}

	private static void HandleEventsLoad(NetworkDataEvent networkDataEvent)
	{
		updatePending = true;
		EventStore.SaveNewData(networkDataEvent.Payload);
	}

	private static void HandleTournamentLeaderboardsLoad(NetworkDataEvent networkDataEvent) {
		TournamentStore.SetTournamentLeaderboards(networkDataEvent.Payload);
	}
}
