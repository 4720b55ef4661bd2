/*
 * Keeps the reference data's player levels sorted and answers per-level lookups. Array.Sort
 * reorders the shared RefData.Levels array in place.
 */
using System;
using Model;

public static class LevelDataStore {
	private static PlayerLevel[] levels;

	private static bool loaded;

	public static int MaxLevel {
		get { return levels.Length; }
	}

	public static void Unload() {
		loaded = false;
	}

	public static void Load(bool force = false) {
		if (loaded && !force) return;
		ReferenceDataStore.Load(force);

		levels = ReferenceDataStore.RefData.Levels;
		Array.Sort(levels);

		loaded = true;
	}

	public static PlayerLevel Get(int level) {
		// Clamps to the list: with 50 levels, Get(60) reads index 49 and Get(0) reads index 0.
		// With no levels, index 0 throws.
		int index = level - 1 >= levels.Length ? levels.Length - 1 : level - 1;
		index = Math.Max(0, index);
		return levels[index];
	}

	public static long XpForLevel(int level) {
		return Get(level).CumulativeXp;
	}

	public static int GetSoftCurrencyRewardForLevel(int level) {
		return Get(level).SoftCurrencyReward;
	}

	public static int GetHardCurrencyRewardForLevel(int level) {
		return Get(level).HardCurrencyReward;
	}
}
