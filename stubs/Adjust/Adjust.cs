// Stand-in for the Adjust SDK's com.adjust.sdk types (not the real SDK): Adjust, AdjustConfig,
// AdjustEvent and AdjustAttribution with the members the game uses (AdjustEnvironment is in src).
// No attribution server is reached: events are accepted, no attribution is ever reported, and
// the device has no advertising identifiers.
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class Adjust
    {
        private static AdjustConfig startedConfig;

        public static void start(AdjustConfig adjustConfig)
        {
            startedConfig = adjustConfig;
        }

        /// <summary>
        /// Events are accepted after start; there is no server to send them to.
        /// </summary>
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (startedConfig == null)
            {
                UnityEngine.Debug.Log("Adjust: trackEvent before start is dropped");
            }
        }

        /// <summary>
        /// The iOS advertising identifier; this device has none.
        /// </summary>
        public static string getIdfa()
        {
            return null;
        }

        /// <summary>
        /// The Google advertising identifier, delivered through the callback; this device has none.
        /// </summary>
        public static void getGoogleAdId(Action<string> onDeviceIdsRead)
        {
            if (onDeviceIdsRead != null)
            {
                onDeviceIdsRead(null);
            }
        }
    }

    public class AdjustConfig
    {
        private readonly string appToken;
        private readonly AdjustEnvironment environment;
        private Action<AdjustAttribution> attributionChangedDelegate;
        private string sceneName;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
            this.attributionChangedDelegate = attributionChangedDelegate;
            this.sceneName = sceneName;
        }
    }

    public class AdjustEvent
    {
        private readonly string eventToken;
        private double? revenue;
        private string currency;
        private readonly Dictionary<string, string> callbackParameters = new Dictionary<string, string>();
        private readonly Dictionary<string, string> partnerParameters = new Dictionary<string, string>();

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            this.revenue = amount;
            this.currency = currency;
        }

        public void addCallbackParameter(string key, string value)
        {
            callbackParameters[key] = value;
        }

        public void addPartnerParameter(string key, string value)
        {
            partnerParameters[key] = value;
        }
    }

    /// <summary>
    /// The install attribution the Adjust server reports.
    /// </summary>
    public class AdjustAttribution
    {
        public string trackerToken { get; set; }
        public string trackerName { get; set; }
        public string network { get; set; }
        public string campaign { get; set; }
        public string adgroup { get; set; }
        public string creative { get; set; }
        public string clickLabel { get; set; }
    }
}
