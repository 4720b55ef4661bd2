using System.Collections.Generic;
using UnityEngine;
using System;
using Model;
using Environment = Model.Environment;

public class BuildSettings : ScriptableObject
{
  private const string BuildSettingsAssetName = "BuildSettings";
  private const string BuildSettingsPath = "Assets/Resources";
  private const string BuildSettingsAssetExtension = ".asset";

  public static string AppleId
  {
    get { return Instance.appleId; }
    set
    {
      if (Instance.appleId != value)
      {
        Instance.appleId = value;
        MarkAsDirty();
      }
    }
  }

  public static string GitRevision
  {
    get
    {
      return string.IsNullOrEmpty(Instance.gitRevision) ? "Unknown" : Instance.gitRevision;
    }
    set
    {
      if (Instance.gitRevision != value)
      {
        Instance.gitRevision = value;
        MarkAsDirty();
      }
    }
  }

  public static string ItunesAffiliateToken
  {
    get { return Instance.iTunesAffiliateToken; }
    set
    {
      if (Instance.iTunesAffiliateToken != value)
      {
        Instance.iTunesAffiliateToken = value;
        MarkAsDirty();
      }
    }
  }

  public static List<Environment> Environments
  {
    get { return Instance.environments; }
  }

  private static BuildSettings Instance
  {
    get
    {
      if (instance == null)
      {
        instance = Resources.Load(BuildSettingsAssetName) as BuildSettings;
        if (instance == null)
        {
          // if it doesn't exist, then create it
          instance = CreateInstance<BuildSettings>();
          CreateAsset();
        }
      }
      return instance;
    }
  }

  public static void AddNewEnvironment()
  {
    Instance.environments.Add(new Environment());
    MarkAsDirty();
  }

  public static void RemoveInactiveEnvironments()
  {
    Instance.environments.RemoveAll(environment => !environment.Active);
  }

  // Return false if this environment doesn't show up in the list
  public static bool SetActiveEnvironment(string environmentName)
  {
    bool environmentFound = false;
    foreach (Environment environment in Instance.environments)
    {
      if (environment.Name == environmentName)
      {
        environmentFound = true;
        environment.Active = true;
      }
      else
      {
        environment.Active = false;
      }
    }
    return environmentFound;
  }

  [SerializeField]
  private string appleId;
  [SerializeField]
  private string gitRevision;
  [SerializeField]
  private string iTunesAffiliateToken;
  [SerializeField]
  private List<Environment> environments = new List<Environment>();

  private static BuildSettings instance;

  public static void MarkAsDirty()
  {
#if UNITY_EDITOR
    UnityEditor.EditorUtility.SetDirty(Instance);
#endif
  }

#if UNITY_EDITOR
  [UnityEditor.MenuItem("Assets/Create/Build Settings Asset")]
#endif
  private static void CreateAsset()
  {
  }
}
