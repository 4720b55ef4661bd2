// Stand-in for the Unity engine's UnityEngine.Application, NetworkReachability and SystemInfo (not the
// real engine): the writable data folder (the setting GAME_DATA_DIR, else "data" under the working
// folder, created when missing), the log callback, quitting and opening URLs (recorded for the host),
// and the app's identity from the settings GAME_BUNDLE_ID and GAME_VERSION.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static readonly List<string> openedUrls = new List<string>();

        /// <summary>The folder named by GAME_DATA_DIR, else "data" under the working folder; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "data");
                }
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string version
        {
            get { return Setting("GAME_VERSION", "1.0"); }
        }

        public static string bundleIdentifier
        {
            get { return Setting("GAME_BUNDLE_ID", "com.velrilix.game"); }
        }

        /// <summary>Whether the network is up: the setting GAME_OFFLINE=1 takes it down.</summary>
        public static NetworkReachability internetReachability
        {
            get { return Setting("GAME_OFFLINE", "0") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        internal static bool quitRequested;

        internal static IList<string> OpenedUrls
        {
            get { return openedUrls; }
        }

        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.Out.WriteLine("OpenURL: " + url);
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.OSVersion.Platform + " " + Environment.MachineName; }
        }
    }
}
