using System.Collections.Generic;
using Fabric.Crashlytics;
using UnityEngine;

/// <summary>
/// Reports of handled errors, and the switches of the debugging logs. A log type is switched on
/// by the PlayerPrefs key "log_" + the lower-cased type set to 1, as the LogEnable and LogDisable
/// console commands do.
/// </summary>
public static class Log
{
    private const string PREFS_KEY_PREFIX = "log_";

    private static readonly List<string> logTypes = new List<string> {
        "Analytics"
    };

    /// <summary>
    /// The debugging log types that can be switched on.
    /// </summary>
    public static IEnumerable<string> LogTypes {
        get { return new List<string>(logTypes); }
    }

    /// <summary>
    /// Console autocompletion for the log types.
    /// </summary>
    public static IEnumerable<string> AllLogTypes()
    {
        return LogTypes;
    }

    public static bool Enabled(string logType)
    {
        return PlayerPrefs.GetInt(PREFS_KEY_PREFIX + logType.ToLower(), 0) == 1;
    }

    /// <summary>
    /// Records a handled error as a custom exception in the crash reports, and writes it to the
    /// log. Without a stack trace, the caller's is taken.
    /// </summary>
    public static void Exception(string tag, string message, string stackTrace = null)
    {
        if (stackTrace == null)
        {
            // Skips the helper's two frames and this one, so the trace starts at the caller.
            stackTrace = StackTraceHelper.GetStackTraceString(3);
        }

        Debug.LogError(tag + ": " + message);
        Crashlytics.RecordCustomException(tag, message, stackTrace);
    }
}
