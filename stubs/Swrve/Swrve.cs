// Stand-in for the Swrve Unity SDK (not the real SDK): the SwrveUnity and SwrveUnity.Messaging
// types the game uses and src/SwrveUnity lacks. There is no Swrve service: the component holds its
// settings, the SDK accepts named events and keeps the user properties it is handed, and no
// in-app message ever arrives, so the listeners are held but not called.
using System.Collections.Generic;
using SwrveUnity.Messaging;
using UnityEngine;

namespace SwrveUnity
{
    public static class SwrveLog
    {
        public enum LogLevel
        {
            Verbose,
            Disabled
        }

        public static LogLevel Level = LogLevel.Verbose;
    }

    public class SwrveConfig
    {
        public string UserId;
    }

    public class SwrveSDK
    {
        public ISwrveCustomButtonListener GlobalCustomButtonListener;
        public ISwrveMessageListener GlobalMessageListener;

        private readonly Dictionary<string, string> userProperties = new Dictionary<string, string>();
        private bool initialised;
        private int appId;
        private string apiKey;
        private SwrveConfig config;

        internal void Init(int appId, string apiKey, SwrveConfig config)
        {
            this.appId = appId;
            this.apiKey = apiKey;
            this.config = config;
            initialised = true;
        }

        /// <summary>
        /// Accepts a named event once the SDK is initialised; there is no service to send it to.
        /// </summary>
        public void NamedEvent(string name, Dictionary<string, string> payload = null)
        {
            if (!initialised)
            {
                if (SwrveLog.Level == SwrveLog.LogLevel.Verbose)
                {
                    Debug.Log("Swrve: event before Init is dropped: " + name);
                }
            }
        }

        /// <summary>
        /// Keeps the user properties; a later value for a key replaces the earlier one.
        /// </summary>
        public void UserUpdate(Dictionary<string, string> attributes)
        {
            if (attributes == null)
            {
                return;
            }
            foreach (var pair in attributes)
            {
                userProperties[pair.Key] = pair.Value;
            }
        }
    }

    /// <summary>
    /// The component that carries the SDK. With InitialiseOnStart it initialises itself in Start
    /// from AppId and ApiKey; otherwise the game calls Init.
    /// </summary>
    public class SwrveComponent : MonoBehaviour
    {
        public int AppId;
        public string ApiKey;
        public bool InitialiseOnStart = true;
        public SwrveConfig Config = new SwrveConfig();
        public SwrveSDK SDK = new SwrveSDK();

        public void Init(int appId, string apiKey)
        {
            AppId = appId;
            ApiKey = apiKey;
            SDK.Init(appId, apiKey, Config);
        }

        private void Start()
        {
            if (InitialiseOnStart)
            {
                Init(AppId, ApiKey);
            }
        }
    }
}

namespace SwrveUnity.Messaging
{
    public interface ISwrveMessageListener
    {
        void OnShow(SwrveMessageFormat format);

        void OnShowing(SwrveMessageFormat format);

        void OnDismiss(SwrveMessageFormat format);
    }

    public interface ISwrveCustomButtonListener
    {
        void OnAction(string customAction);
    }

    public class SwrveMessage
    {
        public float BackgroundAlpha = 1f;
    }

    public class SwrveMessageFormat
    {
        public SwrveMessage Message;
    }
}
