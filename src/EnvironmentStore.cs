/*
 * Indexes the build settings' environments by name and tracks the one marked active.
 * SetActiveEnvironment asks BuildSettings to switch, then unloads and reloads so that the
 * dictionary and ActiveEnvironment pick up the new active flags.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using RaltaRa;

public static class EnvironmentStore
{
  static Dictionary<string, Model.Environment> environments;

  static bool loaded;

  public static Model.Environment ActiveEnvironment { get; set; }

  public static void Unload()
  {
    loaded = false;
  }

  public static void Load(bool force = false)
  {
    if (loaded && !force)
    {
      return;
    }

    environments = new Dictionary<string, Model.Environment>();
    foreach (Model.Environment env in BuildSettings.Environments)
    {
      // Add throws on a duplicate name. If several environments are active the last one wins, and
      // if none is, ActiveEnvironment keeps its earlier value.
      environments.Add(env.Name, env);
      if (env.Active)
      {
        ActiveEnvironment = env;
      }
    }
    loaded = true;
  }

  public static List<Model.Environment> All()
  {
    return new List<Model.Environment>(environments.Values);
  }

  public static Model.Environment Get(string name)
  {
    Model.Environment environment;
    environments.TryGetValue(name, out environment);
    return environment;
  }

  public static bool SetActiveEnvironment(string name)
  {
    if (ActiveEnvironment.Name == name)
    {
      return true;
    }

    var success = BuildSettings.SetActiveEnvironment(name);
    if (success)
    {
      BuildSettings.MarkAsDirty();
      Unload();
      Load();
    }
    return success;
  }
}
