/*
 * Exercises the game's JSON readers: SettingsStore's typed getters and its type-keeping setter, a
 * LeaderboardReward round trip through JsonMapper, and the mapping of server reply JSON onto
 * AuthResponse and CredentialConflictLinkedUser by snake_case names. The settings test reloads the
 * store at its start and again at its end.
 */
using System;
using Model;
using RaltaRa.LitJson;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own readers over the LitJson fork: settings, rewards and server replies.</summary>
    public class JsonTests
    {
        [Fact]
        public void SettingsKeepTheJsonTypeTheyWereGiven()
        {
            SettingsStore.Load(true);

            Assert.Equal(20f, SettingsStore.GetFloat("question_timer_length_seconds"));
            Assert.Equal("stg_001", SettingsStore.GetString("win_streak_unlock_stage"));
            // The getters do not convert between JSON types: reading a float setting as an int
            // throws, and so does reading a string setting as a float.
            Assert.ThrowsAny<Exception>(() => SettingsStore.GetInt("question_timer_length_seconds"));
            Assert.ThrowsAny<Exception>(() => SettingsStore.GetFloat("win_streak_unlock_stage"));

            // SetWithExistingType converts each value to the type the setting already has. 2.7
            // given to an int setting reads back as 3, so it is rounded rather than truncated.
            // "12.5" given to a float setting is parsed to 12.5f, and 42 given to a string setting
            // becomes "42".
            SettingsStore.SetWithExistingType("questions_per_category", 2.7);
            SettingsStore.SetWithExistingType("question_timer_length_seconds", "12.5");
            SettingsStore.SetWithExistingType("win_streak_unlock_stage", 42);
            Assert.Equal(3, SettingsStore.GetInt("questions_per_category"));
            Assert.Equal(12.5f, SettingsStore.GetFloat("question_timer_length_seconds"));
            Assert.Equal("42", SettingsStore.GetString("win_streak_unlock_stage"));

            // A missing key reads as false, and as its default where one is given.
            Assert.False(SettingsStore.GetBool("no_such_setting"));
            Assert.Equal(7, SettingsStore.GetInt("no_such_setting", 7));
            SettingsStore.Load(true);
        }

        [Fact]
        public void LeaderboardRewardRoundTripsThroughJson()
        {
            // The constructor's arguments come back as LeaderboardId, LeaderboardType,
            // StageReference and FinalRank. RewardTierReference is never given and must stay null
            // after the trip, while StartDate must come back unchanged.
            var reward = new LeaderboardReward(5, "weekly_cumulative_earned", "stg_001", 3);

            var json = JsonMapper.ToJson(reward);
            var read = JsonMapper.ToObject<LeaderboardReward>(json);

            // The id is written under its snake_case name, not its property name.
            Assert.Contains("\"leaderboard_id\":5", json);
            Assert.Equal(5, read.LeaderboardId);
            Assert.Equal("weekly_cumulative_earned", read.LeaderboardType);
            Assert.Equal("stg_001", read.StageReference);
            Assert.Equal(3, read.FinalRank);
            Assert.Null(read.RewardTierReference);
            Assert.Equal(reward.StartDate, read.StartDate);
        }

        [Fact]
        public void ServerRepliesMapThroughTheirSnakeCaseAliases()
        {
            // "id" maps to UserId and "new_user" to NewUser. The unknown "extra" array must be
            // skipped rather than fail the read.
            var auth = JsonMapper.ToObject<AuthenticationStore.AuthResponse>("{\"token\":\"t0k\",\"id\":12,\"new_user\":true,\"extra\":[1]}");
            Assert.Equal("t0k", auth.Token);
            Assert.Equal(12, auth.UserId);
            Assert.True(auth.NewUser);

            var conflict = JsonMapper.ToObject<CredentialLinkManager.CredentialConflictLinkedUser>(
                "{\"linked_user\":{\"name\":\"Ann\",\"level\":4,\"soft_currency\":5000000000,\"hard_currency\":7,\"last_played_stage\":\"stg_002\"}}");
            Assert.Equal("Ann", conflict.ConflictData.Name);
            Assert.Equal(4, conflict.ConflictData.Level);
            // 5000000000 is past the int range, so SoftCurrency has to be read as a long for this
            // to hold.
            Assert.Equal(5000000000L, conflict.ConflictData.SoftCurrency);
            Assert.Equal("stg_002", conflict.ConflictData.LastPlayedStage);
        }
    }
}
