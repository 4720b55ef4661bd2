/*
 * A leaderboard reward tier from JSON, either a rank range or a top-percent band. Each access
 * camelizes RangeTypeString and parses it into the enum. Fits tests a rank against the tier, and
 * Description builds its label from translation keys.
 */
using System;
using RaltaRa.LitJson;


namespace Model
{
  public class RewardTier
  {
    [JsonAlias ("reference", false)]
    public readonly string Reference;

    [JsonAlias ("range_type", false)]
    public readonly string RangeTypeString;

    [JsonAlias ("min", false)]
    public readonly float? Min;

    [JsonAlias ("max", false)]
    public readonly float? Max;

    [JsonIgnore]
    public TierRangeType RangeType {
      get { return (TierRangeType)Enum.Parse (typeof(TierRangeType), RangeTypeString.Camelize ()); }
    }

    [JsonIgnore]
    public string Description {
      get {
        switch (RangeType) {
        case TierRangeType.Rank:
          // Shows a single rank when Max is absent or equals Min, for example Min 1 and Max 1
          // gives the single-rank text.
          return Max != null && Max != Min ?
            TranslationStore.GetTranslation ("leaderboard.rank_range_tier", Min, Max) :
            TranslationStore.GetTranslation ("leaderboard.rank_tier", Min);
        case TierRangeType.Percent:
          // Max is a fraction, so 0.25 is shown as 25.
          return TranslationStore.GetTranslation ("leaderboard.percent_tier", (int)(Max * 100));
        default:
          return string.Empty;
        }
      }
    }

    public enum TierRangeType
    {
      Rank,
      Percent
    }

    public bool Fits (int rank, int totalEntries)
    {
      switch (RangeType) {
      case TierRangeType.Rank:
        // Both ends are inclusive: Min 4 and Max 10 match ranks 4 through 10.
        return Min.Value <= rank && rank <= Max.Value;
      case TierRangeType.Percent:
        if (Min == null) {
          // Cut-off is the Max fraction of all entries, truncated: Max 0.1 with 250 entries gives
          // 25, so rank 25 fits and rank 26 does not.
          var cutOff = (int)(Max * totalEntries);
          return rank <= cutOff;
        }
        return false;
      default:
        return false;
      }
    }
  }
}
