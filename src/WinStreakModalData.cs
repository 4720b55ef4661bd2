/*
 * Immutable input for the win-streak modal: reward tiers keyed by win count, the current streak,
 * the highest claimed tier, the streak expiry, and switches for the animated claim sequence.
 */
using System;
using System.Collections.Generic;
using Model;
using View;

public class WinStreakModalData
{
    public readonly Dictionary<int, List<Reward>> TierRewards;
    public readonly int Wins;
    public readonly int HighestClaimedReward;
    public readonly DateTime WinStreakExpiry;
    public readonly bool Animate;
    public readonly bool GrantReward;
    /// <summary>
    /// Required when Animate is set, because the animation steps drive this top bar.
    /// </summary>
    public readonly TopBar TopBar;

    public WinStreakModalData(Dictionary<int, List<Reward>> tierRewards, int wins, int highestClaimedReward, DateTime winStreakExpiry, bool animate = false, bool grantReward = false, TopBar topBar = null)
    {
        TierRewards = tierRewards;
        Wins = wins;
        HighestClaimedReward = highestClaimedReward;
        WinStreakExpiry = winStreakExpiry;
        Animate = animate;
        GrantReward = grantReward;
        TopBar = topBar;
    }
}
