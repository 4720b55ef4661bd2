using System;
using UnityEngine;
using RaltaRa;

/// <summary>
/// Helper class to provide life extensions for C# DateTime class.
/// </summary>
public static class SystemTime {
  private const string DELTA_TIME_STORE_KEY = "user_server_time_delta";

  private static DateTime? serverTime;

  private static TimeSpan delta;
  public static bool HasServerTime => serverTime != null;

  public static DateTime LastMidnight => Now.Date;

  /// <summary>
  /// Device UTC plus debug travel offset plus server offset; freezing replaces only the device
  /// part.
  /// </summary>
  public static DateTime Now {
    get {
        if (frozen) {
            return freezeTime + delta + differenceBetweenServerAndDevice;
        }
        return DateTime.UtcNow + delta + differenceBetweenServerAndDevice;
    }
  }

  // Converts datetime variable containing data from the server to relative time (as if it containted device data)
  public static DateTime ToDeviceTime(DateTime datetime) {
    // Inverse of Now's offsets, ignoring freeze: a server time of 12:00 with a server offset of
    // +5s and no travel gives 11:59:55.
    return datetime - delta - differenceBetweenServerAndDevice;
  }

  public static void RemoveServerTime() {
    // Only the flag is cleared; the server offset stays and Now keeps using it.
    serverTime = null;
  }

  public static void SetServerTime(DateTime time) {
    serverTime = time.ToUniversalTime();
    // The offset is taken once here; later Now readings follow the device clock from this point.
    differenceBetweenServerAndDevice = serverTime.GetValueOrDefault() - DateTime.UtcNow;
  }

  /// <summary>
  /// Returns false when the server-device offset moved by more than 20 seconds since the last
  /// stored one, for example after the device clock changed. The new offset is stored either way.
  /// </summary>
  public static bool FlagCheatingUserWithServerDelta(DateTime time) {
    // server time does round up:
    //  example:
    //    the device time is: 2016-03-13T00:00:00.5494416Z
    //    the server time is: 2016-03-13T00:00:00Z
    // so the stored delta is only compared against the new one with a tolerance
    serverTime = time.ToUniversalTime();
    differenceBetweenServerAndDevice = serverTime.GetValueOrDefault() - DateTime.UtcNow;

    if (UserDataStore.Exists(DELTA_TIME_STORE_KEY)) {
      // The stored value is a TimeSpan string written by this method, parsed back as is.
      TimeSpan lastDelta = TimeSpan.Parse(UserDataStore.GetString(DELTA_TIME_STORE_KEY));
      var deltaDiff = lastDelta - differenceBetweenServerAndDevice;
      if (Math.Abs(deltaDiff.TotalSeconds) > 20) {
        UserDataStore.Set(DELTA_TIME_STORE_KEY, differenceBetweenServerAndDevice.ToString());
        return false;
      }
    }
    
    UserDataStore.Set(DELTA_TIME_STORE_KEY, differenceBetweenServerAndDevice.ToString());
    return true;
  }

  public static void Travel(TimeSpan diff) {
    delta = delta.Add(diff);
  }

  public static void Return() {
    // Clears the travel offset and unfreezes; the server offset is kept.
    delta = new TimeSpan();
    frozen = false;
  }

  public static void Freeze() {
    // While frozen, Now stays at this instant plus offsets.
    freezeTime = DateTime.UtcNow;
    frozen = true;
  }

  public static DateTime ConvertMillisToDateTimeUtc(long time) {
    // Input is milliseconds since Gilbert.Epoch.
    return Gilbert.Epoch.AddMilliseconds(time);
  }

  private static TimeSpan differenceBetweenServerAndDevice;
  private static DateTime freezeTime;
  private static bool frozen;
}
