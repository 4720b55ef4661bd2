// Stand-in for the Fabric Crashlytics SDK's Fabric.Crashlytics.Crashlytics (not the real SDK): the
// static calls the game makes. Nothing is uploaded; the user identifier and keys are held, and
// the two console test commands do what their names say (crash, raise a non-fatal exception).
using System;
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        private static readonly Dictionary<string, string> keyValues = new Dictionary<string, string>();

        private static string userIdentifier;

        public static void SetUserIdentifier(string identifier)
        {
            userIdentifier = identifier;
        }

        public static void SetKeyValue(string key, string value)
        {
            keyValues[key] = value;
        }

        /// <summary>
        /// Records a handled exception report. There is no crash service to send it to.
        /// </summary>
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            UnityEngine.Debug.Log("Crashlytics: " + name + ": " + reason);
        }

        /// <summary>
        /// Crashes the app on purpose.
        /// </summary>
        public static void Crash()
        {
            Environment.FailFast("Crashlytics.Crash() was called.");
        }

        /// <summary>
        /// Raises an exception that nothing catches here, as a non-fatal test report.
        /// </summary>
        public static void ThrowNonFatal()
        {
            throw new InvalidOperationException("Crashlytics.ThrowNonFatal() was called.");
        }
    }
}
