// Stand-in for the Google Mobile Ads Unity plugin (not the real plugin): the GoogleMobileAds.Api
// types the game and the plugin files in src/GoogleMobileAds use and src lacks. There is no ad
// network: every load request is answered "no fill" (OnAdFailedToLoad) on a later frame, as the
// real plugin answers on the main thread after the request, so no ad is ever loaded or shown.
// The plugin's own Reward type is left out: the rewarded event carries Model.Reward, the class
// that AdManager's handler names (the file imports both GoogleMobileAds.Api and Model).
using System;
using System.Collections.Generic;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private readonly List<string> testDevices;

        private AdRequest(Builder builder)
        {
            testDevices = new List<string>(builder.TestDevices);
        }

        public class Builder
        {
            internal readonly List<string> TestDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                TestDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class AdSize
    {
    }

    public enum AdPosition
    {
        Top = 0,
        Bottom = 1
    }

    /// <summary>
    /// A full-screen ad for one ad unit. A load is answered "no fill", so it never loads.
    /// </summary>
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            AdEventExecutor.ExecuteInUpdate(() =>
            {
                if (!destroyed && OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = AdEventExecutor.NoFill });
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        /// <summary>
        /// Shows the ad if one is loaded; with none loaded nothing happens.
        /// </summary>
        public void Show()
        {
            if (!IsLoaded())
            {
                UnityEngine.Debug.Log("Interstitial ad is not loaded: nothing to show");
            }
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    /// <summary>
    /// The one rewarded video ad of the app. A load is answered "no fill", so it never loads.
    /// </summary>
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Model.Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdEventExecutor.ExecuteInUpdate(() =>
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = AdEventExecutor.NoFill });
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Shows the ad if one is loaded; with none loaded nothing happens.
        /// </summary>
        public void Show()
        {
            if (!IsLoaded())
            {
                UnityEngine.Debug.Log("Rewarded video ad is not loaded: nothing to show");
            }
        }
    }
}

namespace GoogleMobileAds.Common
{
    using UnityEngine;

    /// <summary>
    /// Runs ad callbacks on the game thread during a later frame's Update, from an object that
    /// outlives scene loads.
    /// </summary>
    internal sealed class AdEventExecutor : MonoBehaviour
    {
        internal const string NoFill = "No fill";

        private static AdEventExecutor executor;
        private static readonly Queue<System.Action> pending = new Queue<System.Action>();

        internal static void ExecuteInUpdate(System.Action action)
        {
            if (executor == null)
            {
                var holder = new GameObject("GoogleMobileAdsEventExecutor");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                executor = holder.AddComponent<AdEventExecutor>();
            }
            pending.Enqueue(action);
        }

        private void Update()
        {
            int count = pending.Count;
            for (int i = 0; i < count; i++)
            {
                pending.Dequeue()();
            }
        }
    }
}
