using System;
using System.Linq;
using AssetBundles;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// What the server stand-in holds of its own and serves: the event on its bundled stage, and the
    /// question packs fetched in the background.
    /// </summary>
    public class ServerContentTests : SceneTest
    {
        /// <summary>The server serves the content of its own data files, as the start has it do.</summary>
        public ServerContentTests()
        {
            server.LoadContent(System.IO.Path.Combine(AppContext.BaseDirectory, "Server"));
        }

        /// <summary>
        /// The served event shows in the Lobby once its bundle is in: its room's top bet tier starts a
        /// game on the event stage that ends with event points, a tier reward, the participation row and
        /// the event leaderboard's score on the server, then its final results lead back to the Lobby,
        /// where the room's board lists the player by name, its rows shown only while its tab is.
        /// </summary>
        [Fact]
        public void EventGameFromItsRoomEndsWithPointsTierRewardAndLeaderboardScore()
        {
            StartSplash().TryGuestLogin();
            WaitForWelcome();
            CommandHandlers.Execute("AchievementComplete game_first_show_finished");
            StartSplash();
            WaitForWelcome();
            // The content names its bundles on the start's port; this test's server has a port of its own.
            CommandHandlers.Execute("SetSetting asset_bundle_base_url " + server.BaseUrl + "/asset_bundles");
            EnterFrom("Lobby");
            RunUntil(() => AssetBundleManager.GetAssetBundleState("evt_001") == AssetBundleState.Ready, "the event's bundle");
            StartSplash();
            EnterFrom("Lobby");
            RunFrames(300);
            Tap("specialPlayButton");
            Transform room = null;
            RunUntil(() => (room = Object.FindObjectOfType<EventRoomModal>()?.transform) != null, "the event room");
            Tap("button", room.GetComponentsInChildren<View.BettingButton>()[2].transform);
            Tap("playButton", room);
            RunUntil(() => SceneManager.GetActiveScene().name == "Game", "the Game scene");
            RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.isActiveAndEnabled && t.text == TranslationStore.GetTranslation("game.found_opponents")), "the opponents");
            Transform slots = Object.FindObjectOfType<PregamePowerUpSlotsView>().transform;
            Tap("spinButton", slots);
            Tap("playButton", slots);
            RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.isActiveAndEnabled && t.text == "200"), "the first board's values");
            GameTests.Play(_ => PlayerEventParticipationStore.Get("quiz_week")?.PointsEarned > 0, "the event game's points");

            Model.PlayerEventParticipation participation = PlayerEventParticipationStore.Get("quiz_week");
            Assert.True(participation.PointsEarned >= EventStore.GetTierReward("quiz_week", 1).PointThreshold);
            Assert.True(participation.LastTierClaimed > 0);
            Assert.Contains(Database.All<Model.PlayerEventParticipation>(), p => p.EventReference == "quiz_week");
            RunUntil(() => server.ScoreOf(Valrovan.Instance.User.Id, "stage_cumulative_earned", "evt_001") == participation.PointsEarned, "the event leaderboard's score");

            Tap("lobbyButton");
            RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "the way back to the Lobby", 60f);
            Tap("specialPlayButton");
            Func<bool> playerRowShows = () => Object.FindObjectsOfType<View.EventLeaderboardEntryGlobal>().Any(row => row.gameObject.activeInHierarchy && row.GetComponentsInChildren<Text>().Any(t => t.text == Valrovan.Instance.User.Name));
            RunUntil(playerRowShows, "the player's name on the room's board");

            // The friends' tab hides the global board's rows, the global tab shows them again.
            Tap("tab", Object.FindObjectOfType<View.FacebookLeaderboard>().transform);
            Assert.False(playerRowShows());
            Tap("tab", Object.FindObjectsOfType<View.EventLeaderboard>().First(board => board.GetComponentInParent<View.FacebookLeaderboard>() == null).transform);
            Assert.True(playerRowShows());
        }

        /// <summary>
        /// The weekly tournament ranks the score a bucketed player posts in its running iteration; once the
        /// server runs the next one, the player's board there starts empty and the last tournament's board
        /// still ranks that score.
        /// </summary>
        [Fact]
        public void TournamentScoreStaysWithItsIterationWhenTheNextOneStarts()
        {
            StartSplash().TryGuestLogin();
            WaitForWelcome();
            Model.PlayerTournamentParticipation participation = Bucket();
            CommandHandlers.Execute("LeaderboardTournamentAdjustScore weekly_tournament 500");
            RunUntil(() => server.ScoreOf(Valrovan.Instance.User.Id, "tournament_highest_score_leaderboard", null, "weekly_tournament", participation.TournamentBucketReference, participation.TournamentBucketNumber) == 500, "the score on the server");

            DateTime now = DateTime.UtcNow;
            server.SetTournamentLeaderboards(new System.Text.Json.Nodes.JsonArray(new System.Text.Json.Nodes.JsonObject
            {
                ["tournament_reference"] = "weekly_tournament", ["leaderboard_type"] = "tournament_highest_score_leaderboard",
                ["start_date"] = now.AddHours(-1).ToString("o"), ["end_date"] = now.AddDays(7).ToString("o"), ["iteration"] = participation.TournamentIteration + 1
            }).ToJsonString());
            StartSplash();
            WaitForWelcome();
            Assert.Empty(Load(new LeaderboardStoreHelper("tournament_highest_score_leaderboard", Bucket(), true)).TopEntries);
            Model.Tournament weekly = TournamentStore.Get("weekly_tournament");
            Assert.Equal(500, Load(new LeaderboardStoreHelper("tournament_highest_score_leaderboard", TournamentHelper.GetPastParticipationOrCreateFake(weekly, 1), false)).TopEntries.Single().Score);
        }

        /// <summary>The tournament room's bucketing: the player's participation in the running weekly iteration.</summary>
        private static Model.PlayerTournamentParticipation Bucket()
        {
            Model.Tournament weekly = TournamentStore.Get("weekly_tournament");
            TournamentHelper.AttemptBucketAssign(weekly, Valrovan.Instance.User.Level);
            RunUntil(() => TournamentHelper.GetCurrentParticipation(weekly) != null, "a bucket in iteration " + weekly.Iteration);
            return TournamentHelper.GetCurrentParticipation(weekly);
        }

        private static LeaderboardPayload.FullBoard Load(LeaderboardStoreHelper board)
        {
            board.LoadLeaderboard();
            RunUntil(() => board.GetData() != null, "the board");
            return board.GetData();
        }

        /// <summary>After the first game, the background fetch imports the event stage's pack the server serves.</summary>
        [Fact]
        public void GameOverFetchImportsTheEventStagePack()
        {
            StartSplash().TryGuestLogin();
            EnterFrom("Game");
            RunUntil(() => Object.FindObjectsOfType<InterimResultsView>().Length == 0, "the first board");
            Assert.False(PackStore.HasPack("stage_evt_001"));
            GameTests.Play(_ => PackStore.HasPack("stage_evt_001"), "the event stage's pack after the game");
        }
    }
}
