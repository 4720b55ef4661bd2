/*
 * Tracks named reasons for blocking input, and input counts as enabled only while no reason is
 * held. Outside test mode, adding a new reason turns the UI input off if it is on, and releasing
 * the last reason turns it back on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class InputManager
{
  private static HashSet<string> blockReasons;

  private static bool testMode;

  public static HashSet<string> BlockReasons
  {
    get
    {
      return blockReasons;
    }
  }

  public static bool IsEnabled
  {
    get
    {
      return blockReasons.Count == 0;
    }
  }

  public static void Initialize(bool tm = false)
  {
    testMode = tm;

    if (!testMode)
    {
      UIInput.FetchNewEventSystem();
    }

    // Replaces the set, so any reasons held before are dropped; until this runs, Disable and
    // Enable return without doing anything.
    blockReasons = new HashSet<string>();
  }

  public static bool BlockedFor(string reason)
  {
    return BlockReasons.Contains(reason);
  }

  public static void Disable(string blockReason)
  {
    if (blockReasons == null)
    {
      return; //hack
    }

    if (blockReasons.Contains(blockReason))
    {
      return;
    }

    blockReasons.Add(blockReason);

    if (!testMode && UIInput.IsEnabled)
    {
      UIInput.Disable();
    }
  }

  public static void Enable(string blockReason)
  {
    if (blockReasons == null)
    {
      return; //hack
    }

    if (!blockReasons.Contains(blockReason))
    {
      return;
    }

    blockReasons.Remove(blockReason);

    if (!testMode && blockReasons.Count == 0 && !UIInput.IsEnabled)
    {
      UIInput.Enable();
    }
  }
}
