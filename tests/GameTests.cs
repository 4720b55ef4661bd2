using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServerStandIn;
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
    /// A stage against AI opponents, played through the Game scene's own buttons as the engine runs it.
    /// </summary>
    public class GameTests : SceneTest
    {
        /// <summary>The active, interactable button whose object path ends in the given names.</summary>
        private static Button Find(params string[] path)
        {
            return Object.FindObjectsOfType<Button>().FirstOrDefault(button =>
            {
                Transform t = button.transform;
                for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                {
                    if (t == null || t.gameObject.name != path[i]) return false;
                }
                return button.isActiveAndEnabled && button.interactable;
            });
        }

        /// <summary>Whether an object of that name holds the component (the stand-in names objects after fields).</summary>
        private static bool Under(Component component, string name)
        {
            for (Transform t = component.transform; t != null; t = t.parent)
            {
                if (t.gameObject.name == name) return true;
            }
            return false;
        }

        /// <summary>
        /// What a player taps next: the results' level-up button, the right answer, the next round, a wager,
        /// else a clue. The views stand ready before the game hides them, so the round and wager
        /// buttons count only once the first clue was picked.
        /// </summary>
        private static Button NextTap(bool pickedAClue)
        {
            View.Answer correct = Object.FindObjectsOfType<View.Answer>().FirstOrDefault(a => a.isActiveAndEnabled && a.AnswerModel.Correct);
            return Find("finalResultsController", "levelUpModal", "actionButton")
                ?? correct?.GetComponentsInChildren<Button>().FirstOrDefault(b => b.isActiveAndEnabled && b.interactable)
                ?? (pickedAClue ? Find("resultsView", "continueButton") ?? Find("respinView", "submitButton") : null)
                ?? Object.FindObjectsOfType<View.CategoryQuestion>().Where(q => !q.Selected).Select(q => q.Button.ButtonComponent).FirstOrDefault(b => b.isActiveAndEnabled && b.interactable);
        }

        /// <summary>
        /// Plays the board on screen until done (told whether the final results' level-up modal was
        /// pressed): whether the round results came between rounds.
        /// </summary>
        internal static bool Play(Func<bool, bool> done, string what)
        {
            bool sawInterim = false, sawLevelUp = false;
            bool pickedAClue = false;
            RunUntil(() =>
            {
                if (done(sawLevelUp)) return true;
                Button tap = NextTap(pickedAClue);
                if (tap != null)
                {
                    sawInterim |= tap.gameObject.name == "continueButton";
                    sawLevelUp |= Under(tap, "levelUpModal");
                    pickedAClue |= Under(tap, "categories");
                    tap.onClick.Invoke();
                    RunFrames(30);
                }
                return false;
            }, what, 120f);
            return sawInterim;
        }

        /// <summary>Plays until the final results' level-up modal was pressed: whether the round results came between rounds.</summary>
        private static bool PlayToFinalResults()
        {
            return Play(sawLevelUp => sawLevelUp, "a whole game and its final results");
        }

        /// <summary>
        /// The first show: a new guest enters the Game scene, picks clues, wagers, answers each clue
        /// right while the AI opponents play, and sees the round results, then the final results count
        /// up the stage's XP and the winner's coins, applied to the player, level them up, and lead back to
        /// the Lobby.
        /// </summary>
        [Fact]
        public void WholeGameEndsInFinalResultsWithRewardsApplied()
        {
            StartSplash().TryGuestLogin();
            EnterFrom("Game");
            // Matchmaking over, the board comes in and the round results view is put away.
            RunUntil(() => Object.FindObjectsOfType<InterimResultsView>().Length == 0, "the first board");

            Model.User user = Valrovan.Instance.User;
            long xpBefore = user.CumulativeXp;
            long coinsBefore = user.SoftCurrency;
            Assert.True(PlayToFinalResults());
            Assert.Equal(xpBefore + Valrovan.Instance.CurrentStage.XpReward, user.CumulativeXp);
            Assert.True(user.SoftCurrency > coinsBefore, "the winner's coins");
            Assert.Equal(2, user.Level);

            Tap("lobbyButton");
            RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "the way back to the Lobby", 60f);
        }

        /// <summary>
        /// What a game brought (XP and coins) is still the player's after the app quits and starts again,
        /// also where the XP ends between two levels.
        /// </summary>
        [Fact]
        public void GameProgressSurvivesARestart()
        {
            StartSplash().TryGuestLogin();
            WaitForWelcome();
            CommandHandlers.Execute("XpGrant 30");
            EnterFrom("Game");
            RunUntil(() => Object.FindObjectsOfType<InterimResultsView>().Length == 0, "the first board");
            PlayToFinalResults();
            Model.User user = Valrovan.Instance.User;
            long xp = user.CumulativeXp;
            long coins = user.SoftCurrency;

            Engine.ApplicationQuit();
            StartSplash();
            WaitForWelcome();
            Assert.Equal(xp, Valrovan.Instance.User.CumulativeXp);
            Assert.Equal(coins, Valrovan.Instance.User.SoftCurrency);
        }

        /// <summary>
        /// A player past the tutorial starts the first stage from the Lobby's stage list: its cost is
        /// charged, its categories come from the database, the power-up slots spin before the board, and
        /// the game ends in its final results with the stage's stats and the best score written.
        /// </summary>
        [Fact]
        public void StageFromTheLobbyPastTheTutorialReachesItsBoardAndFinalResults()
        {
            Model.User user = StartStageFromTheLobby();
            Assert.True(PlayToFinalResults());
            Assert.True(StageStatsStore.Get("stg_001").CorrectlyAnsweredClues > 0);
            Assert.True(user.BestScore > 0);
        }

        /// <summary>
        /// A player with a streak of 1 wins a stage: the final results' streak modal counts to 2, pays
        /// the tier's reward, closes, and the results go on to the Lobby.
        /// </summary>
        [Fact]
        public void WinExtendingAStreakPaysItsTierAndTheResultsGoOnToTheLobby()
        {
            Model.User user = StartStageFromTheLobby(() => CommandHandlers.Execute("WinStreakAddWins 1"));
            Play(_ => Object.FindObjectOfType<LevelUpModal>() != null, "a won game up to its level-up");
            RunFrames(300); // its reward reaches the top bar
            Tap("actionButton", Object.FindObjectOfType<LevelUpModal>().transform);
            // The winning score's review prompt: later.
            Tap("closeButton", Object.FindObjectOfType<ReviewPromptModal>().transform);
            WinStreakModal modal = null;
            RunUntil(() => (modal = Object.FindObjectOfType<WinStreakModal>()) != null, "the streak modal");
            RunUntil(() => !modal.isActiveAndEnabled, "the streak modal's count, pay and close");
            Assert.Equal("2", modal.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).First(t => t.gameObject.name == "amountText").text);
            Assert.Equal(2, user.HighestWinStreakRewardGranted);
            Tap("lobbyButton");
            RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "the way back to the Lobby", 60f);
        }

        /// <summary>
        /// A player past the tutorial starts the first stage from the Lobby's stage list, is charged its
        /// cost and spins the power-up slots before the board (its store changed first, if asked).
        /// </summary>
        private static Model.User StartStageFromTheLobby(Action inLobby = null)
        {
            StartSplash().TryGuestLogin();
            WaitForWelcome();
            CommandHandlers.Execute("AchievementCompleteTut");
            StartSplash();
            EnterFrom("Lobby");
            Model.User user = Valrovan.Instance.User;
            long coins = user.SoftCurrency;
            RunFrames(300);
            inLobby?.Invoke();
            Tap("enterStageListButton");
            Tap("journeyPlayButtonGold");
            RunUntil(() => SceneManager.GetActiveScene().name == "Game", "the Game scene");
            RunUntil(() => user.SoftCurrency == coins - Valrovan.Instance.CurrentStage.Cost(1).Amount, "the stage's cost");

            Transform slots = Object.FindObjectOfType<PregamePowerUpSlotsView>().transform;
            Tap("spinButton", slots);
            Tap("playButton", slots);
            return user;
        }

        /// <summary>
        /// Double Chance used on a clue: the first pick is wrong, and the second, the right answer,
        /// scores the clue's value.
        /// </summary>
        [Fact]
        public void DoubleChancesSecondPickScores()
        {
            // The first games' rigged power-ups hold Double Chance; the clue picked is no daily double.
            StartStageFromTheLobby(() => SettingsStore.Set("daily_double_probability", 0f));
            RunUntil(() => Object.FindObjectOfType<View.Players>() != null, "the board's players");
            Text score = Object.FindObjectOfType<View.Players>().UserPlayer.GetComponentsInChildren<Text>(true).First(t => t.gameObject.name == "cashText");
            string before = score.text;
            Tap("button", Object.FindObjectOfType<View.Categories>().transform);
            View.Answer[] answers = null;
            RunUntil(() => (answers = Object.FindObjectsOfType<View.Answer>().Where(a => a.isActiveAndEnabled && a.GetComponentsInChildren<Button>().First().interactable).ToArray()).Length > 1, "the clue's answers");
            Tap("button", Object.FindObjectsOfType<View.PowerUp>().First(p => p.Type == Model.PowerUpType.DoubleChance).transform);
            answers.First(a => !a.AnswerModel.Correct).GetComponentsInChildren<Button>().First().onClick.Invoke();
            RunFrames(30);
            Tap("button", answers.First(a => a.AnswerModel.Correct).transform);
            RunUntil(() => score.text != before, "the clue's value scored");
            Assert.DoesNotContain("-", score.text);
        }
    }
}
