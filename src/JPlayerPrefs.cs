/*
 * Wraps PlayerPrefs for integers and strings so tests can keep values in an in-memory dictionary
 * instead. In test mode the setters write only to the dictionary and the getters never read
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public static class JPlayerPrefs
{
  #region PlayerPrefs Wrapper (for testing)

  private static bool testMode;
  private static Dictionary<string, object> nonPersistentOverrides = new Dictionary<string, object>();

  public static void SetInt(string key, int val)
  {
    if (testMode)
    {
      nonPersistentOverrides[key] = val;
      return;
    }

    PlayerPrefs.SetInt(key, val);
  }

  public static bool HasKey(string key)
  {
    if (testMode)
    {
      return nonPersistentOverrides.ContainsKey(key);
    }

    return PlayerPrefs.HasKey(key);
  }

  public static void DeleteKey(string key)
  {
    // Removes the key from both stores, whatever the mode.
    PlayerPrefs.DeleteKey(key);
    nonPersistentOverrides.Remove(key);
  }

  public static int GetInt(string key, int defaultValue = 0)
  {
    // Overrides are checked first even outside test mode; the stored object is cast, so a key
    // written with SetString and read here throws InvalidCastException.
    if (nonPersistentOverrides.ContainsKey(key))
    {
      return (int)nonPersistentOverrides[key];
    }

    if (testMode)
    {
      return defaultValue;
    }

    return PlayerPrefs.GetInt(key, defaultValue);
  }

  public static void SetString(string key, string val)
  {
    if (testMode)
    {
      nonPersistentOverrides[key] = val;
      return;
    }

    PlayerPrefs.SetString(key, val);
  }

  public static string GetString(string key, string defaultValue = "")
  {
    if (nonPersistentOverrides.ContainsKey(key))
    {
      return (string)nonPersistentOverrides[key];
    }

    if (testMode)
    {
      return defaultValue;
    }

    return PlayerPrefs.GetString(key, defaultValue);
  }

  #endregion
}
