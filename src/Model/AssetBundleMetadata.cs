/*
 * Describes a downloadable asset bundle and builds its download and manifest URLs. The URLs come
 * from a base URL setting plus a fixed platform, the bundle name and its version.
 */
using System;
using RaltaRa.LitJson;

namespace Model {
  public class AssetBundleMetadata {
    public AssetBundleMetadata() { /* Needed for deserialization */ }
    public AssetBundleMetadata(string name, int version, bool includeInBuild=false) {
      this.Name = name;
      this.Version = version;
      this.IncludeInBuild = includeInBuild;
    }

    [JsonAlias("name", false)]
    public string Name { get; set; }

    [JsonAlias("path", false)]
    public string Path { get; set; }

    [JsonAlias("version", false)]
    public int Version { get; set; }

    [JsonAlias("include_in_build", false)]
    public bool IncludeInBuild { get; set; }

    /// <summary>
    /// The platform is fixed, so every URL built below uses the Android path.
    /// </summary>
    [JsonIgnore]
    public string Platform { get { return "Android"; } }

    [JsonIgnore]
    public string Url {
      get {
        // Trailing slashes are trimmed from the base before "/" is added, so the path never gets a
        // double slash. For example, name "ui" with version 3 gives base + "/Android/ui/v3/ui".
        var baseUrl = SettingsStore.GetString("asset_bundle_base_url").TrimEnd(new [] {'/'});
        return baseUrl + "/" + this.Platform + "/" + this.Name + "/v" + this.Version + "/" + this.Name;
      }
    }

    [JsonIgnore]
    public string ManifestUrl {
      // The manifest sits next to the bundle, at the bundle URL with ".manifest" appended.
      get { return this.Url + ".manifest"; }
    }
  }
}
