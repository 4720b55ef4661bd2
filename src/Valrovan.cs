/*
 * Keeps one persistent game object that starts the app's services and loads its data stores. The
 * first Awake wires up push, notifications, environment, networking, analytics and purchase
 * callbacks. Outside the Splash scene it also runs OnGameLoad at once. LoadStores fills every
 * store and then builds a fresh User, and ForceReload unloads each store before calling it. Server
 * time comes from CheckOnline, is dropped on resume, and is asked for again when HasServerTime is
 * read.
 */
using System;
using Game;
using Helpshift;
using Model;
using RaltaRa;
using RaltaRa.LitJson;
using Utilities;
using Store = PlayerPrefsFast;
using Price = System.Decimal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using SwrveUnity;

/// <summary>
/// Persistent singleton that sets up the game's services and loads its data stores.
/// </summary>
public class Valrovan : MonoBehaviour
{
	#region Static Member Variables

	private const int APPLICATION_STATE_ACTIVE = 0;
	/// <summary>
	/// Starts at DateTime.MinValue, so the first read of HasServerTime that reaches the time check
	/// always starts a request.
	/// </summary>
	private static DateTime nextCheckTime;

	#endregion Static Member Variables

	#region Static Properties

	/// <summary>
	/// Set only by the first Awake to run; any later copy destroys itself and leaves this
	/// unchanged.
	/// </summary>
	public static Valrovan Instance { get; private set; }

	public static bool IsOnline
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	/// <summary>
	/// Returns true only when SystemTime already holds a server time. Every other path returns
	/// false, even after starting a request, because the answer arrives later. A request starts
	/// only when an instance exists, the device is reachable and nextCheckTime has passed. With the
	/// default of 300 seconds, a check at time t blocks further checks until t plus 300 s.
	/// </summary>
	public static bool HasServerTime
	{
		get
		{
			if (SystemTime.HasServerTime)
			{
				return true;
			}
			if (Instance == null)
			{
				return false;
			}
			if (!IsOnline)
			{
				return false;
			}
			if (nextCheckTime < DateTime.Now)
			{
				// The cast picks the UnityAction overload; a bare null would match both
				// CheckOnline overloads and fail to compile.
				Instance.CheckOnline((UnityAction)null);
				nextCheckTime = DateTime.Now + new TimeSpan(0, 0, SettingsStore.GetInt("minimum_seconds_between_server_time_checks", 300));
			}
			return false;
		}
	}

	#endregion Static Properties

	#region Non-Static Properties

	public Model.User User { get; private set; }

	public Game.Parameters CurrentGameParameters { get; set; }

	private Model.Stage currentStage;
	/// <summary>
	/// The game parameters' stage wins. Otherwise the first stage that drops collectibles, enables
	/// power-ups and has the shuffler is cached in currentStage. The cache is never cleared, so an
	/// earlier pick survives a later scan that finds nothing. FirstNonSpecialStage is used only
	/// when no match was ever found.
	/// </summary>
	public Model.Stage CurrentStage
	{
		get
		{
			if (CurrentGameParameters != null && CurrentGameParameters.Stage != null)
			{
				return CurrentGameParameters.Stage;
			}
			foreach (var stage in StageStore.All())
			{
				if (stage.DropsCollectibles && stage.EnablePowerUps && stage.ShufflerEnabled)
				{
					currentStage = stage;
					break;
				}
			}
			return currentStage ?? StageStore.FirstNonSpecialStage();
		}
	}
	#endregion Non-Static Properties

	#region Non-Static Member Variables
	#endregion Non-Static Member Variables

	#region Initialization

	/// <summary>
	/// Loads the prefab only when no instance exists; the prefab's own Awake then sets Instance.
	/// </summary>
	public static void Initialize()
	{
		if (Instance == null)
		{
			Instantiate(Resources.Load("Prefabs/Valrovan") as GameObject);
		}
	}

	public void SetOnline(DateTime serverTime)
	{
		SystemTime.SetServerTime(serverTime);
		JeopardyLogger.ServerTimeRegained();
	}

	/// <summary>
	/// Sends a request only while no server time is held, so onSuccess is skipped when the time is
	/// already known. This overload has no failure path.
	/// </summary>
	public void CheckOnline(UnityAction onSuccess = null)
	{
		if (!SystemTime.HasServerTime)
		{
			HTTP.GET(HTTP.URLFor("/services/v1/time")).Send((success) =>
			{
				// The response body must parse as a DateTime; the time is stored through SetOnline
				// before the callback runs.
				SetOnline(DateTime.Parse(success.Body));
				onSuccess.SafeInvoke();
			});
		}
	}

	/// <summary>
	/// Unlike the other overload, this one always sends the request and reports failure and timeout
	/// separately; timeout defaults to 10.
	/// </summary>
	public void CheckOnline(Action onSuccess = null, Action onFailure = null, Action onTimeout = null, float timeout = 10)
	{
		HTTP.GET(HTTP.URLFor("/services/v1/time")).Send((success) =>
		{
			SetOnline(DateTime.Parse(success.Body));
			onSuccess.SafeInvoke();
		}, (failure) =>
		{
			onFailure.SafeInvoke();
		}, onTimeout, timeout);

	}

	/// <summary>
	/// Each store is unloaded first so that LoadStores loads it again; LoadStores also replaces
	/// User.
	/// </summary>
	public void ForceReload()
	{
		AchievementStore.Unload();
		CategoryAndQuestionStore.Unload();
		ChallengeStore.Unload();
		CollectibleAbilityStore.Unload();
		CollectibleStore.Unload();
		CollectibleTierStore.Unload();
		CurrencyPotStore.Unload();
		EventStore.Unload();
		InviteRewardStore.Unload();
		ItemStore.Unload();
		LevelDataStore.Unload();
		MailboxMessageStore.Unload();
		OfferStore.Unload();
		PackStore.Unload();
		PlayerCollectibleStore.Unload();
		PlayerEventParticipationStore.Unload();
		PlayerTournamentParticipationStore.Unload();
		PlayerOfferStore.Unload();
		LeaderboardStore.Unload();
		LeaderboardRewardStore.Unload();
		PlayerItemStore.Unload();
		PlayerAchievementStore.Unload();
		PowerUpStore.Unload();
		PurchaseStore.Unload();
		RewardStore.Unload();
		SettingsStore.Unload();
		StageStatsStore.Unload();
		StageStore.Unload();
		TranslationStore.Unload();
		UserDataStore.Unload();
		WinStreakStore.Unload();
		GoalStore.Unload();
		PlayerGoalStore.Unload();
		TournamentStore.Unload();
		OfferManager.Unload();
		PowerUpBonusStore.Unload();

		LoadStores();
	}

	public void OnGameLoad()
	{
		// Stores load first because the asset bundle limits come from SettingsStore, and User
		// exists only after LoadStores ends.
		LoadStores();

		AssetBundles.AssetBundleManager.Initialize(
			this,
			SettingsStore.GetInt("asset_bundle_expiration_time"),
			SettingsStore.GetInt("asset_bundle_max_total_cache_size")
		);
		EventStore.UpdateAssetBundleStates();

		CheckOnline((UnityAction)null);

		SwrveManager.Instance.SetUserId(User.Id.ToString());
	}

	/// <summary>
	/// A Debug_FastMode preference of 1 cuts transition and animation times to 0.05 and matchmaking
	/// waits to zero; any other value changes nothing.
	/// </summary>
	public void CheckDevelopmentModeSettings()
	{
		if (PlayerPrefs.GetInt("Debug_FastMode") == 1)
		{
			FadeScreen.FadeTime = 0.05f;
			GameController.ViewTransitionTime = 0.05f;
			View.Carousel.TransitionTime = 0.05f;
			PregamePowerUpView.AnimationFastModeSpeed = 0.05f;
			GameController.DailyDoubleAnimationTime = 0.05f;

			SettingsStore.Set("matchmaking_min_time", 0);
			SettingsStore.Set("matchmaking_max_time", 0);
		}
	}

	#endregion Initialization

	#region AwakeAndStart

	private void Awake()
	{
		// Singleton guard. Here we make sure we're the first and only game object with the Valrovan component.
		if (Instance == null)
		{
			ExceptionHandlers.Register();
			Application.targetFrameRate = 60;
			Input.multiTouchEnabled = false;

			Instance = this;
			DontDestroyOnLoad(gameObject);

			HelpshiftSdk helpshift = HelpshiftSdk.getInstance();
			helpshift.install();
			Push.Instance.RequestPushPermissions();

			Push.Instance.SetReceiveNotificationCallback((notificationJsonPayload) =>
			{
				JsonData notificationJsonData = JsonMapper.ToObject(notificationJsonPayload);

				// Only payloads whose origin key equals helpshift open the Helpshift conversation;
				// others are ignored.
				if (notificationJsonData.Keys.Contains("origin") && (string)notificationJsonData["origin"] == "helpshift")
				{
					// This was a message triggered from the helpshift servers
					string issueID = (string)notificationJsonData["issue_id"];
					helpshift.showConversation();
				}

			});

			Push.Instance.CheckForMessages();

			LocalNotificationManager.Instance.ConfigureLocalNotifications(false);
			LocalNotificationManager.Instance.SetReceiveNotificationCallback((notificationType) => {});
			LocalNotificationManager.Instance.CheckForNotifications();

			// Reference data stays loaded only around the translation and player achievement
			// loads, then is released.
			ReferenceDataStore.Load();
			TranslationStore.Load();
			PlayerAchievementStore.Load();
			ReferenceDataStore.Unload();
			UserDataStore.Load();
			ConsoleCommands.Awaken();

			// MUST be called before anything that uses `NetworkManager` or `HTTP.URLFor`.
			EnvironmentStore.Load();
			Model.Environment active = EnvironmentStore.ActiveEnvironment;
			Settings.Instance.Endpoint = active.Url;
			NetworkManager.Initialize("/api/client_event");

			UpdateEnforcer.Initialize();
			InvalidAccountHandler.Initialize();

			InstallAttribution.Setup(active.AdjustAppToken, active.AdjustEnv);

			SwrveManager.Instance.Init(active.SwrveAppId, active.SwrveApiKey);

			AdManager.Initialize();

			IAPManager.Instance.RegisterCallback(IAPCallbackType.OnBeforePurchase, "valrovan", OnBeforePurchase);
			IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchaseSuccess, "valrovan", OnPurchaseSuccess);
			IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchaseFailure, "valrovan", OnPurchaseFailure);
			IAPManager.Instance.RegisterCallback(IAPCallbackType.OnPurchaseValidationFailure, "valrovan", OnPurchaseValidationFailure);

			// True when Awake runs in any scene other than Splash; stores, development settings
			// and authentication then load right away.
			bool launchFromSplash = SceneManager.GetActiveScene().name != "Splash";
			if (launchFromSplash)
			{
				OnGameLoad();
				CheckDevelopmentModeSettings();
				AuthenticationStore.Load();
			}

			// Do post config for JeopardyLogger.
			JeopardyLoggerConfig.Setup();

			ClientStatsTracker.Initialize();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	#endregion AwakeAndStart

	/// <summary>
	/// A purchase is valid only when reference data is loaded, a user exists, PurchaseStore knows
	/// the reference and IAPManager has a product for it.
	/// </summary>
	private bool IsValidPurchase(string purchaseReference)
	{
		if (!ReferenceDataStore.Loaded)
		{
			return false;
		}

		if (Instance.User == null)
		{
			return false;
		}

		Purchase purchase = PurchaseStore.Get(purchaseReference);
		if (purchase == null)
		{
			return false;
		}

		Product product = IAPManager.Instance.GetProduct(purchaseReference);
		if (product == null)
		{
			return false;
		}

		return true;
	}

	private void OnBeforePurchase(string purchaseReference)
	{
		if (!IsValidPurchase(purchaseReference))
		{
			return;
		}
		JeopardyLogger.IapRequest(purchaseReference);
	}

	/// <summary>
	/// Failures are logged without the validity check, so they are recorded even before reference
	/// data loads.
	/// </summary>
	private void OnPurchaseFailure(string purchaseReference)
	{
		JeopardyLogger.IapFailure(purchaseReference, "cancel");
	}

	private void OnPurchaseValidationFailure(string purchaseReference)
	{
		JeopardyLogger.IapFailure(purchaseReference, "server_fail");
	}

	private void OnPurchaseSuccess(string purchaseReference)
	{
		if (!IsValidPurchase(purchaseReference))
		{
			return;
		}

		Purchase purchase = PurchaseStore.Get(purchaseReference);
		Product product = IAPManager.Instance.GetProduct(purchaseReference);

		JeopardyLogger.Iap(purchaseReference);

		// Adds this purchase's cost to the stored running total; a total of 10 and a cost of 5
		// stores 15.
		int total_amount_spent = Instance.User.TotalAmountSpent;
		UserDataStore.Set("total_amount_spent", total_amount_spent + purchase.Cost);
		UserDataStore.Set("last_payment_date", SystemTime.Now.ToString());
		
		// Revenue uses the store's localized price, converted from decimal to double, not the
		// Purchase cost.
		InstallAttribution.TrackRevenue(Convert.ToDouble(product.metadata.localizedPrice), product.metadata.isoCurrencyCode);
	}

	/// <summary>
	/// On resume the server time is dropped before the loaded and authenticated check, so it is
	/// cleared even when nothing else runs. The later CheckOnline call then fetches it again, since
	/// none is held.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			SystemTime.RemoveServerTime();
			JeopardyLogger.ServerTimeLost();
		}
		if (!ReferenceDataStore.Loaded || !AuthenticationStore.IsAuthenticated)
		{
			return;
		}

		if (paused)
		{
			RemoteDataStore.UploadData(false);
		}
		else
		{
			IAPManager.Instance.Load();
			ReferenceDataUpdater.BackgroundUpdate();
			CommandStore.GetCommands();
			CheckOnline((UnityAction)null);
		}
	}

	private void LoadStores()
	{
		PackStore.Load();
		AchievementStore.Load();
		CategoryAndQuestionStore.Load();
		ChallengeStore.Load();
		CollectibleAbilityStore.Load();
		CollectibleStore.Load();
		CollectibleTierStore.Load();
		EventStore.Load();
		CurrencyPotStore.Load();
		ItemStore.Load();
		InviteRewardStore.Load();
		LevelDataStore.Load();
		OfferStore.Load();
		PlayerCollectibleStore.Load();
		PlayerItemStore.Load();
		PlayerAchievementStore.Load();
		PlayerEventParticipationStore.Load();
		PlayerTournamentParticipationStore.Load();
		PlayerOfferStore.Load();
		PowerUpStore.Load();
		PurchaseStore.Load();
		ReferenceDataStore.Load();
		RemoteDataStore.Load();
		RewardStore.Load();
		SettingsStore.Load();
		StageStore.Load();
		StageStatsStore.Load();
		TranslationStore.Load();
		UserDataStore.Load();
		Database.Load();
		LeaderboardStore.Load();
		LeaderboardRewardStore.Load();
		CommandStore.Load();
		IAPManager.Instance.Load();
		MailboxMessageStore.Load();
		WinStreakStore.Load();
		GoalStore.Load();
		PlayerGoalStore.Load();
		TournamentStore.Load();
		OfferManager.Load();
		PowerUpBonusStore.Load();
		XpCurveUpdater.UpdateXpIfCurveChanged();

		User = new Model.User();
	}

	private void OnDestroy()
	{
		// Unregister our exception logger.
		ExceptionHandlers.Unregister();
	}
}
