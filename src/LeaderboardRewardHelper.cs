/*
 * Scales leaderboard reward amounts by tournament progress. With a participation, it looks up the
 * player's last unlocked stage and multiplies the base amount by that stage's cost amount and the
 * tournament's cost multiplier. Without a participation, base amounts pass through unchanged.
 */
using JetBrains.Annotations;
using Model;

public class LeaderboardRewardHelper
{
    private readonly PlayerTournamentParticipation participation;

    public LeaderboardRewardHelper([CanBeNull] PlayerTournamentParticipation participation)
    {
        this.participation = participation;
    }

    public static int GetRewardQuantityForTournament(
        Tournament tournament,
        [CanBeNull] Stage lastUnlockedStage,
        int baseQuantity
    )
    {
        if (lastUnlockedStage == null) {
            return baseQuantity;
        }
        // Example: a cost amount of 3, a base of 10 and a multiplier of 2 give 60; the int cast
        // drops any fraction.
        return (int) (lastUnlockedStage.Cost().Amount * baseQuantity * tournament.CostMultiplier);
    }

    public int GetRewardQuantity(StageLeaderboardReward reward)
    {
        return GetRewardQuantity(reward.RewardQuantity);
    }

    public int GetRewardQuantity(int baseQuantity)
    {
        if (participation == null) {
            return baseQuantity;
        }
        // If the store finds no stage for the reference, the static method falls back to the base
        // amount.
        Stage lastUnlockedStage = StageStore.Get(participation.LastUnlockedStageReference);
        return GetRewardQuantityForTournament(participation.Tournament, lastUnlockedStage, baseQuantity);
    }
}
