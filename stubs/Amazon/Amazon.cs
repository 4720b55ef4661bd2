// Stand-in for the AWS Mobile SDK for Unity (not the real SDK): the types the game uses from
// Amazon, Amazon.Util, Amazon.Runtime, Amazon.CognitoIdentity and
// Amazon.MobileAnalytics.MobileAnalyticsManager. Nothing reaches AWS: credentials and settings
// are held, the analytics manager keeps its session state and accepts the events it is handed.
using System;
using System.Collections.Generic;
using UnityEngine;
using Amazon.Runtime;
using Amazon.Util;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

        private readonly string systemName;

        private RegionEndpoint(string systemName)
        {
            this.systemName = systemName;
        }

        public override string ToString()
        {
            return systemName;
        }
    }

    public enum LoggingOptions
    {
        None = 0
    }

    public enum ResponseLoggingOption
    {
        Never = 0
    }

    public static class AWSConfigs
    {
        private static readonly LoggingConfig loggingConfig = new LoggingConfig();

        public static LoggingConfig LoggingConfig
        {
            get { return loggingConfig; }
        }
    }

    /// <summary>
    /// The SDK runs its main-thread work from a component on this object.
    /// </summary>
    public class UnityInitializer
    {
        private static GameObject attachedTo;

        public static void AttachToGameObject(GameObject gameObject)
        {
            attachedTo = gameObject;
        }
    }
}

namespace Amazon.Util
{
    public class LoggingConfig
    {
        public LoggingOptions LogTo { get; set; }
        public ResponseLoggingOption LogResponses { get; set; }
        public bool LogMetrics { get; set; }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }
}

namespace Amazon.CognitoIdentity
{
    /// <summary>
    /// Credentials for an identity of a Cognito identity pool. No identity is fetched here.
    /// </summary>
    public class CognitoAWSCredentials : AWSCredentials
    {
        private readonly string identityPoolId;
        private readonly RegionEndpoint region;

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            this.identityPoolId = identityPoolId;
            this.region = region;
        }
    }
}

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
    public class MobileAnalyticsManagerConfig
    {
        public bool AllowUseDataNetwork { get; set; }
    }

    public class MobileAnalyticsErrorEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A named event with string attributes and numeric metrics.
    /// </summary>
    public class CustomEvent
    {
        private readonly string eventType;
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        private readonly Dictionary<string, double> metrics = new Dictionary<string, double>();

        public CustomEvent(string eventType)
        {
            this.eventType = eventType;
        }

        public IDictionary<string, string> AllAttributes
        {
            get { return new Dictionary<string, string>(attributes); }
        }

        public IDictionary<string, double> AllMetrics
        {
            get { return new Dictionary<string, double>(metrics); }
        }

        public void AddAttribute(string attributeName, string attributeValue)
        {
            attributes[attributeName] = attributeValue;
        }

        public void AddMetric(string metricName, double metricValue)
        {
            metrics[metricName] = metricValue;
        }
    }

    /// <summary>
    /// A purchase event: quantity, price, product and currency.
    /// </summary>
    public class MonetizationEvent : CustomEvent
    {
        public MonetizationEvent() : base("_monetization.purchase")
        {
        }

        public double? Quantity { get; set; }
        public double? ItemPrice { get; set; }
        public string ProductId { get; set; }
        public string Currency { get; set; }
    }

    /// <summary>
    /// One manager per app id. It keeps the session state; recorded events have no service to go
    /// to and end here, so no error is ever raised.
    /// </summary>
    public class MobileAnalyticsManager
    {
        private static readonly Dictionary<string, MobileAnalyticsManager> instances = new Dictionary<string, MobileAnalyticsManager>();

        private readonly string appId;
        private readonly MobileAnalyticsManagerConfig config;
        private bool sessionPaused;

        private MobileAnalyticsManager(string appId, MobileAnalyticsManagerConfig config)
        {
            this.appId = appId;
            this.config = config;
        }

        public event EventHandler<MobileAnalyticsErrorEventArgs> MobileAnalyticsErrorEvent;

        public static MobileAnalyticsManager GetOrCreateInstance(string appID, AWSCredentials credentials, RegionEndpoint regionEndpoint, MobileAnalyticsManagerConfig maConfig)
        {
            if (string.IsNullOrEmpty(appID))
            {
                throw new ArgumentNullException("appID");
            }
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            MobileAnalyticsManager manager;
            if (!instances.TryGetValue(appID, out manager))
            {
                manager = new MobileAnalyticsManager(appID, maConfig);
                instances[appID] = manager;
            }
            return manager;
        }

        public void PauseSession()
        {
            sessionPaused = true;
        }

        public void ResumeSession()
        {
            sessionPaused = false;
        }

        public void RecordEvent(CustomEvent customEvent)
        {
            if (customEvent == null)
            {
                throw new ArgumentNullException("customEvent");
            }
        }
    }
}
