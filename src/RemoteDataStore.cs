using System;
using System.Collections.Generic;

using Model;

using RaltaRa;
using RaltaRa.LitJson;

using UnityEngine;

/// <summary>Datastore for Remote Data Store, caches data in sqlite running on the device.</summary>
public static class RemoteDataStore {
	// The action to call when syncing is done.
	static Action callback = null;

	// Whether or not syncing is happening.
	static bool syncing = false;

	// The sync token during the previous sync. Used when resolving a sync conflict.
	static string previousSyncToken = null;

	// The downloaded data. This data needs to be imported before it can be used.
	static RemoteDataPayload downloadData = null;

	/// <summary>A struct representing a game-wide timestamp of the last sync.</summary>
	class SyncTimestamp {
		/// <summary>
		/// Sent as the body of a download request so the server can tell what the client already
		/// has.
		/// </summary>
		[JsonAlias("last_sync")] public readonly string LastSync;

		public SyncTimestamp(string lastSync) {
			LastSync = lastSync;
		}
	}

	/// <summary>A struct representing the data being sent to & from the server.</summary>
	class RemoteDataPayload {
		[JsonAlias("player_items")] public List<PlayerItem> PlayerItems { get; set; }
		[JsonAlias("player_offers")] public List<PlayerOffer> PlayerOffers { get; set; }
		[JsonAlias("player_achievements")] public List<PlayerAchievement> PlayerAchievements { get; set; }
		[JsonAlias("player_goals")] public List<PlayerGoal> PlayerGoals { get; set; }
		[JsonAlias("player_collectibles")] public List<PlayerCollectible> PlayerCollectibles { get; set; }
		[JsonAlias("player_data")] public List<UserData> PlayerData { get; set; }
		[JsonAlias("player_event_participations")] public List<PlayerEventParticipation> PlayerEventParticipations { get; set; }
		[JsonAlias("player_tournament_participations")] public List<PlayerTournamentParticipation> PlayerTournamentParticipations { get; set; }
		[JsonAlias("stage_stats")] public List<StageStats> StageStats { get; set; }
		[JsonAlias("mailbox_messages")] public List<MailboxMessage> MailboxMessages { get; set; }
		[JsonAlias("last_sync")] public string LastSync { get; set; }
		/// <summary>
		/// Tells the server to accept this upload even when it conflicts with its copy.
		/// </summary>
		[JsonAlias("force")] public bool Force { get; set; }
	}

	/// <summary>A struct representing the response from the server when an upload is successful.</summary>
	class UploadResponse {
		[JsonAlias("player_items")] public readonly string[] PlayerItemGuids;
		[JsonAlias("player_offers")] public readonly string[] PlayerOfferGuids;
		[JsonAlias("player_achievements")] public readonly string[] PlayerAchievementGuids;
		[JsonAlias("player_goals")] public readonly string[] PlayerGoalGuids;
		[JsonAlias("player_collectibles")] public readonly string[] PlayerCollectibleGuids;
		[JsonAlias("player_event_participations")] public readonly string[] PlayerEventParticipationsGuids;
		[JsonAlias("player_tournament_participations")] public readonly string[] PlayerTournamentParticipationsGuids;
		[JsonAlias("player_data")] public readonly string[] UserDataGuids;
		[JsonAlias("stage_stats")] public readonly string[] StageStatsGuids;
		[JsonAlias("mailbox_messages")] public readonly string[] MailboxMessageGuids;
		[JsonAlias("last_sync")] public readonly string LastSync;
	}


	/// <summary>
	/// Registers server event handlers once, the first time the class is touched; the results of
	/// sync requests arrive through these, not through the HTTP success callbacks.
	/// </summary>
	static RemoteDataStore() {
		NetworkManager.AddListener("DownloadedRemoteData", HandleDownloadedRemoteData);
		NetworkManager.AddListener("RemoteDataUpToDate", HandleRemoteDataUpToDate);
		NetworkManager.AddListener("UploadedRemoteData", HandleUploadedRemoteData);
		NetworkManager.AddListener("RemoteDataConflict", HandleRemoteDataConflict);
	}

	/// <summary>Whether or not there's an incoming sync conflict.</summary>
	public static bool Conflict { get; private set; }

	/// <summary>The game level of the player in the downloaded data.</summary>
	public static string DownloadedUserLevel {
		get {
			if (RemoteDataStore.downloadData == null) {
				// Empty when nothing has been downloaded, but "1" below when data exists without a
				// level entry.
				return string.Empty;
			}
			foreach (UserData userData in RemoteDataStore.downloadData.PlayerData) {
				if (userData.Reference == "level") {
					return userData.Value;
				}
			}
			return "1";
		}
	}

	/// <summary>The sync token in the downloaded data.</summary>
	public static string DownloadedSyncToken {
		get {
			if (RemoteDataStore.downloadData == null) {
				return string.Empty;
			}
			foreach (UserData userData in RemoteDataStore.downloadData.PlayerData) {
				if (userData.Reference == "sync_token") {
					return userData.Value;
				}
			}
			return string.Empty;
		}
	}

	/// <summary>Prepares various Datastores so data is loaded.</summary>
	public static void Load() {
		PlayerItemStore.Load();
		PlayerOfferStore.Load();
		PlayerAchievementStore.Load();
		PlayerEventParticipationStore.Load();
		PlayerGoalStore.Load();
		PlayerTournamentParticipationStore.Load();
		PlayerCollectibleStore.Load();
		UserDataStore.Load();
		StageStatsStore.Load();
		MailboxMessageStore.Load();
	}

	/// <summary>Syncs all data to the server.</summary>
	/// <param name="callbackAction">The action to call when it's done.</param>
	public static void SyncData(Action callbackAction = null) {
		// Local changes are uploaded first; a download happens only when nothing local is waiting,
		// so unsent progress is not overwritten.
		if (HaveUnsyncedData()) {
			UploadData(false, callbackAction);
		} else {
			DownloadData(callbackAction);
		}
	}

	/// <summary>Fetches a downloaded quantity of an item. This requires the data to be downloaded and ready to import first. We need to modify this so the sync code is simpler and can be used on demand.</summary>
	/// <param name="reference">The item to check.</param>
	/// <returns>The quantity of the item in the downloaded data.</returns>
	public static long DownloadedItemQuantity(string reference) {
		if (downloadData == null) {
			// Returns 0 both when nothing is downloaded and when the item is missing from the
			// download.
			return 0L;
		}
		foreach (PlayerItem downloadedItem in downloadData.PlayerItems) {
			if (downloadedItem.ItemReference == reference) {
				return downloadedItem.Quantity;
			}
		}
		return 0;
	}

	/// <summary>Downloads the data from the server.</summary>
	/// <param name="callbackAction">The action to call when it's done.</param>
	public static void DownloadData(Action callbackAction = null) {
		// Only one sync runs at a time; a call made during a sync is dropped and its callback is
		// never invoked.
		if (syncing) {
			return;
		}
		syncing = true;
		callback = callbackAction;

		// On HTTP failure the caller is still told the sync finished so it does not wait forever.
		Action<HTTPResponse> httpFailCallback = (response) => {
			syncing = false;
			if (callback != null) {
				callback();
				callback = null;
			}
		};

		// Success only clears the flag; the callback runs in the event handler that the server's
		// reply triggers.
		Action<HTTPResponse> httpSuccessCallback = (response) => {
			syncing = false;
		};

		SyncTimestamp syncTimestamp = new SyncTimestamp(PlayerPrefs.GetString("last_sync"));

		// Timeout is 10 seconds.
		NetworkManager.SendObject("DownloadRemoteData", syncTimestamp, httpSuccessCallback, httpFailCallback, null, 10f);
	}

	/// <summary>Uploads the local store to the server.</summary>
	/// <param name="force">Whether or not to force the upload. Set to false to do default checking.
	/// If a sync conflict occurs, you can set this to true to force a re-upload.</param>
	/// <param name="callbackAction">The action to call when it's done.</param>
	public static void UploadData(bool force = false, Action callbackAction = null) {
		if (syncing) {
			return;
		}
		syncing = true;
		callback = callbackAction;
		Action<HTTPResponse> httpFailCallback = (response) => {
			syncing = false;
			if (callback != null) {
				callback();
				callback = null;
			}
		};
		Action<HTTPResponse> httpSuccessCallback = (response) => {
			syncing = false;
		};

		RemoteDataPayload remoteDataPayload = CreateUploadPayload(force);
		// With nothing to upload no request is sent, and the callback is neither called nor kept.
		if (remoteDataPayload == null) {
			syncing = false;
			return;
		}
		remoteDataPayload.Force = force;

		NetworkManager.SendObject("UploadRemoteData", remoteDataPayload, httpSuccessCallback, httpFailCallback, null, 10f);
	}


	/// <summary>Imports downloaded data. No-ops if data is unavailable or a conflict occurred without <paramref name="force"/> not set to true.</summary>
	/// <param name="force">The force.</param>
	/// <returns>Whether or not data was imported.</returns>
	public static bool ApplyDownloadData(bool force = false) {
		if (downloadData == null) {
			return false;
		}
		// Conflicting server data is applied only when the caller forces it, which discards local
		// changes.
		if (Conflict && !force) {
			return false;
		}

		PlayerItemStore.Replace(downloadData.PlayerItems);
		PlayerOfferStore.Replace(downloadData.PlayerOffers);
		PlayerAchievementStore.Replace(downloadData.PlayerAchievements);
		PlayerEventParticipationStore.Replace(downloadData.PlayerEventParticipations);
		PlayerGoalStore.Replace(downloadData.PlayerGoals);
		PlayerTournamentParticipationStore.Replace(downloadData.PlayerTournamentParticipations);
		UserDataStore.Replace(downloadData.PlayerData);
		PlayerCollectibleStore.Replace(downloadData.PlayerCollectibles);
		StageStatsStore.Replace(downloadData.StageStats);
		MailboxMessageStore.Replace(downloadData.MailboxMessages);
		// Stores the server's timestamp so the next download asks only for newer data.
		PlayerPrefs.SetString("last_sync", downloadData.LastSync);

		downloadData = null;
		Conflict = false;
		return true;
	}

	#region Network Callbacks

	/// <summary>A callback from the server when a sync conflict occurs. Uses data for resolving conflict.</summary>
	/// <param name="networkDataEvent">The event data.</param>
	static void HandleRemoteDataConflict(NetworkDataEvent networkDataEvent) {
		downloadData = networkDataEvent.ToObject<RemoteDataPayload>();
		// If the server's token equals the one held before this upload, the server copy came from
		// this device's last sync, so the local data wins and is re-sent with force. Otherwise
		// another device wrote in between and the player must choose.
		if (DownloadedSyncToken == previousSyncToken) {
			if (!syncing) {
				UploadData(true, callback);
				if (syncing) {
					return;
				}
			}
		} else {
			Conflict = true;
		}

		if (callback != null) {
			callback();
			callback = null;
		}
	}

	/// <summary>A callback from the server when we've sent data. We need to mark all the data as synced to prevent an infinite sync loop.</summary>
	/// <param name="networkDataEvent">The event data.</param>
	static void HandleUploadedRemoteData(NetworkDataEvent networkDataEvent) {
		// Each guid the server confirms is marked synced; without this the rows would be found
		// unsynced and uploaded again on every sync.
		UploadResponse response = networkDataEvent.ToObject<UploadResponse>();
		if (response.PlayerItemGuids != null && response.PlayerItemGuids.Length > 0) {
			Database.UpdateAll<PlayerItem>("guid", response.PlayerItemGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.PlayerOfferGuids != null && response.PlayerOfferGuids.Length > 0) {
			Database.UpdateAll<PlayerOffer>("guid", response.PlayerOfferGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.PlayerAchievementGuids != null && response.PlayerAchievementGuids.Length > 0) {
			Database.UpdateAll<PlayerAchievement>("guid", response.PlayerAchievementGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.PlayerGoalGuids != null && response.PlayerGoalGuids.Length > 0) {
			Database.UpdateAll<PlayerGoal>("guid", response.PlayerGoalGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.PlayerCollectibleGuids != null && response.PlayerCollectibleGuids.Length > 0) {
			Database.UpdateAll<PlayerCollectible>("guid", response.PlayerCollectibleGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.PlayerEventParticipationsGuids != null && response.PlayerEventParticipationsGuids.Length > 0) {
			Database.UpdateAll<PlayerEventParticipation>("guid", response.PlayerEventParticipationsGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.PlayerTournamentParticipationsGuids != null && response.PlayerTournamentParticipationsGuids.Length > 0) {
			Database.UpdateAll<PlayerTournamentParticipation>("guid", response.PlayerTournamentParticipationsGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.UserDataGuids != null && response.UserDataGuids.Length > 0) {
			Database.UpdateAll<UserData>("guid", response.UserDataGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.StageStatsGuids != null && response.StageStatsGuids.Length > 0) {
			Database.UpdateAll<StageStats>("guid", response.StageStatsGuids, "sync_status", SyncStatus.Synced);
		}
		if (response.MailboxMessageGuids != null && response.MailboxMessageGuids.Length > 0) {
			Database.UpdateAll<MailboxMessage>("guid", response.MailboxMessageGuids, "sync_status", SyncStatus.Synced);
		}
		PlayerPrefs.SetString("last_sync", response.LastSync);

		// Any pending download or conflict is superseded by the upload the server accepted.
		downloadData = null;
		Conflict = false;
		if (callback != null) {
			callback();
			callback = null;
		}
	}

	/// <summary>A callback from the server when it has sent us data. We then need to replace all local data with what is sent.</summary>
	/// <param name="networkDataEvent">The event data.</param>
	static void HandleDownloadedRemoteData(NetworkDataEvent networkDataEvent) {
		downloadData = networkDataEvent.ToObject<RemoteDataPayload>();
		if (callback != null) {
			callback();
			callback = null;
		}
	}

	/// <summary>A callback from the server when the data is up-to-date.</summary>
	/// <param name="networkDataEvent">The event data.</param>
	static void HandleRemoteDataUpToDate(NetworkDataEvent networkDataEvent) {
		if (callback != null) {
			callback();
			callback = null;
		}
	}

	#endregion

	#region Private Helpers

	/// <summary>Decides whether or not we have unsynced data.</summary>
	/// <returns>Whether or not data is unsynced.</returns>
	static bool HaveUnsyncedData() {
		List<PlayerItem> playerItems = PlayerItemsToSync();
		List<PlayerOffer> playerOffers = PlayerOffersToSync();
		List<PlayerAchievement> playerAchievements = PlayerAchievementsToSync();
		List<PlayerGoal> playerGoals = PlayerGoalsToSync();
		List<PlayerEventParticipation> playerEventParticipations = PlayerEventParticipationsToSync();
		List<PlayerTournamentParticipation> playerTournamentParticipations = PlayerTournamentParticipationsToSync();
		List<PlayerCollectible> playerCollectibles = PlayerCollectiblesToSync();
		List<UserData> userData = UserDataToSync();
		List<StageStats> stageStats = StageStatsToSync();
		List<MailboxMessage> mailboxMessages = MailboxMessagesToSync();
		// Calling the ...ToSync helpers also assigns and saves missing guids, so this check has
		// side effects even when it returns false.
		bool allEmpty = playerItems.IsEmpty() &&
			playerOffers.IsEmpty() &&
			playerCollectibles.IsEmpty() &&
			userData.IsEmpty() &&
			stageStats.IsEmpty() &&
			mailboxMessages.IsEmpty()
			&& playerAchievements.IsEmpty()
			&& playerGoals.IsEmpty()
			&& playerEventParticipations.IsEmpty()
			&& playerTournamentParticipations.IsEmpty()
			;
		// The sync token is removed in UserDataToSync, so a changed token alone never counts as
		// unsynced data.
		return !allEmpty;
	}

	/// <summary>Updates the sync token. Should be updated before every sync so it's unique and only on successful syncs.</summary>
	static void UpdateSyncToken() {
		// A fresh GUID per upload lets a later conflict be traced to this device's own previous
		// upload.
		string syncToken = System.Guid.NewGuid().ToString();
		UserDataStore.Set("sync_token", syncToken);
	}

	/// <summary>Creates the payload with all of our datastore data for uploading.</summary>
	/// <param name="all">Whether or not to get all data, regardless of sync status.</param>
	/// <returns><see cref="RemoteDataPayload"/> object.</returns>
	static RemoteDataPayload CreateUploadPayload(bool all = false) {
		List<PlayerItem> playerItems = PlayerItemsToSync(all);
		List<PlayerOffer> playerOffers = PlayerOffersToSync(all);
		List<PlayerAchievement> playerAchievements = PlayerAchievementsToSync(all);
		List<PlayerGoal> playerGoals = PlayerGoalsToSync(all);
		List<PlayerCollectible> playerCollectibles = PlayerCollectiblesToSync(all);
		List<PlayerEventParticipation> playerEventParticipations = PlayerEventParticipationsToSync(all);
		List<PlayerTournamentParticipation> playerTournamentParticipations = PlayerTournamentParticipationsToSync(all);
		List<UserData> userData = UserDataToSync(all);
		List<StageStats> stageStats = StageStatsToSync(all);
		List<MailboxMessage> mailboxMessages = MailboxMessagesToSync(all);
		bool allEmpty = playerItems.IsEmpty() &&
			playerOffers.IsEmpty() &&
			playerCollectibles.IsEmpty() &&
			userData.IsEmpty() &&
			stageStats.IsEmpty() &&
			mailboxMessages.IsEmpty()
			&& playerAchievements.IsEmpty()
			&& playerGoals.IsEmpty()
			&& playerEventParticipations.IsEmpty()
			&& playerTournamentParticipations.IsEmpty()
			;
		if (allEmpty) {
			// Returning null here means no new sync token is created for an empty upload.
			return null;
		}

		RemoteDataPayload remoteDataPayload = new RemoteDataPayload();
		remoteDataPayload.LastSync = PlayerPrefs.GetString("last_sync");
		if (playerItems.Count > 0) {
			remoteDataPayload.PlayerItems = playerItems;
		}
		if (playerOffers.Count > 0) {
			remoteDataPayload.PlayerOffers = playerOffers;
		}
		if (playerAchievements.Count > 0)
		{
			remoteDataPayload.PlayerAchievements = playerAchievements;
		}
		if (playerGoals.Count > 0)
		{
			remoteDataPayload.PlayerGoals = playerGoals;
		}
		if (playerCollectibles.Count > 0) {
			remoteDataPayload.PlayerCollectibles = playerCollectibles;
		}
		if (playerEventParticipations.Count > 0)
			remoteDataPayload.PlayerEventParticipations = playerEventParticipations;
		if (playerTournamentParticipations.Count > 0)
			remoteDataPayload.PlayerTournamentParticipations = playerTournamentParticipations;

		// Saves the token held before this upload so HandleRemoteDataConflict can compare against
		// it; an empty string is used when none exists.
		previousSyncToken = UserDataStore.Exists("sync_token") ? UserDataStore.GetString("sync_token", null) : string.Empty;
		// Prepare user data
		// Update sync token
		UpdateSyncToken();
		// Remove the old sync_token before adding the new one.
		userData.RemoveAll((data) => data.Reference == "sync_token");
		// Player data is always sent, since it always contains at least the new sync token.
		userData.Add(UserDataStore.GetData("sync_token"));
		remoteDataPayload.PlayerData = userData;

		if (stageStats.Count > 0) {
			remoteDataPayload.StageStats = stageStats;
		}

		if (!mailboxMessages.IsEmpty()) {
			remoteDataPayload.MailboxMessages = mailboxMessages;
		}
		return remoteDataPayload;
	}

	/// <summary>Gets player items that need syncing. Replaces new player items with a proper guid.</summary>
	/// <param name="all">Whether or not to get all items without regard to sync status.</param>
	/// <returns>List of player items to sync.</returns>
	static List<PlayerItem> PlayerItemsToSync(bool all = false) {
		// When all is true every stored item is returned; otherwise only rows not marked synced.
		List<PlayerItem> playerItems = all ? PlayerItemStore.AllItems : Database.WhereNot<PlayerItem>("sync_status", SyncStatus.Synced);
		List<PlayerItem> mutatedItems = SetGuids(playerItems);
		// Only rows given a new guid are pushed back into the in-memory store.
		PlayerItemStore.Refresh(mutatedItems);
		return playerItems;
	}

	static List<PlayerOffer> PlayerOffersToSync(bool all = false) {
		List<PlayerOffer> playerItems = all ? PlayerOfferStore.AllOffers : Database.WhereNot<PlayerOffer>("sync_status", SyncStatus.Synced);
		SetGuids(playerItems);
		return playerItems;
	}

	/// <summary>Gets player achievements that need syncing. Replaces new player achievements with a proper guid.</summary>
	/// <param name="all">Whether or not to get all achievements without regard to sync status.</param>
	/// <returns>List of player achievements to sync.</returns>
	static List<PlayerAchievement> PlayerAchievementsToSync(bool all = false) {
		List<PlayerAchievement> playerItems = all ? PlayerAchievementStore.AllAchievements : Database.WhereNot<PlayerAchievement>("sync_status", SyncStatus.Synced);
		SetGuids(playerItems);
		return playerItems;
	}

	/// <summary>Gets player goals that need syncing. Replaces new player goals with a proper guid.</summary>
	/// <param name="all">Whether or not to get all goals without regard to sync status.</param>
	/// <returns>List of player goals to sync.</returns>
	static List<PlayerGoal> PlayerGoalsToSync(bool all = false) {
		List<PlayerGoal> playerItems = all ? PlayerGoalStore.AllGoals : Database.WhereNot<PlayerGoal>("sync_status", SyncStatus.Synced);
		SetGuids(playerItems);
		return playerItems;
	}

	static List<PlayerCollectible> PlayerCollectiblesToSync(bool all = false) {
		List<PlayerCollectible> playerItems = all ? PlayerCollectibleStore.AllCollectibles : Database.WhereNot<PlayerCollectible>("sync_status", SyncStatus.Synced);
		List<PlayerCollectible> mutatedItems = SetGuids(playerItems);
		PlayerCollectibleStore.Refresh(mutatedItems);
		return playerItems;
	}

	/// <summary>Gets event participations that need syncing. Replaces new event participations with a proper guid.</summary>
	/// <param name="all">Whether or not to get all participations without regard to sync status.</param>
	/// <returns>List of event participations to sync.</returns>
	static List<PlayerEventParticipation> PlayerEventParticipationsToSync(bool all = false) {
		List<PlayerEventParticipation> playerParticipations = all ? PlayerEventParticipationStore.AllParticipations : Database.WhereNot<PlayerEventParticipation>("sync_status", SyncStatus.Synced);
		SetGuids(playerParticipations);
		return playerParticipations;
	}

	/// <summary>Gets tournament participations that need syncing. Replaces new tournament participations with a proper guid.</summary>
	/// <param name="all">Whether or not to get all participations without regard to sync status.</param>
	/// <returns>List of tournament participations to sync.</returns>
	static List<PlayerTournamentParticipation> PlayerTournamentParticipationsToSync(bool all = false) {
		List<PlayerTournamentParticipation> playerParticipations = all ? PlayerTournamentParticipationStore.AllParticipations : Database.WhereNot<PlayerTournamentParticipation>("sync_status", SyncStatus.Synced);
		SetGuids(playerParticipations);
		return playerParticipations;
	}

	/// <summary>Gets user data that need syncing. Replaces new user data with a proper guid.</summary>
	/// <param name="all">Whether or not to get all data without regard to sync status.</param>
	/// <returns>List of user data to sync.</returns>
	static List<UserData> UserDataToSync(bool all = false) {
		List<UserData> data = all ? UserDataStore.AllData : Database.WhereNot<UserData>("sync_status", SyncStatus.Synced);
		// The token is handled apart in CreateUploadPayload, which always sends the newly made
		// one.
		data.RemoveAll((ud) => ud.Reference == "sync_token");
		List<UserData> mutatedItems = SetGuids(data);
		UserDataStore.Refresh(mutatedItems);
		return data;
	}

	/// <summary>Gets stage and boss stats that need syncing. Replaces new stats with a proper guid.</summary>
	/// <param name="all">Whether or not to get all rows without regard to sync status.</param>
	/// <returns>List of data to sync.</returns>
	static List<StageStats> StageStatsToSync(bool all = false) {
		List<StageStats> stats = all ? StageStatsStore.AllStats : Database.WhereNot<StageStats>("sync_status", SyncStatus.Synced);
		List<StageStats> mutatedItems = SetGuids(stats);
		StageStatsStore.Refresh(mutatedItems);
		return stats;
	}

	/// <summary>Gets mailbox messages that need syncing. Replaces new messages with a proper guid.</summary>
	/// <param name="all">Whether or not to get all rows without regard to sync status.</param>
	/// <returns>List of data to sync.</returns>
	static List<MailboxMessage> MailboxMessagesToSync(bool all = false) {
		List<MailboxMessage> messages = all ? new List<MailboxMessage>(MailboxMessageStore.All()) : Database.WhereNot<MailboxMessage>("sync_status", SyncStatus.Synced);
		SetGuids(messages);
		// Reloads the whole message store rather than just the changed rows.
		MailboxMessageStore.Refresh();
		return messages;
	}

	/// <summary>Sets Guid for all remote data instances.</summary>
	/// <param name="remoteDataInstances">List of remote data instances.</param>
	/// <typeparam name="T"><see cref="RemoteData"/> model.</typeparam>
	/// <returns>List of instances that were mutated from creating guids.</returns>
	static List<T> SetGuids<T>(List<T> remoteDataInstances) {
		// Only instances of RemoteData whose SetGuid reports a change are collected and saved;
		// other types are skipped silently.
		List<T> output = new List<T>();
		foreach (T instance in remoteDataInstances) {
			RemoteData remoteData = instance as RemoteData;
			if (remoteData != null && remoteData.SetGuid()) {
				output.Add(instance);
			}
		}
		Database.SaveAll(output);
		return output;
	}

	#endregion
}
