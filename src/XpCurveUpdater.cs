using System;
using Model;
using UnityEngine;
using Utilities;

public static class XpCurveUpdater
{
  public const float LEVEL_PROGRESS_PERCENT_TOLERANCE = 0.01f;

  private const string ORIGINAL_XP_DATA_PATH = "data/original_xp_data";

  public static void UpdateXpIfCurveChanged()
  {
    long cumulativeXp = UserDataStore.GetInt("cumulative_xp", 0);

    // The progress percent is stored only once, from the original curve, and later runs reuse it.
    // With zero XP it is 0 and the original data is never loaded.
    if (!UserDataStore.Exists("level_progress_percent"))
    {
      // If the original data lacks the current or next level, this is float.MaxValue. That value
      // is above 1.0, so the rescaling below is skipped.
      float levelProgressPercent = cumulativeXp == 0 ? 0.0f : CalculateInitialLevelProgressPercent(cumulativeXp, LoadOriginalXpData());
      UserDataStore.Set("level_progress_percent", levelProgressPercent);
    }

    long xpForCurrentCurve = CalculateXpForCurrentCurve(cumulativeXp);

    // Written only when the value changed, so a curve that still matches leaves the stored XP
    // untouched.
    if (xpForCurrentCurve != cumulativeXp)
    {
      UserDataStore.Set("cumulative_xp", xpForCurrentCurve);
    }
  }

  public static PlayerLevel[] LoadOriginalXpData()
  {
    TextAsset levelData = Resources.Load<TextAsset>(ORIGINAL_XP_DATA_PATH);
    return RaltaRa.LitJson.JsonMapper.ToObject<PlayerLevel[]>(levelData.text);
  }

  public static long CalculateXpForCurrentCurve(long cumulativeXp)
  {
    float currentLevelProgress = UserDataStore.GetFloat("level_progress_percent");
    long xpForCurrentCurve = cumulativeXp;

    int playerLevel = UserDataStore.GetInt("level", 1);
    PlayerLevel currentLevel = LevelDataStore.Get(playerLevel);
    PlayerLevel nextLevel = LevelDataStore.Get(playerLevel + 1);

    float calculatedProgress = CalculateLevelProgressPercent(
      cumulativeXp,
      currentLevel.CumulativeXp,
      nextLevel.CumulativeXp);

    // A difference within 0.01 means the XP already fits the current curve and is kept as it is.
    var differenceExceedsTolerance =
      !Gilbert.ApproximatelyWithinRange(calculatedProgress,
                                        currentLevelProgress,
                                        LEVEL_PROGRESS_PERCENT_TOLERANCE);

    // Progress above 1.0 (the float.MaxValue case) skips rescaling, so the XP is only raised to
    // the current level's minimum below.
    if (currentLevelProgress <= 1.0f && differenceExceedsTolerance)
    {
      // The current cumulative XP amount has been calculated using the old XP curve.
      // We need to save it as a progress percent (between 0.0 and 1.0) between the
      // current and next level.  We can then use this number with the new XP curve
      // to calculate the xp target for the new curve.

      xpForCurrentCurve = Gilbert.LerpLong(
        currentLevel.CumulativeXp, nextLevel.CumulativeXp, currentLevelProgress, true);

      // Ensure we don't end up with the next level, this is guarenteed to be a
      // valid xp amount for the *current* level.

      xpForCurrentCurve = Math.Min(xpForCurrentCurve, nextLevel.CumulativeXp - 1);
    }

    // Ensure xpForCurrentCurve is not less than the minimum level earned xp requirement. It
    // can happen due to rounding errors in the above calculations.

    return Math.Max(xpForCurrentCurve, currentLevel.CumulativeXp);
  }

  public static float CalculateInitialLevelProgressPercent(long cumulativeXp, PlayerLevel[] originalXpData)
  {
    var levelNumber = UserDataStore.GetInt("level");

    var currentLevelData =
      Array.Find(originalXpData, level => { return level.Level == levelNumber; });

    var nextLevelData =
      Array.Find(originalXpData, level => { return level.Level == levelNumber + 1; });

    var levelProgressPercent = float.MaxValue;

    if (currentLevelData != null && nextLevelData != null)
    {
      levelProgressPercent = CalculateLevelProgressPercent(
        cumulativeXp, currentLevelData.CumulativeXp, nextLevelData.CumulativeXp, true);
    }

    return levelProgressPercent;
  }

  /// <summary>
  /// Clamping applies only when the range is non-zero. Without it, XP outside the level gives a
  /// value below 0 or above 1.
  /// </summary>
  public static float CalculateLevelProgressPercent(long currentXp, long xpForCurrentLevel, long xpForNextLevel,
                                                    bool clampIfNonZeroRange = false)
  {
    long levelRange = xpForNextLevel - xpForCurrentLevel;

    // e.g. for the maximum level, which has a zero percent range
    if (levelRange == 0)
    {
      return float.MaxValue;
    }

    // E.g. level at 100 XP, next at 300, player at 150: 50 / 200 = 0.25.
    float levelProgress = (float)(currentXp - xpForCurrentLevel) / levelRange;
    return clampIfNonZeroRange ? Mathf.Clamp01(levelProgress) : levelProgress;
  }
}
