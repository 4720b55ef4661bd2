/*
 * Starts a reference-data update and a remote-data sync together, and runs the caller's callback
 * once both have called UpdateComplete; calling again before then throws.
 */
using System;

public static class BulkUpdater
{
  public static void Update(Action callbackAction = null)
  {
    if (updating)
    {
      throw new JeopardyException.InvalidAccessException("Bulk update already in progress");
    }

    updating = true;
    callback = callbackAction;
    // One count per job handed UpdateComplete; the callback fires when it reaches zero.
    updatesPending = 2;

    ReferenceDataUpdater.Update(UpdateComplete);

    CommandStore.Load();
    RemoteDataStore.Load();
    RemoteDataStore.SyncData(UpdateComplete);
  }

  private static void UpdateComplete()
  {
    updatesPending--;
    if (updatesPending != 0)
    {
      return;
    }

    updating = false;

    if (callback != null)
    {
      Action completed = callback;
      callback = null;
      completed();
    }
  }

  private static Action callback;
  private static bool updating;
  private static int updatesPending;
}
