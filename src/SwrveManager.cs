/*
 * Owns the Swrve SDK component, and Init must run before the SDK is used. Awake creates the
 * component with automatic startup turned off. Init configures it, disables logging, and installs
 * the global button and message listeners. Until Init has run, the event, user-id and property
 * calls do nothing. Each custom event first pushes fresh user properties.
 */
using System.Collections.Generic;
using SwrveUnity;

// Reference: http://www.swrve.com/developers/unity
public class SwrveManager : RaltaRa.SingletonMonoBehaviour<SwrveManager> {
  /// <summary>
  /// True only while the SDK log level is Verbose, which SetLoggingEnabled(true) sets.
  /// </summary>
  public bool LoggingEnabled { get { return SwrveLog.Level == SwrveLog.LogLevel.Verbose; } }

  private bool initialized;
  private SwrveComponent swrveComponent;

  public void Init(int swrveAppId, string swrveApikey) {
    SettingsStore.Load();

    SetLoggingEnabled(false);

    swrveComponent.AppId = swrveAppId;
    swrveComponent.ApiKey = swrveApikey;
    swrveComponent.Init(swrveAppId, swrveApikey);

    swrveComponent.SDK.GlobalCustomButtonListener = new SwrveGlobalButtonListener();
    swrveComponent.SDK.GlobalMessageListener = new SwrveGlobalMessageListener();

    initialized = true;
  }

  public void SendCustomEvent(string eventName, Dictionary<string, string> payload = null) {
    if (!initialized) return;

    UpdateUserProperties();

    swrveComponent.SDK.NamedEvent(eventName, payload);
  }

  public void SetLoggingEnabled(bool enabled) {
    SwrveLog.Level = enabled ? SwrveLog.LogLevel.Verbose : SwrveLog.LogLevel.Disabled;
  }

  public void SetUserId(string userId) {
    if (!initialized) return;

    swrveComponent.Config.UserId = userId;
  }

  /// <summary>
  /// Builds spend, level, last-unlocked-stage and spender properties, plus each A/B test choice as
  /// "ab_test_&lt;key&gt;" with key and value lowercased.
  /// </summary>
  public void UpdateUserProperties() {
    if (!initialized) return;

    if (Valrovan.Instance == null || Valrovan.Instance.User == null) return;

    var user = Valrovan.Instance.User;
    var level = user.Level;
    var properties = new Dictionary<string, string> {
      { "amount_spent", user.TotalAmountSpent.ToString() },
      { "last_unlocked_stage", StageStore.LastUnlockedStage(level).Reference },
      { "level", level.ToString() },
      { "spender", user.HasSpent ? "true" : "false" }
    };

    var dict = ReferenceDataStore.RefData.ABTestChoices;
    if (dict != null) {
      foreach (KeyValuePair<string, string> pair in dict) {
        properties["ab_test_" + pair.Key.ToLower()] = pair.Value.ToLower();
      }
    }

    if (Utilities.InstallAttribution.Attribution != null) {
        // The referrer id is formed as "network.campaign" from the install attribution.
        properties["swrve.referrer_id"] = Utilities.InstallAttribution.Attribution.network + "." + Utilities.InstallAttribution.Attribution.campaign;
    }

    swrveComponent.SDK.UserUpdate(properties);
  }

  /// <summary>
  /// Automatic startup is turned off so the SDK starts only when Init supplies the app id and API
  /// key.
  /// </summary>
  void Awake() {
    swrveComponent = gameObject.AddComponent<SwrveComponent>();
    swrveComponent.InitialiseOnStart = false;
  }

}
