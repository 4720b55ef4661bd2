/*
 * Keeps one player's running statistics for a stage in the stage_stats SQLite table, with sync
 * data from RemoteData. Update folds one finished game into the streak, win rate, average RTP and
 * score and the correct-answer total, then writes the record through StageStatsStore. Averages are
 * cumulative means for the first games, or always when smoothing is disabled, and exponential
 * moving averages after that. The read-only properties turn these figures into a mastery tier and
 * a content difficulty using thresholds from the stage and from settings.
 */
using System;
using RaltaRa.LitJson;


namespace Model
{
  [SQLiteTableName ("stage_stats")]
  public class StageStats :RemoteData
  {
    public StageStats ()
    {
    }

    public StageStats (string reference, float averageRtp, float averageScore, int winLossStreak, int gamesPlayed = 1)
    {
      StageReference = reference;
      AverageRtp = averageRtp;
      AverageScore = averageScore;
      WinLossStreak = winLossStreak;
      GamesPlayed = gamesPlayed;
      // The starting win rate comes from settings, whatever gamesPlayed is passed.
      WinRate = SettingsStore.GetFloat ("initial_stage_win_rate");
    }

    [SQLiteColumnName ("stage_reference")]
    [JsonAlias ("stage_reference", false)]
    public string StageReference { get; private set; }

    [SQLiteColumnName ("average_rtp")]
    [JsonAlias ("average_rtp", false)]
    public float AverageRtp { get; set; }

    [SQLiteColumnName ("average_score")]
    [JsonAlias ("average_score", false)]
    public float AverageScore { get; set; }

    [SQLiteColumnName ("win_loss_streak")]
    [JsonAlias ("win_loss_streak", false)]
    public int WinLossStreak { get; set; }

    [SQLiteColumnName ("games_played")]
    [JsonAlias ("games_played", false)]
    public int GamesPlayed { get; set; }

    [SQLiteColumnName ("played_stage")]
    [JsonAlias ("played_stage", false)]
    public bool PlayedStage { get; set; }

    [SQLiteColumnName ("win_rate")]
    [JsonAlias ("win_rate", false)]
    public float WinRate { get; set; }

    [SQLiteColumnName ("correct_answers")]
    [JsonAlias ("correct_answers", false)]
    public int CorrectlyAnsweredClues { get; set; }

    [JsonIgnore]
    public int MasteryTierCompleted {
      get {
        // Counts tier thresholds reached in order: with {1, 2, 3}, 2 correct answers stop at index
        // 2 and return 2, while 5 return 3.
        var tiers = Stage.MasteryTierValues;
        for (int i = 0; i < tiers.Length; i++) {
          if (CorrectlyAnsweredClues < tiers [i]) {
            return i;
          }
        }
        return tiers.Length;
      }
    }

    [JsonIgnore]
    public Stage Stage {
      get {
        return StageStore.Get (StageReference);
      }
    }

    public ContentDifficultyFilter CuratedContentDifficulty {
      get {
        // Easy needs both figures below their low thresholds and Hard both above their high ones;
        // any mix gives Medium.
        if (WinRate < SettingsStore.GetFloat ("curated_content_low_win_rate_threshold") &&
          AverageRtp < SettingsStore.GetFloat ("curated_content_low_rtp_threshold")) {
          return ContentDifficultyFilter.Easy;
        } else if (WinRate > SettingsStore.GetFloat ("curated_content_high_win_rate_threshold") &&
          AverageRtp > SettingsStore.GetFloat ("curated_content_high_rtp_threshold")) {
          return ContentDifficultyFilter.Hard;
        } else {
          return ContentDifficultyFilter.Medium;
        }
      }
    }

    public void Update (bool won, float rtp, int score, int correctlyAnsweredClues)
    {
      PlayedStage = true;
      UpdateWinLossStreak (won);

      // Recovers the win count before GamesPlayed grows: rate 0.5 over 4 games is 2 wins, and a
      // win makes it 3 of 5, or 0.6.
      var winCount = WinRate * GamesPlayed;
      GamesPlayed++;
      if (won) {
        winCount++;
      }

      // Both thresholds apply to the already incremented count, so a limit of 5 keeps plain means
      // through the fifth game.
      if (Feature.Disabled ("smooth_stats_calculation") || GamesPlayed <= SettingsStore.GetInt ("ai_moving_avg_initialization")) {
        if (won) {
          // Score only moves on a win, yet the total is rebuilt and divided by all games played.
          var totalScore = AverageScore * (GamesPlayed - 1);
          AverageScore = (totalScore + score) / GamesPlayed;
        }
        var totalRtp = AverageRtp * (GamesPlayed - 1);
        AverageRtp = (totalRtp + rtp) / GamesPlayed;
      } else {
        // A coefficient of 0.2 moves an RTP average of 0.9 toward a game's 0.5 to give 0.82.
        var coefficient = SettingsStore.GetFloat ("ai_moving_avg_coefficient");
        if (won) {
          AverageScore *= 1 - coefficient;
          AverageScore += coefficient * score;
        }
        AverageRtp *= 1 - coefficient;
        AverageRtp += coefficient * rtp;
      }

      WinRate = winCount / GamesPlayed;
      CorrectlyAnsweredClues += correctlyAnsweredClues;
      StageStatsStore.Write (this);
    }

    private void UpdateWinLossStreak (bool won)
    {
      if (won) {
        // Streaks are positive for wins and negative for losses, and a change of direction
        // restarts at 1 or -1: -3 then a win gives 1, 2 then a loss gives -1.
        WinLossStreak = Math.Max (1, WinLossStreak + 1);
      } else {
        WinLossStreak = Math.Min (-1, WinLossStreak - 1);
      }
    }
  }
}
