/*
 * Wraps a database transaction in a disposable scope. Construction starts the transaction, and
 * Commit or Abort ends it once. Disposing aborts unless the transaction was already committed, so
 * a using block rolls back on early exit or on an exception.
 */
using System;

public class Transaction : IDisposable {
  #region Fields
  private bool complete = false;
  #endregion

  #region Constructors
  public Transaction() {
    Database.StartTransaction();
  }
  #endregion

  #region Methods
  public void Commit() {
    if( complete ) return;

    Database.CommitTransaction();
    // Setting the flag stops the later Dispose call from aborting a committed transaction.
    complete = true;
  }

  public void Abort() {
    if( complete ) return;

    Database.AbortTransaction();
    complete = true;
  }

  public void Dispose() {
    Abort();
  }
  #endregion
}
