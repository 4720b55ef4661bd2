/*
 * Derives a goal's reward icon, logging reference and start-time string.
 */
using UnityEngine;
using Model;
using System;
using System.Collections.Generic;
using System.Linq;

public static class GoalExtensions {
    public static Sprite RewardIcon(this Goal goal) {
        // Only Item rewards have icons; any other reward model gives null.
        switch (goal.RewardModel) {
            case ("Item"):
                return Resources.Load<Sprite>(Gilbert.PathCombine("Images", "Items", goal.RewardReference));
            default:
                return null;
        }
    }

    public static string LoggingReference(this Goal goal) {
        // A goal with an unknown interval is named by its hour count, so reference r with Duration
        // 36 logs as r_36-hours; otherwise the interval name goes through Underscore.
        string intervalReference = goal.Interval == GoalInterval.Unknown ? goal.Duration.ToString() + "-hours" : goal.Interval.ToString().Underscore();

        var list = new List<string>() {
            goal.Reference,
            intervalReference
        };

        return String.Join("_", list.ToArray());
    }

    public static string StartDateString(this Goal goal) {
        var goalGroup = PlayerGoalStore.GroupWithInterval(goal.Interval);
        var startDate = goalGroup.ExpirationTime;

        // The duration is subtracted only when the expiration lies more than that many hours after
        // DateTime.MinValue, which keeps AddHours from going below the minimum date; otherwise the
        // expiration itself is used.
        if (startDate - DateTime.MinValue > TimeSpan.FromHours(goalGroup.DurationInHours)) {
            startDate = goalGroup.ExpirationTime.AddHours(-goalGroup.DurationInHours);
        }

        return startDate.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
