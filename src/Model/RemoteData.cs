/*
 * Base class for records kept in SQLite and synced remotely, holding a guid and a sync status. The
 * status is stored as an int column but exposed as a SyncStatus enum, and is left out of JSON.
 */
using UnityEngine;
using Opencoding.CommandHandlerSystem;
using System;
using Model;


namespace Model
{
  public class RemoteData
  {
    [SQLiteColumnName("guid")]
    [RaltaRa.LitJson.JsonAlias("guid", false)]
    public string Guid { get; set; }

    [SQLiteColumnName("sync_status")]
    private int syncStatus;

    [RaltaRa.LitJson.JsonIgnore]
    public SyncStatus Status {
      get { return (SyncStatus)syncStatus; }
      set { syncStatus = (int)value; }
    }

    /// <summary>
    /// Assigns a fresh GUID only when none is set and returns whether it did, so a second call
    /// keeps the first GUID and returns false.
    /// </summary>
    public bool SetGuid ()
    {
      if (string.IsNullOrEmpty (Guid)) {
        Guid = System.Guid.NewGuid ().ToString ();
        return true;
      } else {
        return false;
      }
    }
  }
}
