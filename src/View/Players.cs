/*
 * Builds, places and animates the player portraits, rank badges and crown for one game screen.
 * Initialize stores the mode and model players, reuses or creates Player views by index and keys
 * them by PlayerNumber. It also builds rank badges and per-mode layouts and positions the crown,
 * and must run before the other methods. SetPlayerPositions snaps each view to its current rank.
 * AnimatePlayers starts views at their previous ranks, plays score changes, and lets the first
 * completion drive cash counting, portrait swaps and rank pulses. Rank and portrait tweens go into
 * runningTweens so that Reset can cancel them.
 */
using Model;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DarkTonic.MasterAudio;

namespace View
{
	public class Players : MonoBehaviour
	{
		private const float TRANSLUCENT_TWEEN_TIME = 0.5f;
		private const int SORT_ORDER_REWARDS_CATEGORY = 5;
		private const int SORT_ORDER_WAGERING = 0;
		/// <summary>
		/// Added to a rank's layout coordinate to place that rank's badge.
		/// </summary>
		private readonly Vector3 rankOffset = new Vector3(127,40);
		/// <summary>
		/// Added to rank 1's coordinate when Initialize moves the crown container.
		/// </summary>
		private readonly Vector3 crownOffset = new Vector3(-98.4f, 68.6f);

		[SerializeField] private Image background;
		[SerializeField] private float playerAnimationTime;
		[SerializeField] private float playerCashAnimationTime;
		[SerializeField] private float delayBetweenPlayersPoppingIn;
		[SerializeField] private CanvasGroup playerRanksContainer;
		[SerializeField] private CanvasGroup crownContainer;
		[SerializeField] private RectTransform playerContainerTransform;
		[SerializeField] private GameObject playerPrefab;
		[SerializeField] private GameObject playerRankPrefab;
		[SerializeField] private GameObject playerTextPrefab;
		[SerializeField] private SocialChallengeCrownAnimator crownAnimator;

		private PlayerMode mode;
		private List<Vector3> scoreChangeTextInitialPositions;
		private Dictionary<PlayerMode, PlayerLayout> modeLayouts;
		private Dictionary<int, Player> playerDictionary;
		/// <summary>
		/// Set to 0 in Wagering mode and 5 otherwise; it is the base for the sorting order of
		/// portraits that swap.
		/// </summary>
		private int baseSortOrderOfPlayers;
		private List<Player> players;
		private List<GamePlayerRank> playerRanks;
		/// <summary>
		/// Cleared by AnimatePlayers and set by the first score-change completion, so the swap runs
		/// once per call.
		/// </summary>
		private bool startedSwitchingAnimation;
		private List<GamePlayer> modelPlayers;
		/// <summary>
		/// Only rank and portrait tweens are recorded here. The translucency tween and the rank and
		/// crown fades are not, so Reset does not stop them.
		/// </summary>
		private List<RunningTween> runningTweens;
		private bool useRanks;
		private bool useCrowns;

		/// <summary>
		/// Returns the first view whose AI flag is false, or null when every view is AI.
		/// </summary>
		public Player UserPlayer
		{
			get
			{
				foreach (Player player in players)
				{
					if (! player.AI)
						return player;
				}
				return null;
			}
		}

		public Image Background { get { return background; } }
		public List<Player> PlayersList { get { return players; } }
		public List<GamePlayerRank> PlayerRanks { get { return playerRanks; } }

		public RectTransform UserPlayerRectTransform { get { return UserPlayer.RectTransform; } }

		public void Initialize (PlayerMode mode, List<GamePlayer> modelPlayers)
		{
			this.mode = mode;
			playerDictionary = new Dictionary<int, Player> ();
			runningTweens = new List<RunningTween> ();
			this.modelPlayers = modelPlayers;

			// only want to show player rankings when not competing against one person
			useRanks = this.modelPlayers.Count > 2;

			// only want to show crowns when competing against one person
			useCrowns = this.modelPlayers.Count == 2;

			// The background is shown only in Category mode.
			background.gameObject.SetActive (this.mode == PlayerMode.Category);

			PopulatePlayersAndGenerateLayouts ();
			PopulatePlayerRanks ();

			// Rank badges are always built, but their container is shown only when useRanks is
			// set.
			playerRanksContainer.gameObject.active = useRanks;
			if (useCrowns) {
				crownContainer.gameObject.SetActive (true);
				// The offset is added to the container's current local position, not assigned, so
				// every Initialize call with two players shifts it again.
				crownContainer.transform.localPosition += GetCoordinateForRank (1) + crownOffset;
			}
		}

		public void FlashUserPlayer ()
		{
			UserPlayer.Flash ();
		}

		public void SetPlayerPositions ()
		{
			// Cancels running tweens and restores scales before snapping each view to its current
			// rank and winnings, with no animation.
			Reset ();
			foreach (GamePlayer modelPlayer in modelPlayers)
			{
				Player viewPlayer = ViewPlayerFromModelPlayer(modelPlayer);
				SetPlayerToPositionAndCash (viewPlayer, modelPlayer.Rank, modelPlayer.Winnings);
			}
		}
		
		/// <summary>
		/// Ranks and crown drop to zero alpha at once; ShowRanksAndCrown fades them back in over
		/// 0.2 seconds.
		/// </summary>
		public void Hide ()
		{
			if (playerRanksContainer != null)
			{
				playerRanksContainer.alpha = 0;
			}
			if (crownContainer != null)
			{
				crownContainer.alpha = 0;
			}

			for (int i = 0; i < players.Count; i++)
			{
				Player player = players[i];
				player.MakeInvisibleAndPrepareToPopIn();
			}
		}

		public void SetPlayerAnimatorsEnabled(bool enabled)
		{
			foreach (Player player in players)
				player.SetAnimatorEnabled(enabled);
		}

		/// <summary>
		/// Without tween, AI views get MakeTranslucent(0.7) and the user is made solid. With tween,
		/// the user is made solid and the AI value runs from 1 to 0.7 over TRANSLUCENT_TWEEN_TIME.
		/// </summary>
		public void MakeAITranslucent(bool tween = false)
		{
			if (! tween)
			{
				foreach (Player player in players)
				{
					if (player.AI)
						player.MakeTranslucent(0.7f);
					else
						player.MakeSolid();
				}
				return;
			}
			
			UserPlayer.MakeSolid();
			LeanTween.value(this.gameObject, (float val) => {
				foreach (Player player in players)
				{
					if (player.AI)
						player.MakeTranslucent(val);
				}
			}, 1f, 0.7f, TRANSLUCENT_TWEEN_TIME);
		}

		public void MakeAllInvisible()
		{
			for (int i = 0; i < players.Count; i++)
			{
				Player player = players[i];
				player.Hide();
			}
		}

		public void ShowRanksAndCrown()
		{
			if (useRanks)
				LeanTween.alphaCanvas(playerRanksContainer, 1f, 0.2f);
			if (useCrowns)
				LeanTween.alphaCanvas(crownContainer, 1f, 0.2f);
		}

		public void Show(UnityAction onComplete = null, float? delay = null)
		{
			// Only a null delay falls back to the serialized value, so ShowAllAtTop's explicit 0
			// starts every pop-in at once.
			if (delay == null) delay = delayBetweenPlayersPoppingIn;
			for (int i = 0; i < players.Count; i++)
			{
				var p = players[i];
				var callback = i == players.Count - 1 ? onComplete : null;
				// Player i starts at i times delay: with a delay of 0.2 and three players, the
				// pops start at 0, 0.2 and 0.4 seconds, and only the last one gets onComplete. p
				// and callback are locals of each pass, so each lambda keeps its own player.
				this.Schedule(i * delay.Value, () => p.PopIn(callback));
			}
		}

		// the challenge auto-reveal looks very strange if the players pop in after a
		// delay, so this pops them in at the start of the game similar to what happens
		// for the final results in the normal category round
		public void ShowAllAtTop()
		{
			Show(null, 0);
		}

		public void AnimatePlayers ()
		{
			Reset ();
			startedSwitchingAnimation = false;
			
			// Put players in their *previous* spots.
			foreach (GamePlayer modelPlayer in modelPlayers)
			{
				Player viewPlayer = ViewPlayerFromModelPlayer (modelPlayer);
				SetPlayerToPositionAndCash (viewPlayer, modelPlayer.PreviousRank, modelPlayer.PreviousWinnings);
			}

			// Start the score change animation and start the player swapping/cash adding animation when it finishes.
			foreach (GamePlayer modelPlayer in modelPlayers)
			{
				Player viewPlayer = ViewPlayerFromModelPlayer (modelPlayer);
				// Every view calls AnimatePlayerPortraitsAndRanks when its score change ends; the
				// startedSwitchingAnimation guard lets only the first call act.
				viewPlayer.AnimateScoreChange (modelPlayer.LastTurnInfo.UsedDailyDouble, modelPlayer.LastTurnInfo.Passed, modelPlayer.LastTurnInfo.UsedPointDoubler, modelPlayer.PreviousWinnings, modelPlayer.Winnings, playerCashAnimationTime, AnimatePlayerPortraitsAndRanks);
				// Last-turn info is reset as soon as this player's animation has read it.
				modelPlayer.ResetLastTurnInfo();
			}
		}
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a PlayerNumber that Initialize
		/// did not register.
		/// </summary>
		public Player ViewPlayerFromModelPlayer(GamePlayer modelPlayer) { return playerDictionary[modelPlayer.PlayerNumber]; }

		private void PopulatePlayersAndGenerateLayouts ()
		{
			// Create player objects if needed
			if (players == null)
				players = new List<Player>();
			
			for (int i = 0; i < modelPlayers.Count; i++)
			{
				GamePlayer modelPlayer = modelPlayers[i];
				// Existing views are reused by index; a new view is added for each index not yet
				// covered.
				Player viewPlayer = i >= players.Count ? AddPlayer() : players[i];
				InitPlayer (viewPlayer, modelPlayer);
			}
			// Views left over from an earlier, larger player list are destroyed from the end until
			// the counts match.
			while (players.Count > modelPlayers.Count)
			{
				UnityEngine.Object.Destroy (players[players.Count - 1].gameObject);
				players.RemoveAt (players.Count - 1);
			}
			
			baseSortOrderOfPlayers = mode == PlayerMode.Wagering ? SORT_ORDER_WAGERING : SORT_ORDER_REWARDS_CATEGORY;
			// Layouts use players.Count, which now equals modelPlayers.Count.
			GenerateModeLayouts ();
		}

		private void PopulatePlayerRanks ()
		{
			// Ranks are built only once. Later Initialize calls keep the first set, including its
			// count and positions.
			if (playerRanks != null) return;

			playerRanks = new List<GamePlayerRank>();
			for (var i = 0; i < modelPlayers.Count; i++)
			{
				var newPlayerRank = UnityEngine.Object.Instantiate(playerRankPrefab);
				newPlayerRank.transform.SetParent(playerRanksContainer.transform, false);
				var playerRank = newPlayerRank.GetComponent<GamePlayerRank>();
				playerRank.Initialize(modelPlayers[i].Rank);
				playerRank.transform.localPosition = GetCoordinateForRank(modelPlayers[i].Rank) + rankOffset;
				playerRanks.Add(playerRank);
			}
		}

		private Player AddPlayer ()
		{
			// Create Player object.
			GameObject playerObj = UnityEngine.Object.Instantiate (playerPrefab);
			playerObj.transform.SetParent (playerContainerTransform, false);
			Player viewPlayer = playerObj.GetComponent<Player> ();
			
			// Add to list
			players.Add (viewPlayer);

			return viewPlayer;
		}

		private void Reset ()
		{
			// Cancel all the player animations.
			foreach (RunningTween runningTween in runningTweens)
				runningTween.Cancel ();
			runningTweens.Clear ();
			
			// Reset each view player.
			foreach (Player viewPlayer in players)
			{
				viewPlayer.Reset ();
			}

			// Reset each rank.
			foreach (var rank in playerRanks)
			{
				// AnimateRanks can leave a badge at a scale of 2.1 or 0, so Reset restores scale
				// 1.
				rank.transform.localScale = Vector3.one;
			}
		}

		private void GenerateModeLayouts ()
		{
			// Layouts are also built only once, from the player count at the first Initialize.
			if (modeLayouts != null)
				return;

			modeLayouts = new Dictionary<PlayerMode, PlayerLayout> ();
			// One layout is stored per PlayerMode value; GetCoordinateForRank then picks the one
			// for the current mode.
			List<PlayerMode> playerModes = Gilbert.GetValues<PlayerMode> ();
			foreach (PlayerMode playerMode in playerModes)
				modeLayouts.Add (playerMode, GetLayoutForMode (playerMode, players.Count));
		}

		private PlayerLayout GetLayoutForMode(PlayerMode playerMode, int count)
		{
			// Category and Wagering lay players out horizontally, while the results modes stack
			// them. Any count other than 1 or 2 takes the third layout.
			switch(playerMode)
			{
				case PlayerMode.Category: case PlayerMode.Wagering:
					if (count == 1)
						return PlayerLayout.Single;
					else if (count == 2)
						return PlayerLayout.HorizontalDouble;
					else
						return PlayerLayout.Triangular;
				case PlayerMode.InterimResults: case PlayerMode.FinalResults:
					if (count == 1)
						return PlayerLayout.Single;
					else if (count == 2)
						return PlayerLayout.VerticalDouble;
					else
						return PlayerLayout.VerticalTriple;
				default:
					return PlayerLayout.Single;
			}
		}
		
		private void InitPlayer(Player viewPlayer, GamePlayer modelPlayer)
		{
			// Only the rank-1 player in a two-player game gets the crown flag.
			viewPlayer.Initialize(mode, modelPlayer, useCrowns && modelPlayer.Rank == 1);
			// Add throws on a duplicate PlayerNumber. The dictionary is recreated in each
			// Initialize, so reused views are registered again.
			playerDictionary.Add(modelPlayer.PlayerNumber, viewPlayer);
		}

		private void SetPlayerToPositionAndCash(Player player, int rank, int cash)
		{
			Vector3 coordinate = GetCoordinateForRank (rank);
			player.GetComponent<RectTransform> ().transform.localPosition = coordinate;
			player.SetCash (cash);
		}

		private Vector3 GetCoordinateForRank(int rank) { return modeLayouts[mode][rank]; }

		private void AnimatePlayerPortraitsAndRanks ()
		{
			// Guard against the fact that more than one player can finish their score change animation at the same time.
			if (startedSwitchingAnimation)
				return;
			
			MasterAudio.FireCustomEvent ("playerPointsUpdating", Vector3.zero, true);
			startedSwitchingAnimation = true;
			// Starts one past the last rank, so if no rank changed the check below skips
			// AnimateRanks. With three players it starts at 4, and a player moving to rank 2
			// lowers it to 2.
			int topRankThatChanged = modelPlayers.Count + 1;
			List<int> allRanksThatChanged = new List<int> ();
			foreach (GamePlayer modelPlayer in modelPlayers)
			{
				Player viewPlayer = ViewPlayerFromModelPlayer (modelPlayer);
				
				// Animate player cash
				if (modelPlayer.PreviousWinnings != modelPlayer.Winnings)
					viewPlayer.AnimateCash (modelPlayer.PreviousWinnings, modelPlayer.Winnings, playerCashAnimationTime);
				
				// Animate player swap
				if (modelPlayer.Rank != modelPlayer.PreviousRank)
				{
					AnimatePlayerPortrait (viewPlayer, GetCoordinateForRank (modelPlayer.Rank), modelPlayer.Rank, modelPlayers.Count);
					allRanksThatChanged.Add (modelPlayer.Rank);
					if (modelPlayer.Rank < topRankThatChanged)
						topRankThatChanged = modelPlayer.Rank;

					if (useCrowns)
						crownAnimator.AnimateMovement();
				}
			}
			if (topRankThatChanged <= modelPlayers.Count)
				AnimateRanks (topRankThatChanged, allRanksThatChanged);
		}

		/// <summary>
		/// The best changed rank grows to 2.1 scale and every other changed rank shrinks to zero,
		/// then each returns to 1. Rank r uses playerRanks[r - 1], and Remove drops one matching
		/// entry.
		/// </summary>
		private void AnimateRanks(int topRankThatChanged, List<int> allRanksThatChanged)
		{
			GamePlayerRank topRank = playerRanks[topRankThatChanged - 1];
			allRanksThatChanged.Remove(topRankThatChanged);
			var bottomRanks = new List<GamePlayerRank>();
			foreach (int rank in allRanksThatChanged)
			{
				bottomRanks.Add(playerRanks[rank - 1]);
			}

			AnimateRank(topRank, new Vector3(2.1f, 2.1f, 2.1f));
			foreach (GamePlayerRank rank in bottomRanks)
			{
				AnimateRank(rank, new Vector3(0, 0, 0));
			}
		}

		private void AnimateRank(GamePlayerRank rank, Vector3 targetScale)
		{
			// Each step takes a quarter of playerAnimationTime, and the return waits two more
			// quarters, so a pulse lasts the full time. For example, 0.8 s gives 0.2 out, 0.4 of
			// waiting and 0.2 back.
			float rankAnimationStepTime = playerAnimationTime / 4;
			ScaleRankToTargetSize(rank, targetScale, rankAnimationStepTime).setOnComplete(() => {
				ScaleRankBackToRegularSize(rank, rankAnimationStepTime);
			});
		}

		private void AnimatePlayerPortrait (Player viewPlayer, Vector3 destinationCoords, int rank, int numberOfPlayers)
		{
			// Higher ranks draw on top. With three players and a base of 5, rank 1 gets 7 and rank
			// 3 gets 5.
			viewPlayer.SetSortingOrder (baseSortOrderOfPlayers + numberOfPlayers - rank);
			
			// The portrait grows to 1.1 for a quarter, moves for a half, drops to 0.92 for a
			// quarter and returns to 1 for a quarter, so a swap lasts 1.25 times
			// playerAnimationTime.
			float playerAnimationStepTime = playerAnimationTime / 4;
			var playerGameObj = viewPlayer.gameObject;
			ScaleUpPlayerPortrait (playerGameObj, playerAnimationStepTime).setOnComplete (() => {
				MovePlayerPortraitToNewPosition (playerGameObj, destinationCoords, playerAnimationStepTime * 2f).setOnComplete (() => {
					ScaleDownPlayerPortraitTooSmall (playerGameObj, playerAnimationStepTime).setOnComplete (() => {
						BounceBackPlayerPortraitToRegularSize (playerGameObj, playerAnimationStepTime);
					});
				});
			});
		}

		private LTDescr ScaleRankToTargetSize(GamePlayerRank rank, Vector3 targetScale, float animationTime)
		{
			LTDescr tween = LeanTween.scale(rank.gameObject, targetScale, animationTime);
			// Each tween is recorded so Reset can cancel it partway through.
			runningTweens.Add (new RunningTween (tween));
			return tween;
		}

		private LTDescr ScaleRankBackToRegularSize(GamePlayerRank rank, float animationTIme)
		{
			LTDescr tween =
				LeanTween.scale(rank.gameObject, new Vector3(1.0f, 1.0f, 1.0f), animationTIme).setDelay(animationTIme * 2f);
			runningTweens.Add (new RunningTween (tween));
			return tween;
		}

		private LTDescr ScaleUpPlayerPortrait(GameObject playerPortrait, float animationTime)
		{
			LTDescr tween = LeanTween.scale (playerPortrait, new Vector3 (1.1f, 1.1f, 1.1f), animationTime);
			runningTweens.Add (new RunningTween (tween));
			return tween;
		}

		private LTDescr MovePlayerPortraitToNewPosition(GameObject playerPortrait, Vector3 destinationCoords, float animationTime)
		{
			LTDescr tween = LeanTween.moveLocal (playerPortrait, destinationCoords, animationTime);
			runningTweens.Add (new RunningTween (tween));
			return tween;
		}

		private LTDescr ScaleDownPlayerPortraitTooSmall(GameObject playerPortrait, float animationTime)
		{
			LTDescr tween = LeanTween.scale (playerPortrait, new Vector3 (.92f, .92f, .92f), animationTime);
			runningTweens.Add (new RunningTween (tween));
			return tween;
		}
		
		private LTDescr BounceBackPlayerPortraitToRegularSize(GameObject playerPortrait, float animationTime)
		{
			LTDescr tween = LeanTween.scale (playerPortrait, new Vector3 (1.0f, 1.0f, 1.0f), animationTime);
			runningTweens.Add (new RunningTween (tween));
			return tween;
		}
	}
}
