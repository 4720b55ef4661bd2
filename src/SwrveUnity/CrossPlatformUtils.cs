/*
 * Creates a Unity WWW request that posts the encoded bytes with the given headers to a URL.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SwrveUnity {
    public static class CrossPlatformUtils {
        public static WWW MakeWWW(string url, byte[] encodedData, Dictionary<string, string> headers) {
            return new WWW(url, encodedData, headers);
        }
    }
}
