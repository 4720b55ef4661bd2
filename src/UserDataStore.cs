/*
 * Persists per-user key/value pairs as strings in a database table and caches them in memory by
 * key. Typed getters parse the cached string. When a key is absent and a default is given, the
 * default is saved through Set before it is returned, so a read can write. Load must run first,
 * since every method uses the cached dictionary.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;

using Model;

public static class UserDataStore {

  public const string LifetimeHighestPurchaseKey = "lifetime_highest_purchase";
  public const string TotalAmountSpentKey = "total_amount_spent";

  static Dictionary<string,UserData> userData;
  public static bool Loaded { get; private set; }

  public static List<UserData> AllData {
    get { return new List<UserData>(userData.Values); }
  }

  public static int Level {
    // Reading Level for a new user stores "1" under "level".
    get { return GetInt("level", 1); }
  }

  public static void Unload() {
    Loaded = false;
  }

  public static void Load(bool force = false) {
    if (Loaded && !force) {
      return;
    }

    Database.Load();

    userData = new Dictionary<string,UserData>();

    using(var reader = Database.ReadTable<UserData>())
    {
      while(reader.Read())
      {
        var model = Database.ReadRow<UserData>(reader);
        userData.Add(model.Reference, model);
      }
    }

    Loaded = true;
  }

  public static IEnumerable<string> AllKeys() {
    return new List<string>(userData.Keys);
  }

  public static void Replace(IEnumerable<UserData> newData) {
    // The delete and the saves run in one transaction; the cache is unchanged until Refresh is
    // called.
    using (var t = new Transaction()) {
      Database.DeleteAll<UserData>();
      foreach (UserData userDatum in newData) {
        Database.Save<UserData>(userDatum);
      }
      t.Commit();
    }
  }

  public static void Set(string key, object val) {
    var valString = val.ToString();
    UserData userDatum;

    if (Exists(key)) {
      userDatum = userData[key];

      // Only a changed value marks the row Updated, but the row is saved either way.
      if (userDatum.Value != valString) {
        userDatum.Value = valString;
        userDatum.Status = SyncStatus.Updated;
      }
    } else {
      userDatum = new UserData(key, valString);
      userData.Add(userDatum.Reference, userDatum);
      // A new key is added to the cache and marked New before it is saved.
      userDatum.Status = SyncStatus.New;
    }

    userDatum.SetGuid();

    Database.Save(userDatum);
  }

  public static UserData GetData(string key) {
    try {
      return userData[key];
    } catch {
      // Any failure of the lookup, such as an absent or null key, becomes InvalidValueException.
      throw new JeopardyException.InvalidValueException("The key '" + key + "' was not found");
    }
  }

  public static int GetInt(string key, object defaultValue = null) {
    int num;
    var success = int.TryParse(TryGetValue(key, defaultValue), out num);
    if (!success) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as an int"); }
    return num;
  }

  public static float GetFloat(string key, object defaultValue = null) {
    float num;
    var success = float.TryParse(TryGetValue(key, defaultValue), out num);
    if (!success) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as a float"); }
    return num;
  }

  public static bool GetBool(string key, object defaultValue = null) {
    bool flag;
    // bool.TryParse accepts "True" or "false" in any letter case, so a bool default stored through
    // ToString parses back.
    var success = bool.TryParse(TryGetValue(key, defaultValue), out flag);
    if (!success) { throw new JeopardyException.InvalidValueException("The key '" + key + "' was not parseable as a bool"); }
    return flag;
  }

  public static string GetString(string key, object defaultValue = null) {
    return TryGetValue(key, defaultValue);
  }

  public static bool Exists(string key) {
    return userData.ContainsKey(key);
  }

  public static void Delete(string key) {
    userData.Remove(key);
    // Removes both the cached entry and the database row whose reference column equals the key.
    Database.Delete<UserData>("reference", key);
  }

  public static void Refresh(List<UserData> userDataInstances) {
    foreach (var datum in userDataInstances) {
      userData[datum.Reference] = datum;
    }
  }

  static string TryGetValue(string key, object defaultValue = null) {
    if (userData.ContainsKey(key)) { return userData[key].Value; }
    if (defaultValue != null) { Set(key, defaultValue); return defaultValue.ToString(); }
    throw new JeopardyException.InvalidValueException("The key '" + key + "' was not found");
  }
}
