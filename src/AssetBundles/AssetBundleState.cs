namespace AssetBundles
{
	/// <summary>
	/// Values rise from 0 to 3 in load order, so numeric comparisons follow progress.
	/// </summary>
	public enum AssetBundleState
	{
		// Not be downloaded or loaded.
		Notloaded = 0,
		// Being downloaded from server. (or be load from StreamingAsset)
		Downloading = 1,
		// Downloaded but not be loaded to memory.
		Loading = 2,
		// Loaded in memory
		Ready = 3
	}
}
