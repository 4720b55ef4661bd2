/*
 * Binds a single leaderboard key to the static LeaderboardStore and LeaderboardRewardStore, so
 * callers can load, read, expire and track rank views without handling the key. The key is built
 * from the type alone, from the type plus a tournament reference and an active flag, or from the
 * type plus a stage reference. Only the tournament form keeps a participation, which is passed to
 * the store when loading and used for reward scaling.
 */
using JetBrains.Annotations;
using Model;

public class LeaderboardStoreHelper
{
    private readonly Leaderboard.Key key;
    /// <summary>
    /// Null unless the helper was built with a tournament participation. Whether it is set picks
    /// the loading overload and decides whether rewards are scaled.
    /// </summary>
    [CanBeNull] private readonly PlayerTournamentParticipation participation;

    public LeaderboardStoreHelper(string leaderboardType)
    {
        participation = null;
        key = new Leaderboard.Key(leaderboardType);
    }

    public LeaderboardStoreHelper([NotNull] string leaderboardType, [NotNull] PlayerTournamentParticipation participation, bool active = true)
    {
        this.participation = participation;
        key = new Leaderboard.Key(leaderboardType, this.participation.TournamentReference, active);
    }

    public LeaderboardStoreHelper(string leaderboardType, [NotNull] Stage stage)
    {
        participation = null;
        key = new Leaderboard.Key(leaderboardType, stage.Reference);
    }

    public string LeaderboardType => key.LeaderboardType;

    /// <summary>
    /// Builds a fresh helper on each read; with no participation that helper returns base reward
    /// amounts.
    /// </summary>
    public LeaderboardRewardHelper RewardHelper => new LeaderboardRewardHelper(participation);

    public LeaderboardPayload.FullBoard GetData()
    {
        return LeaderboardStore.GetData(key);
    }

    public bool RecentlyLoaded()
    {
        return LeaderboardStore.RecentlyLoaded(key);
    }

    public void LoadLeaderboard()
    {
        if (participation == null) {
            LeaderboardStore.LoadLeaderboard(key);
        } else {
            LeaderboardStore.LoadLeaderboard(key, participation);
        }
    }

    public int GetLastPlayerRankViewed()
    {
        return LeaderboardStore.GetLastPlayerRankViewed(key);
    }

    public void UpdateLastRankViewed(int rank)
    {
        LeaderboardStore.UpdateLastRankViewed(key, rank);
    }

    [CanBeNull]
    public LeaderboardEntry GetPlayerEntry()
    {
        return LeaderboardStore.GetPlayerEntry(key);
    }

    public void Expire()
    {
        LeaderboardStore.Expire(key);
    }

    public bool TryingToLoad()
    {
        return LeaderboardStore.GetState(key).Updating;
    }

    [CanBeNull]
    public LeaderboardRewards GetRewards()
    {
        // Rewards are looked up by the key's type and its other reference, not by the
        // participation.
        return LeaderboardRewardStore.Get(key.LeaderboardType, key.OtherReference);
    }
}
