using System;

/// <summary>
/// Fetcher wrapping a value already at hand; onFailure is never called.
/// </summary>
public class InstantReturningDataFetcher<T> : IDataFetcher<T>
{
  private T data;

  public InstantReturningDataFetcher(T data) {
    this.data = data;
  }

  public void Fetch(Action<T> onSuccess, Action onFailure) {
    onSuccess.Invoke(data);
  }

  // nothing to do here, stuff was immediately returned above
  public void CleanUp() {}
}
