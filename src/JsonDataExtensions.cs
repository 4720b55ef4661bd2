/*
 * Typed lookups on LitJson data that fall back to a default when a key is absent or its value is
 * null.
 */
using RaltaRa.LitJson;

public static class JsonDataExtensions {

    /// <summary>
    /// The value under key, or null when the data is null, not an object or has no such key.
    /// </summary>
    public static JsonData SafeGet(this JsonData data, string key) {
        return (data != null && data.GetJsonType() == JsonType.Object && data.Keys.Contains(key)) ? data[key] : null;
    }

    /// <summary>
    /// Unlike SafeGet, these lookups do not check data for null or for its JSON type, and a present
    /// value is passed straight to GetNatural, GetReal or GetString.
    /// </summary>
    public static long SafeGetNatural(this JsonData data, string key, long defaultVal = 0) {
        return (data.Keys.Contains(key) && (data[key] != null)) ?
            data[key].GetNatural() : defaultVal;
    }

    public static int SafeGetInt(this JsonData data, string key, int defaultVal = 0) {
        // Narrowed by an unchecked cast, so a stored 4294967297 yields 1.
        return (int) data.SafeGetNatural(key, defaultVal);
    }

    public static float SafeGetFloat(this JsonData data, string key, float defaultVal = 0) {
        return (data.Keys.Contains(key) && (data[key] != null)) ?
            (float)data[key].GetReal() : defaultVal;
    }

    public static string SafeGetString(this JsonData data, string key, string defaultVal = null) {
        return (data.Keys.Contains(key) && (data[key] != null)) ?
            data[key].GetString() : defaultVal;
    }
}
