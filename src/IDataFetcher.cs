/*
 * Fetch delivers a T to onSuccess, or calls onFailure without any detail; CleanUp is provided
 * separately.
 */
using System;

public interface IDataFetcher<T>
{
	void Fetch(Action<T> onSuccess, Action onFailure);
	void CleanUp();
}
