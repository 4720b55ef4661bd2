using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Maker library: what the game tells its servers about the device it runs on (push
/// registration, purchase validation, client stats and the User-Agent of every request).
/// </summary>
public static class Device
{
    /// <summary>
    /// "&lt;bundle id&gt;/&lt;app version&gt; (&lt;system&gt; &lt;version&gt;; &lt;device
    /// model&gt;)", for example "com.example.game/1.2.0 (Android 9; Google Pixel 2)".
    /// </summary>
    public static string UserAgent {
        get {
            return string.Format("{0}/{1} ({2} {3}; {4})",
                                 Application.bundleIdentifier,
                                 Native.AppVersion,
                                 Native.SystemName,
                                 Native.SystemVersion,
                                 Native.DeviceMachineType);
        }
    }

    /// <summary>
    /// Facts about the device and the installed app.
    /// </summary>
    public static class Native
    {
        /// <summary>
        /// The platform name the servers know: "android", "ios", or else the lower-cased name of
        /// the operating system, such as "linux" or "windows".
        /// </summary>
        public static string Platform {
            get { return SystemName.ToLower(); }
        }

        public static string AppVersion {
            get { return Application.version; }
        }

        /// <summary>
        /// The operating system's name: Android, iOS, Windows, OSX, Linux or FreeBSD.
        /// </summary>
        public static string SystemName {
            get {
                if (OperatingSystem.IsAndroid()) return "Android";
                if (OperatingSystem.IsIOS()) return "iOS";
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return "Windows";
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return "OSX";
                if (RuntimeInformation.IsOSPlatform(OSPlatform.FreeBSD)) return "FreeBSD";
                return "Linux";
            }
        }

        public static string SystemVersion {
            get { return Environment.OSVersion.Version.ToString(); }
        }

        /// <summary>
        /// The maker of the device: Apple on iOS, else the first word of the device model, as
        /// device models read "&lt;manufacturer&gt; &lt;model&gt;".
        /// </summary>
        public static string Manufacturer {
            get {
                if (OperatingSystem.IsIOS()) return "Apple";
                string model = DeviceMachineType;
                int space = model.IndexOf(' ');
                return space > 0 ? model.Substring(0, space) : model;
            }
        }

        public static string DeviceMachineType {
            get { return SystemInfo.deviceModel ?? string.Empty; }
        }
    }
}
