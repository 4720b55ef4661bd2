using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
  /// <summary>
  /// Downloads and caches the event stages' asset bundles and keeps a state per bundle
  /// (Notloaded, Downloading, Loading, Ready). A bundle is downloaded once per version from its URL
  /// (AssetBundleMetadata.Url, under the "asset_bundle_base_url" setting) into a cache folder
  /// under Application.persistentDataPath, then loaded from there into memory. Cached files unused
  /// for longer than the expiration time are deleted, and the least recently used ones go first
  /// when the cache is larger than its limit.
  /// The engine stand-in cannot decode the engine's bundle files, so the assets of a Ready bundle
  /// are looked up by name under Resources/AssetBundles/&lt;bundle&gt;/&lt;asset&gt;, the way the
  /// engine's editor simulates bundles from the project's assets.
  /// </summary>
  public static class AssetBundleManager
  {
    private const string CACHE_FOLDER = "AssetBundles";

    private static MonoBehaviour coroutineHost;
    private static int expirationSeconds;
    private static long maxTotalCacheBytes;

    private static readonly Dictionary<string, AssetBundleState> states = new Dictionary<string, AssetBundleState>();
    private static readonly Dictionary<string, byte[]> loadedBundles = new Dictionary<string, byte[]>();

    private static string CachePath
    {
      get { return Path.Combine(Application.persistentDataPath, CACHE_FOLDER); }
    }

    /// <summary>
    /// Sets the object that runs the downloads, the cache expiration in seconds and the cache
    /// limit in bytes (0 or less: no limit), then cleans the cache.
    /// </summary>
    public static void Initialize(MonoBehaviour coroutineHost, int expirationTime, int maxTotalCacheSize)
    {
      AssetBundleManager.coroutineHost = coroutineHost;
      expirationSeconds = expirationTime;
      maxTotalCacheBytes = maxTotalCacheSize;
      CleanCache();
    }

    public static AssetBundleState GetAssetBundleState(string bundleName)
    {
      AssetBundleState state;
      if (bundleName == null || !states.TryGetValue(bundleName, out state))
      {
        return AssetBundleState.Notloaded;
      }
      return state;
    }

    /// <summary>
    /// Starts loading the bundle from the cache, or downloading it first when that version is not
    /// cached. Does nothing for a bundle already loading or loaded, or before Initialize. A failed
    /// download leaves the bundle Notloaded, so a later call tries again.
    /// </summary>
    public static void LoadOrDownloadAssetBundle(string bundleName, string url, int version)
    {
      if (string.IsNullOrEmpty(bundleName) || GetAssetBundleState(bundleName) != AssetBundleState.Notloaded)
      {
        return;
      }
      if (coroutineHost == null)
      {
        Debug.LogWarning("AssetBundleManager: not initialized, cannot load " + bundleName);
        return;
      }

      string cachedFile = CachedFilePath(bundleName, version);
      if (File.Exists(cachedFile))
      {
        states[bundleName] = AssetBundleState.Loading;
        coroutineHost.StartCoroutine(LoadFromCache(bundleName, cachedFile));
      }
      else if (!string.IsNullOrEmpty(url))
      {
        states[bundleName] = AssetBundleState.Downloading;
        coroutineHost.StartCoroutine(Download(bundleName, url, cachedFile));
      }
    }

    /// <summary>
    /// An asset of a Ready bundle by name; null when the bundle is not Ready or has no such asset.
    /// </summary>
    public static T LoadAsset<T>(string bundleName, string assetName) where T : Object
    {
      if (string.IsNullOrEmpty(bundleName) || string.IsNullOrEmpty(assetName) || GetAssetBundleState(bundleName) != AssetBundleState.Ready)
      {
        return null;
      }
      return Resources.Load<T>(Gilbert.PathCombine(CACHE_FOLDER, bundleName, assetName));
    }

    private static string CachedFilePath(string bundleName, int version)
    {
      return Path.Combine(CachePath, bundleName, "v" + version);
    }

    private static IEnumerator Download(string bundleName, string url, string cachedFile)
    {
      using (var www = new WWW(url))
      {
        yield return www;

        if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0)
        {
          Debug.LogWarning("AssetBundleManager: download of " + bundleName + " failed: " + www.error);
          states[bundleName] = AssetBundleState.Notloaded;
          yield break;
        }

        if (!WriteToCache(bundleName, cachedFile, www.bytes))
        {
          states[bundleName] = AssetBundleState.Notloaded;
          yield break;
        }
      }

      CleanCache();
      states[bundleName] = AssetBundleState.Loading;
      yield return LoadFromCache(bundleName, cachedFile);
    }

    /// <summary>
    /// Replaces any older version of the bundle in the cache with these bytes.
    /// </summary>
    private static bool WriteToCache(string bundleName, string cachedFile, byte[] bytes)
    {
      try
      {
        string bundleFolder = Path.GetDirectoryName(cachedFile);
        if (Directory.Exists(bundleFolder))
        {
          Directory.Delete(bundleFolder, true);
        }
        Directory.CreateDirectory(bundleFolder);
        File.WriteAllBytes(cachedFile, bytes);
        return true;
      }
      catch (IOException e)
      {
        Debug.LogWarning("AssetBundleManager: could not cache " + bundleName + ": " + e.Message);
        return false;
      }
    }

    private static IEnumerator LoadFromCache(string bundleName, string cachedFile)
    {
      // Loading takes a frame, as an asynchronous load would.
      yield return null;

      try
      {
        loadedBundles[bundleName] = File.ReadAllBytes(cachedFile);
        // Marks the file as used now, for expiration and eviction.
        File.SetLastWriteTimeUtc(cachedFile, DateTime.UtcNow);
        states[bundleName] = AssetBundleState.Ready;
      }
      catch (IOException e)
      {
        Debug.LogWarning("AssetBundleManager: could not load " + bundleName + ": " + e.Message);
        loadedBundles.Remove(bundleName);
        states[bundleName] = AssetBundleState.Notloaded;
      }
    }

    /// <summary>
    /// Deletes expired files, then the least recently used ones while the cache is over its limit.
    /// Bundles in memory are kept.
    /// </summary>
    private static void CleanCache()
    {
      if (!Directory.Exists(CachePath))
      {
        return;
      }

      var files = new List<FileInfo>(new DirectoryInfo(CachePath).GetFiles("*", SearchOption.AllDirectories));
      files.Sort((f1, f2) => f1.LastWriteTimeUtc.CompareTo(f2.LastWriteTimeUtc));

      long totalSize = 0;
      foreach (FileInfo file in files)
      {
        totalSize += file.Length;
      }

      DateTime now = DateTime.UtcNow;
      foreach (FileInfo file in files)
      {
        string bundleName = file.Directory.Name;
        if (loadedBundles.ContainsKey(bundleName))
        {
          continue;
        }
        bool expired = expirationSeconds > 0 && (now - file.LastWriteTimeUtc).TotalSeconds > expirationSeconds;
        bool overLimit = maxTotalCacheBytes > 0 && totalSize > maxTotalCacheBytes;
        if (!expired && !overLimit)
        {
          continue;
        }
        try
        {
          totalSize -= file.Length;
          file.Delete();
        }
        catch (IOException e)
        {
          Debug.LogWarning("AssetBundleManager: could not delete " + file.FullName + ": " + e.Message);
        }
      }
    }
  }
}
