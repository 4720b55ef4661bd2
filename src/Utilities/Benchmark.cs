/*
 * Records a start time per event name; Stop discards it and ignores unknown names, while
 * restarting a name overwrites its earlier time.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
  public static class Benchmark
  {
    public static void Start(string eventName)
    {
      startTimes[eventName] = DateTime.Now;
    }

    public static void Stop(string eventName)
    {
      if (!startTimes.ContainsKey(eventName))
      {
        return;
      }

      startTimes.Remove(eventName);
    }

    private static Dictionary<string, DateTime> startTimes = new Dictionary<string, DateTime>();
  }
}
