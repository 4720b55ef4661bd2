namespace Model
{
  /// <summary>
  /// Whether a row still has to be pushed to the server. Stored as an int in each table's sync_status
  /// column, whose default 1 marks a new row and whose value 2 the migrations use for a changed one.
  /// </summary>
  public enum SyncStatus
  {
    Synced = 0,
    New = 1,
    Updated = 2
  }
}
