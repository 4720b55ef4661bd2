/*
 * Sends a texture-memory snapshot to an InfluxDB write endpoint some seconds after each scene
 * loads, in debug builds only. Scene load registers a timeout keyed by scene name and scene unload
 * removes it, so leaving a scene before the delay cancels its snapshot. Each snapshot is one
 * line-protocol record built by InfluxDBLine, tagged with device, build, environment and active
 * scene details.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RaltaRa;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Utilities
{
  public static class ClientStatsTracker
  {
    static ClientStatsTracker()
    {
      SceneManager.sceneLoaded += OnSceneLoaded;
      SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    /// <summary>
    /// Has no body; any call to it makes the static constructor run first, which hooks the scene
    /// events.
    /// </summary>
    public static void Initialize()
    {
    }

    public static void SendSnapshotImmediately()
    {
      var tagSet = GetTagSet();
      string[] lines = {
          GetTextureMemoryLine(tagSet).ToString()
      };

      HTTPRequest request = new HTTPRequest("POST", INFLUXDB_URL);
      // Lines are joined with newlines, as line protocol takes one record per line.
      string lineString = String.Join("\n", lines);
      request.PostData = System.Text.Encoding.UTF8.GetBytes(lineString);
      request.Send(OnSendSuccess, OnSendFailure, null, SNAPSHOT_DELAY_SECONDS);
    }

    private static bool ShouldTakeSnapshotOfScene(string sceneName)
    {
      // The Loader scene and unnamed scenes are never snapshotted.
      if (string.IsNullOrEmpty(sceneName) || sceneName == "Loader")
      {
        return false;
      }
      return Debug.isDebugBuild;
    }

    private static InfluxDBLine GetTextureMemoryLine(Dictionary<string, string> tagSet)
    {
      var fieldSet = new Dictionary<string, string>
      {
        { "bytes", ProfilerHelper.GetByteSizeOfGameObjectType<Texture2D>().ToString() }
      };

      return new InfluxDBLine("texture_memory", tagSet, fieldSet);
    }

    private static Dictionary<string, string> GetTagSet()
    {
      return new Dictionary<string, string>
      {
        { "platform", Device.Native.Platform },
        { "app_version", Device.Native.AppVersion },
        { "git_revision", BuildSettings.GitRevision},
        { "environment", EnvironmentStore.ActiveEnvironment.Name.ToLower() },
        { "system_name", Device.Native.SystemName },
        { "system_version", Device.Native.SystemVersion },
        { "device_manufacturer", Device.Native.Manufacturer },
        { "device_type", Device.Native.DeviceMachineType },
        { "scene", SceneManager.GetActiveScene().name.ToLower() },
      };
    }

    private static void OnSendSuccess(HTTPResponse response)
    {
    }

    private static void OnSendFailure(HTTPResponse response)
    {
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
      if (!ShouldTakeSnapshotOfScene(scene.name))
      {
        return;
      }

      // The scene name is the timeout key, letting OnSceneUnloaded cancel it.
      TimeoutHelper.Instance.RegisterTimeout(scene.name, SNAPSHOT_DELAY_SECONDS, SendSnapshotImmediately);
    }

    private static void OnSceneUnloaded(Scene scene)
    {
      // Unregisters by name even for scenes that never registered a timeout.
      TimeoutHelper.Instance.UnregisterTimeout(scene.name);
    }

    private const float SNAPSHOT_DELAY_SECONDS = 10f;
    private const string INFLUXDB_URL = "http://influxdb-development.example/write?db=jeopardy&precision=ms";
  }

  public class InfluxDBLine
  {
    public string Measurement { get; set; }
    public Dictionary<string, string> TagSet { get; set; }
    public Dictionary<string, string> FieldSet { get; set; }
    private long Timestamp;

    public InfluxDBLine(string measurement, Dictionary<string, string> tagSet, Dictionary<string, string> fieldSet)
    {
      Measurement = measurement;
      TagSet = tagSet;
      FieldSet = fieldSet;
      // Captured at construction in milliseconds, matching precision=ms in the write URL.
      Timestamp = DateTime.UtcNow.MillisecondsSinceEpoch();
    }

    public override string ToString()
    {
      string tagSetString = ListToString(TagSet);
      string fieldSetString = ListToString(FieldSet);

      // Produces measurement,tags fields timestamp, for example
      // texture_memory,platform=x,scene=menu bytes=1024 1234.
      return $"{Measurement},{tagSetString} {fieldSetString} {Timestamp}";
    }

    private string ListToString(Dictionary<string, string> list)
    {
      StringBuilder stringBuilder = new StringBuilder();
      // Empty before the first pair so no leading comma is written.
      string separator = string.Empty;
      foreach (var tag in list)
      {
        stringBuilder.Append(separator);
        // Spaces and commas would end the tag or field set early, so they are backslash-escaped; a
        // value of main menu becomes main\ menu.
        string value = tag.Value.Replace(" ", "\\ ").Replace(",", "\\,");
        stringBuilder.Append($"{tag.Key}={value}");
        separator = ",";
      }
      return stringBuilder.ToString();
    }
  }
}
