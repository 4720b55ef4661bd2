using System;
using System.Linq;
using Model;
using Opencoding.CommandHandlerSystem;
using RaltaRa;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Two Facebook friends, one device after the other against one server: a challenge sent from one
    /// player's final results is accepted, played and answered by the other, and the first sees the result;
    /// a win that passes the friend on the board shows the climb in the final results.
    /// </summary>
    public class FriendsTests : SceneTest
    {
        /// <summary>A fresh device signed in with Facebook as the given test user and friends.</summary>
        private void SignIn(string user, string friends)
        {
            System.Environment.SetEnvironmentVariable("FB_TEST_USER", user);
            System.Environment.SetEnvironmentVariable("FB_TEST_FRIENDS", friends);
            Gilbert.DeleteAllLocalData();
            Valrovan.Instance?.ForceReload();
            StartSplash().TryFacebookLogin();
            WaitForWelcome();
        }

        [Fact]
        public void ChallengeBetweenTwoFriendsIsSentAcceptedAndAnswered()
        {
            try
            {
                SignIn("200:Anna Able", "300:Bert Baker");
                EnterFrom("Game");
                // Matchmaking over, the board comes in and the round results view is put away.
                RunUntil(() => Object.FindObjectsOfType<InterimResultsView>().Length == 0, "the first board");
                GameTests.Play(leveledUp => leveledUp, "a whole game");
                Tap("button", Object.FindObjectOfType<View.ChallengePrompt>().transform);
                Tap("selectProfileButton", Object.FindObjectsOfType<ChallengeFriendProfile>().First(p => p.gameObject.name.EndsWith("(Clone)")).transform);
                Tap("challengeFriendsButton");
                RunUntil(() => server.AllEvents.Any(e => e.Name == "ChallengesCreate"), "the challenge sent");

                SignIn("300:Bert Baker", "200:Anna Able");
                CommandHandlers.Execute("AchievementCompleteTut");
                StartSplash();
                EnterFrom("Lobby");
                Tap("acceptChallengeButton");
                RunUntil(() => SceneManager.GetActiveScene().name == "Game", "the challenge's game");
                RunUntil(() => Object.FindObjectsOfType<InterimResultsView>().Length == 0, "the first board");
                GameTests.Play(_ => server.AllEvents.Any(e => e.Name == "ChallengesRespond"), "a whole game");

                SignIn("200:Anna Able", "300:Bert Baker");
                ChallengeStore.LoadChallenges();
                RunUntil(() => ChallengeStore.PreviousLoadPayload != null && ChallengeStore.PreviousLoadPayload.CompletedChallenges.Length == 1, "the result");
                ChallengeResult result = ChallengeStore.PreviousLoadPayload.CompletedChallenges[0];
                Assert.Equal(new[] { "200", "300" }, new[] { result.WinnerFbId, result.LoserFbId }.OrderBy(id => id));
                Assert.Single(ChallengeStore.PreviousLoadPayload.ChallengeHistories);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("FB_TEST_USER", null);
                System.Environment.SetEnvironmentVariable("FB_TEST_FRIENDS", null);
            }
        }

        /// <summary>
        /// The second friend's first win passes the first on the all-time board: the climb's modal shows,
        /// and once it is closed the finale plays before the buttons pop in and lead back to the Lobby.
        /// </summary>
        [Fact]
        public void ClimbPastAFriendClosesIntoTheFinaleThenTheButtons()
        {
            try
            {
                foreach (string[] players in new[] { new[] { "200:Anna Able", "300:Bert Baker" }, new[] { "300:Bert Baker", "200:Anna Able" } })
                {
                    SignIn(players[0], players[1]);
                    EnterFrom("Game");
                    RunUntil(() => Object.FindObjectsOfType<InterimResultsView>().Length == 0, "the first board");
                    GameTests.Play(leveledUp => leveledUp, "a whole game");
                }
                RunFrames(120); // the winning score's review prompt has come in: later
                Tap("closeButton", Object.FindObjectOfType<ReviewPromptModal>().transform);
                LeaderboardRankChangeModal climb = null;
                RunUntil(() => (climb = Object.FindObjectOfType<LeaderboardRankChangeModal>()) != null, "the climb past the friend");
                GameObject buttons = Object.FindObjectOfType<View.FinalResultsViewAnimator>().GetComponentsInChildren<Transform>(true).First(t => t.gameObject.name == "homeButton").gameObject;

                Tap("closeButton", climb.transform);
                Assert.False(buttons.activeSelf, "the buttons popped in before the finale");
                RunUntil(() => buttons.activeSelf, "the finale, then the buttons");
                Tap("lobbyButton");
                RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "the way back to the Lobby", 60f);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("FB_TEST_USER", null);
                System.Environment.SetEnvironmentVariable("FB_TEST_FRIENDS", null);
            }
        }
    }
}
