/*
 * Load takes no input. HasUnsyncedData takes an all flag that defaults to false.
 */
using UnityEngine;

public interface IRemoteDataHandler
{
	void Load();
	bool HasUnsyncedData(bool all = false);
}
