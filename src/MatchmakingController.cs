/*
 * Drives the matchmaking screen. Start adds the local player and one placeholder slot per other
 * player. PopulatePlayersAndStartLoading queues the AI opponents and starts a coroutine that fills
 * two slots at staggered times and then tells the view it is finished. The view reference is
 * cleared either by the hide callback passed to the view or by Disable, which also destroys the
 * view's object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using View;
using Model;

public class MatchmakingController : BaseController {

	[SerializeField]
    private MatchmakingView view;

    [SerializeField]
    private Sprite placeholderPhoto;

    /// <summary>
    /// Random source used to pick which placeholder slot the first opponent fills.
    /// </summary>
    private readonly System.Random rand = Gilbert.GetRand();

    /// <summary>
    /// Placeholder rows created in Start and filled in RandomlyLoadPlayers.
    /// </summary>
    private List<MatchmakingPlayer> uninitializedPlayers = new List<MatchmakingPlayer>();

    /// <summary>
    /// AI opponents, kept in the order they appear in the player list.
    /// </summary>
    private Queue<GamePlayer> opponents = new Queue<GamePlayer>();

    public void InitializeTheme(IGameTheme theme) {
        view.InitializeTheme(theme);
    }

    public void InitializeWinStreakHeader(int amount) {
        view.InitializeWinStreakHeader(amount);
    }

    public void SetActionsAndTransitioner(UnityAction backButtonAction, UnityAction continueAction, UnityAction hideAction, bool cancellable = true) {
        // This extra callback clears view, so a later Disable finds it null and does not destroy
        // it again.
        view.SetActionsAndTransitioner(backButtonAction, continueAction, hideAction, delegate {
            view = null;
        }, Transitioner, cancellable);
    }

    public void PopulatePlayersAndStartLoading(List<GamePlayer> players) {
        foreach (GamePlayer player in players) {
            // Only AI players are queued, because the local player already got its own row in
            // Start.
            if (player.AI) {
                opponents.Enqueue(player);
            }
        }
        StartCoroutine(RandomlyLoadPlayers());
    }

    public void Disable() {
        if (view) {
            Destroy(view.gameObject);
            view = null;
        }
    }

    void Start() {
        view.AddPlayer(TranslationStore.GetTranslation("matchmaking_you"), Valrovan.Instance.User.Level, Gilbert.SpriteFromTexture2D(Valrovan.Instance.User.Avatar));
        // Adds one placeholder per player other than the local one. For example, a
        // number_of_players setting of 3 gives two slots, matching the two opponents the coroutine
        // dequeues.
        for (int i = 0; i < SettingsStore.GetInt("number_of_players") - 1; ++i) {
            uninitializedPlayers.Add(view.AddUnfoundPlayer());
        }
    }

    private IEnumerator RandomlyLoadPlayers() {
        float matchmakingMinTime = SettingsStore.GetFloat("matchmaking_min_time");
        float matchmakingMaxTime = SettingsStore.GetFloat("matchmaking_max_time");
        // Both opponents are taken up front, so the queue needs at least two AI players before the
        // coroutine starts.
        GamePlayer firstOpponent = opponents.Dequeue();
        GamePlayer secondOpponent = opponents.Dequeue();
        yield return new WaitForSeconds(matchmakingMinTime);

        if (firstOpponent.AvatarTexture == null) {
            // When the opponent has no avatar texture, generic profile data is requested with
            // UpdateNameAndAvatar as the callback.
            OpponentProfilesManager.GetGenericProfileData(firstOpponent.UpdateNameAndAvatar);
        }

        int firstOpponentIndex = rand.Next(uninitializedPlayers.Count);
        uninitializedPlayers[firstOpponentIndex].Initialize(firstOpponent.Moniker, firstOpponent.Level,
            Gilbert.SpriteFromTexture2D(firstOpponent.AvatarTexture), true, firstOpponent.EquippedTitle);

        // The second reveal waits a random time between the min and max settings.
        yield return new WaitForSeconds(UnityEngine.Random.Range(matchmakingMinTime, matchmakingMaxTime));

        if (secondOpponent.AvatarTexture == null) {
            OpponentProfilesManager.GetGenericProfileData(secondOpponent.UpdateNameAndAvatar);
        }

        // The second opponent goes to the mirrored slot Count - index - 1. For example, with four
        // slots a first index of 1 puts the second opponent at slot 2.
        uninitializedPlayers[uninitializedPlayers.Count - firstOpponentIndex - 1].Initialize(secondOpponent.Moniker,
            secondOpponent.Level, Gilbert.SpriteFromTexture2D(secondOpponent.AvatarTexture), true, secondOpponent.EquippedTitle);

        view.Finished();
    }
}
