/*
 * Holds game settings from reference data in one JsonData object keyed by setting name. Typed
 * getters throw InvalidValueException when the stored JSON type does not match. Load loads
 * ReferenceDataStore first and then rebuilds the object. Set and SetWithExistingType change only
 * this in-memory copy.
 */
using System.Collections.Generic;
using System.Linq;
using RaltaRa;
using RaltaRa.LitJson;

public static class SettingsStore {
  const string TABLE_NAME = "settings";
  static JsonData settings;
  static bool loaded;

  public static void Unload() {
    loaded = false;
  }

  public static void Load(bool force = false) {
    if (loaded && !force) {
      return;
    }

    ReferenceDataStore.Load(force);

    settings = new JsonData();
    AddSettingsFromList(ReferenceDataStore.RefData.Settings);

    loaded = true;
  }

  public static bool ContainsKey(string key) {
    return settings.Keys.Contains(key);
  }

  /// <summary>
  /// With a default, the lookup is handed to SafeGetInt; without one, the value must be a JSON
  /// natural number.
  /// </summary>
  public static int GetInt(string key, int? defaultValue = null) {
    if (defaultValue.HasValue) { return settings.SafeGetInt(key, defaultValue.Value); }

    if (!settings[key].IsNatural) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as an int."); }

    try{
      return (int) settings[key];
    } catch (KeyNotFoundException e) {

      if (defaultValue.HasValue) {
        return defaultValue.Value;
      }

      throw new KeyNotFoundException(e.Message, e);
    }
  }

  public static float GetFloat(string key, float? defaultValue = null) {
    if (defaultValue.HasValue) { return settings.SafeGetFloat(key, defaultValue.Value); }

    // Only JSON reals pass, so without a default a whole-number value such as 3 is rejected even
    // though it would fit a float.
    if (!settings[key].IsReal) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as a float."); }
    return (float)(double)settings[key];
  }

  public static string GetString(string key) {
    if (!settings[key].IsString) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as a string."); }
    return (string) settings[key];
  }

  public static bool GetBool(string key) {
    try{
      // Only an int value of exactly 1 counts as true, so 0, 2 or any other number gives false. A
      // KeyNotFoundException from GetInt also gives false.
      return GetInt(key) == 1;
    } catch (KeyNotFoundException) {
      return false;
    }
  }

  public static int[] GetIntArray(string key) {
    if (!settings[key].IsArray) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as an array."); }

    var intList = new List<int>();
    for (var i = 0; i < settings[key].Count; i++) {
      JsonData item = settings[key][i];
      // One non-natural item rejects the whole array instead of being skipped.
      if (!item.IsNatural) { throw new JeopardyException.InvalidValueException("The array item for key '" + key + "' was not parseable as an int."); }
      intList.Add((int) item);
    }

    return intList.ToArray();
  }

  public static JsonData[] GetJsonArray(string key) {
    if (!settings[key].IsArray) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as an array."); }

    var items = new List<JsonData>();
    for (var i = 0; i < settings[key].Count; i++) {
      items.Add(settings[key][i]);
    }

    return items.ToArray();
  }

  public static void Set(string key, object val) {
    settings[key] = new JsonData(val);
  }

  public static void SetWithExistingType(string key, object val) {
    JsonData data = settings[key];

    JsonData dataToSave;
    // The new value takes the type already stored under the key: a Real key given "2" stores 2.0,
    // and a Natural key stores Convert.ToInt32 of the value. Bools, arrays and objects fall
    // through to the exception.
    switch (data.GetJsonType()) {
      case JsonType.Real: dataToSave = new JsonData(System.Convert.ToDouble(val)); break;
      case JsonType.Natural: dataToSave = new JsonData(System.Convert.ToInt32(val)); break;
      case JsonType.String: dataToSave = new JsonData(System.Convert.ToString(val)); break;
      default: throw new JeopardyException.InvalidValueException("SetWithExistingType failed with unhandled type conversion.");
    }

    settings[key] = dataToSave;
  }

  public static IEnumerable<string> AllKeys() {
    return new List<string>(settings.Keys);
  }

  public static IEnumerable<string> AllFeatures() {
    // Keeps keys containing "ab_test." and returns the text between the first and second dot, so
    // "ab_test.new_shop" yields "new_shop".
    return new List<string>(settings.Keys)
      .Filter(s => s.Contains("ab_test."))
      .Map(s => s.Split('.')[1]);
  }

  static void AddSettingsFromList(Model.Setting[] allSettings){
    foreach (var setting in allSettings) {
      // A later setting with the same key overwrites the earlier one.
      settings[setting.Key] = setting.Value;
    }
  }
}
