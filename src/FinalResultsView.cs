/*
 * Builds and runs the end-of-game results screen. Initialize stores the results data and creates
 * the player views, the challenge prompt, optional stage mastery progress and optional event
 * progression. It then fills the rewards panel, picks either the win text or the host speech and
 * the Valrovan sprite, and hands everything to Animate. Animate packs these views and the caller's
 * modal actions into FinalResultsAnimatorDataBuilder and starts the animator. SetTopBar must be
 * called before Initialize because Animate uses the top bar, and InitializeRewardsCollectibleTier
 * must run first if the collectible tier is to be passed along.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using Utilities;
using System;
using static Game.Logic;
using Model;
using System.Collections.Generic;
using UnityEngine.Events;

public class FinalResultsView : MonoBehaviour 
{	
	[SerializeField]
	JButton lobbyButton;

	[SerializeField]
	JButton replayButton;

	[SerializeField]
	PrefabInstantiator playersPrefabber;

	[SerializeField]
	View.Player playerOnRewardsPanel;

	[SerializeField]
	View.FinalResultsRewards rewards;

	[SerializeField]
	GameObject youWonMessageContainer;

	[SerializeField]
	TextMeshProUGUI youWonText;

	[SerializeField]
	TextMeshProUGUI youWonTextGlow;

	[SerializeField]
	GameObject trebeksSpeechContainer;

    [SerializeField]
    LocalizedText trebeksSpeech;

	[SerializeField]
	GameObject finalJeopardyImage;

	[SerializeField]
	Image valrovanImage;

	[SerializeField]
	View.FinalResultsViewAnimator animator;

	[SerializeField]
	PrefabInstantiator collectibleTierInstantiator;

	[SerializeField]
	View.ChallengePrompt challengePrompt;

	[SerializeField]
	PrefabInstantiator stageMasteryProgressInstantiator;

	[SerializeField]
	PrefabInstantiator prefabber;

	[SerializeField]
	Canvas canvas;

	/// <summary>
	/// Not serialized: it is set through SetTopBar and stays null until then.
	/// </summary>
	View.TopBar topBar;
	/// <summary>
	/// Created by InitializePlayers from playersPrefabber.
	/// </summary>
	View.Players players;
	View.FinalResultsData data;

	bool showReplay;
	/// <summary>
	/// Remembers whether the Valrovan image was active at the last HideValrovanImage call, so
	/// UnhideValrovanImage restores that state instead of forcing it on. It stays false until a
	/// hide happens.
	/// </summary>
	bool valrovanActiveWhenHidden;

	/// <summary>
	/// Set only for an event stage that has an event reference. Animate checks it for null to
	/// decide whether to add event progression.
	/// </summary>
	View.EventProgression eventProgression;

    Game.IResultsMessageMaker messageMaker;

	/// <summary>
	/// Null unless InitializeRewardsCollectibleTier ran before Animate; when set, it is passed
	/// along with the collectibles.
	/// </summary>
	View.FinalResultsCollectibleTier collectibleTier;

	void SetActionAreaListeners (UnityAction backToLobbyAction, UnityAction replayAction)
	{
		lobbyButton.SetAction (backToLobbyAction);
		replayButton.SetAction (replayAction);
	}

	public View.FinalResultsViewAnimator Animator {
		get {
			return this.animator;
		}
	}

	public void Initialize (View.FinalResultsData resultData, UnityAction backToLobbyAction, UnityAction replayAction, UnityAction showChallengeResultModalAction, 
                            UnityAction<UnityAction> showWinStreakModalAction, UnityAction<View.VisibleRankChange, UnityAction> showRankChange, 
                            UnityAction showFriendPickerModalAction,
                            bool showReplay)
	{
		data = resultData;
		messageMaker = data.ResultsMessageMaker;

		// Points the canvas at the current main camera each time the screen is initialized.
		canvas.worldCamera = Camera.main;
		this.gameObject.SetActive (true);
		// Players must exist before this method and Animate go on, because both read
		// players.PlayersList.
		InitializePlayers ();
		challengePrompt.Initialize(resultData.ChallengePromptType, showFriendPickerModalAction);

        // Stays null when no mastery tier was updated, and the builder then receives that null.
        UnityAction<UnityAction> showStageMasteryProgressAction = null;

        if (data.UpdatedMasteryTier > 0){
            var stageMasteryProgress = stageMasteryProgressInstantiator.Instantiate<StageMasteryProgress>();
            stageMasteryProgress.Initialize(data.UpdatedMasteryTier, data.Stage);
            showStageMasteryProgressAction = stageMasteryProgress.Animate;
        }

        // An event stage with a reference gets the event overview, which includes event points.
        // Otherwise the plain overview is filled only when rewards were granted, and neither panel
        // is filled if both checks fail.
        if (data.Stage.IsEventStage && !String.IsNullOrEmpty(resultData.EventReference)) {
			eventProgression = prefabber.Instantiate<View.EventProgression> ();
            rewards.PopulateEventSpecificResultsOverview(resultData.XPWon, resultData.WinRewardCurrencyAmount, resultData.EventPointsWon);
			eventProgression.InitializeForFinalResults (resultData.EventPreviousTotalPoints, resultData.EventPointsWon, resultData.EventPreviousLastTierClaimed, EventStore.GetRewards (resultData.EventReference));
        }
        else if (data.GotRewards) {
			rewards.PopulatePlayerResultsOverview(resultData.XPWon, resultData.WinRewardCurrencyAmount);
		}

		SetActionAreaListeners ( backToLobbyAction,  replayAction);
		this.showReplay = showReplay;

        // A lone player who scored 0 gets no win text even when PlayerWon is set. For example,
        // Score 0 with one player gives false, and Score 0 with two players gives true.
        var shouldShowWinMessage = resultData.Score > 0 || resultData.PlayersSortedByWinnings.Count > 1;

        if (resultData.PlayerWon && shouldShowWinMessage) {
			trebeksSpeechContainer.SetActive (false);
			ShowYouWonText ();
			valrovanImage.sprite = ValrovanEmotion.TwoThumbsUp.Sprite ();
		} else {
			trebeksSpeechContainer.SetActive (true);
			youWonMessageContainer.SetActive (false);

			// Rank 2 shows open hands. Every other non-winning case, including a winner who gets
			// no win message, shows disappointment.
			valrovanImage.sprite = data.PlayerRank == 2 ? ValrovanEmotion.TwoOpenHands.Sprite() : ValrovanEmotion.Disappointed.Sprite ();

            // The speech key and the final-round image depend on the round the game ended at. The
            // image is shown only when the game ended at Double Jeopardy.
            if (resultData.RoundTypeEndedAt == Game.Logic.RoundType.DoubleJeopardy){
                trebeksSpeech.TranslationKey = messageMaker.BeforeRewardsAfterDoubleJeopardy(data.PlayerRank, data.Score);
                finalJeopardyImage.SetActive(true);
            }
            else{
                trebeksSpeech.TranslationKey = messageMaker.BeforeRewardsAfterFinalJeopardy(data.PlayerRank, data.Score);
                finalJeopardyImage.SetActive(false);
            }		
		}

		Animate(showChallengeResultModalAction, showWinStreakModalAction, showRankChange, showStageMasteryProgressAction);
	}

    public void Animate(UnityAction showChallengeResultModalAction, UnityAction<UnityAction> showWinStreakModalAction, UnityAction<View.VisibleRankChange, UnityAction> showRankChange, UnityAction<UnityAction> showStageMasteryProgress)
    {        
        players.AnimatePlayers();
        topBar.QueueShow();
        topBar.Animate();

        var finalBuilder = new View.FinalResultsAnimatorDataBuilder(data)
            .PlayerViews(players.PlayersList)
            .TopBar(topBar)
            .ShowChallengeResultModalAction(showChallengeResultModalAction)
            .ShowWinStreakModalAction(showWinStreakModalAction)
            .ShowReplayButton(showReplay)
            .ShowRankChangeModalAction(showRankChange)
            .ShowStageMasteryProgressAction(showStageMasteryProgress);
	
        if (data.GotRewards)
        {
		    finalBuilder.Collectibles(rewards.PopulateCollectibles(data), collectibleTier);
	    }

	    if (eventProgression != null) {
		    finalBuilder.EventProgression(eventProgression, prefabber.InstantiatedObject.GetComponent<View.EventProgressionAnimator>());
	    }

	    Animator.Initialize (finalBuilder.Build());

	    // The listener replaces the first speech with the very-end-of-game message once the
	    // animator reaches Valrovan's second appearance.
	    Animator.FinalResultsAboutToShowValrovan.AddListener (UpdateValrovanForSecondAppearance);
	    Animator.Continue ();
    }

	public void SetTopBar(View.TopBar topBar) {
		this.topBar = topBar;
	}

	public void InitializeRewardsCollectibleTier(Dictionary<PlayerCollectible, int> collectiblesGranted, int highestCompleteTier)
	{
		collectibleTier = collectibleTierInstantiator.Instantiate<View.FinalResultsCollectibleTier>();
		collectibleTier.Initialize (collectiblesGranted, highestCompleteTier);
	}

	public void HideValrovanImage()
	{
		// Stores the current state before hiding, so a later unhide puts back exactly what was
		// there.
		valrovanActiveWhenHidden = valrovanImage.gameObject.activeSelf;
		valrovanImage.gameObject.SetActive (false);
	}

	public void UnhideValrovanImage()
	{
		valrovanImage.gameObject.SetActive (valrovanActiveWhenHidden);
	}

	public void HideChallengePrompt()
	{
		challengePrompt.gameObject.SetActive(false);
	}

    public void ShowChallengePromptText()
    {
        challengePrompt.ShowText();
    }

	void InitializePlayers ()
	{
		players = playersPrefabber.Instantiate<View.Players> ();
		players.Initialize (View.PlayerMode.FinalResults, data.PlayersSortedByWinnings);
        // The second flag is true only when the player won and exactly two players are listed. The
        // third is true whenever more than one player is listed.
        playerOnRewardsPanel.InitializeStandalone (data.Player, data.PlayerWon && players.PlayersList.Count == 2, players.PlayersList.Count > 1);
	}

	void ShowYouWonText(){
		youWonMessageContainer.SetActive (true);

        // Uses the same before-rewards message key as the non-winning path after Final Jeopardy.
        // The key is resolved to text here because the win labels are set with a string rather
        // than a translation key.
        var translation = TranslationStore.GetTranslation(messageMaker.BeforeRewardsAfterFinalJeopardy(data.PlayerRank, data.Score));

        youWonText.SetText(translation);
        youWonTextGlow.SetText(translation);
	}

	void UpdateValrovanForSecondAppearance(){
		// Shows the speech even on the win path, where Initialize hid it. It also hides the
		// final-round image however the game ended.
		trebeksSpeechContainer.SetActive (true);
		finalJeopardyImage.SetActive (false);
        if (data.RoundTypeEndedAt == Game.Logic.RoundType.DoubleJeopardy){
            trebeksSpeech.TranslationKey = messageMaker.VeryEndOfGameAfterDoubleJeopardy(data.PlayerRank, data.Score);
        }
        else{
            trebeksSpeech.TranslationKey = messageMaker.VeryEndOfGameAfterFinalJeopardy(data.PlayerRank, data.Score);
        }
	}
}
