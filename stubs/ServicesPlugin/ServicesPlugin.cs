// Stand-in for the maker's Android services plugin, the Java package com.velrilix.servicesplugin (not the
// real plugin), reached through the AndroidJavaObject stand-in: its Registrar hands out this device's push
// token, made once and kept in the data folder across starts as the platform keeps it; its
// LocalNotificationManager logs each notification it is asked to schedule or cancel (id, text, time) and
// holds the scheduled ones by id.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    internal static class ServicesPlugin
    {
        private const string Package = "com.velrilix.servicesplugin.";

        private static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

        /// <summary>The plugin's answer to a call on a Java class or object; null when it is not the plugin's or answers nothing.</summary>
        internal static object Call(string className, string methodName, object[] args)
        {
            if (className == Package + "Registrar" && methodName == "getToken")
            {
                return PushToken();
            }
            if (!className.StartsWith(Package + "LocalNotificationManager", StringComparison.Ordinal))
            {
                return null;
            }
            switch (methodName)
            {
                case "schedule":
                    scheduled[(int)args[0]] = (string)args[1];
                    Debug.Log("LocalNotificationManager: schedule " + args[0] + " \"" + args[1] + "\" (group " + args[2] + ") at "
                        + DateTimeOffset.FromUnixTimeMilliseconds((long)args[3]).UtcDateTime.ToString("u"));
                    return null;
                case "cancel":
                    string text;
                    bool found = scheduled.TryGetValue((int)args[0], out text);
                    scheduled.Remove((int)args[0]);
                    Debug.Log("LocalNotificationManager: cancel " + args[0] + (found ? " \"" + text + "\"" : " (none scheduled)"));
                    return found;
                case "cancelAll":
                    Debug.Log("LocalNotificationManager: cancel all (" + scheduled.Count + " scheduled)");
                    scheduled.Clear();
                    return null;
            }
            return null;
        }

        private static string PushToken()
        {
            string path = Path.Combine(Application.persistentDataPath, "servicesplugin_push_token");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(path, Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"));
            }
            return File.ReadAllText(path);
        }
    }
}
