/*
 * Wraps the AWS Mobile Analytics manager as a Unity singleton that records custom and revenue
 * events under Cognito credentials. Init must run before the session and record methods do
 * anything; until then they return silently.
 */
using System.IO;

using UnityEngine;

using Amazon;
using Amazon.Runtime;
using Amazon.Util;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using Amazon.CognitoIdentity;

using RaltaRa;

public class AmazonMobileAnalytics : SingletonMonoBehaviour<AmazonMobileAnalytics>
{
	private bool initialized = false;

	private MobileAnalyticsManager analyticsManager = null;

	public void Init(string appId, string identityPoolId)
	{
		// The region is fixed to US East 1 for both the credentials and the manager.
		RegionEndpoint region = RegionEndpoint.USEast1;
		CognitoAWSCredentials credentials = new CognitoAWSCredentials(identityPoolId, region);

		MobileAnalyticsManagerConfig config = new MobileAnalyticsManagerConfig();
		// Lets queued events upload over a cellular connection, not only Wi-Fi.
		config.AllowUseDataNetwork = true;

		// AWS SDK logging is switched off before the manager is created.
		ConfigureLogging();
		analyticsManager = MobileAnalyticsManager.GetOrCreateInstance(appId, credentials, region, config);
		analyticsManager.MobileAnalyticsErrorEvent += new System.EventHandler<MobileAnalyticsErrorEventArgs>(ErrorHandler);
		initialized = true;
	}

	public void PauseSession()
	{
		if (!initialized) {
			return;
		}
		analyticsManager.PauseSession();
	}

	public void ResumeSession()
	{
		if (!initialized) {
			return;
		}
		analyticsManager.ResumeSession();
	}

	public void RecordEvent(CustomEvent evt)
	{
		if (!initialized) {
			return;
		}
		analyticsManager.RecordEvent(evt);
	}

	public void LogRevenue(string productId, double itemPrice)
	{
		MonetizationEvent eventRevenue = new MonetizationEvent();
		// Each revenue event counts one unit priced in US dollars.
		eventRevenue.Quantity = 1;
		eventRevenue.ItemPrice = itemPrice;
		eventRevenue.ProductId = productId;
		eventRevenue.Currency = "USD";
		eventRevenue.AttachContextData(null);

		RecordEvent(eventRevenue);
	}

	public bool TryDeleteSqliteDatabase()
	{
		string path = Path.Combine(Application.persistentDataPath, "mobile_analytic_event.db");
		// Returns false when the local event database file is absent, and true after deleting it.
		if (!File.Exists(path)) {
			return false;
		}
		File.Delete(path);
		return true;
	}

	private void Awake()
	{
		UnityInitializer.AttachToGameObject(gameObject);
	}

	private void ErrorHandler(System.Object sender, MobileAnalyticsErrorEventArgs args)
	{
	}

	private void ConfigureLogging()
	{
		LoggingConfig logging = AWSConfigs.LoggingConfig;
		logging.LogTo = LoggingOptions.None;
		logging.LogMetrics = false;
		logging.LogResponses = ResponseLoggingOption.Never;
	}
}
