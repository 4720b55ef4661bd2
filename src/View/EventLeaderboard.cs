/*
 * Drives one leaderboard panel. Initialize binds the store, points icon, stage and tab action, and
 * it destroys old rows only when the stage reference changes. Show and Hide toggle the tab colours
 * and the container, and Show also asks the store to load. Each frame, Update passes the store
 * data, the online flag, the populated flag and the loading flag to LeaderboardHelper.GetAction,
 * then either shows a translated message or builds the rows. A scroll listener then pins sticky
 * copies of the local player's entry at the top or bottom when the player's own row scrolls past
 * them.
 */
namespace View {
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using Model;
	
	public class EventLeaderboard : MonoBehaviour {
		[SerializeField] private GameObject mainContainer;
		[SerializeField] private GameObject mainBackground;
		[SerializeField] private GameObject entryPrefab;
		[SerializeField] private Transform entryContainer;
		[SerializeField] private VerticalLayoutGroup entryContainerLayoutGroup;
		[SerializeField] private ScrollRect entryContainerScroller;
		[SerializeField] private EventLeaderboardEntry topStickiedEntry;
		[SerializeField] private EventLeaderboardEntry bottomStickiedEntry;
		[SerializeField] private JButton tab;
		[SerializeField] private Text tabText;
		[SerializeField] private Image tabImage;
		[SerializeField] private Color tabSelectedFontColor;
		[SerializeField] private Color tabUnselectedFontColor;
		[SerializeField] private Color tabSelectedColor;
		[SerializeField] private Color tabUnselectedColor;
		[SerializeField] private Sprite entryBackground1;
		[SerializeField] private Sprite entryBackground2;
		[SerializeField] private Sprite playerEntryBackground;		
		[SerializeField] private float defaultEntryHeight;
		[SerializeField] private float playerEntryHeight;
		[SerializeField] private int paddingForBottomStickiedEntry;
		[SerializeField] private Text infoMessage;
		private Sprite pointsIcon;
		private Model.Stage stage;
		/// <summary>
		/// Set by PopulateEntries and cleared only when Initialize switches to a different stage.
		/// It is fed to GetAction and also gates sticky-entry visibility.
		/// </summary>
		private bool entriesPopulated;
		/// <summary>
		/// Becomes true once either sticky entry has been filled. Until then, scrolling keeps both
		/// sticky entries hidden.
		/// </summary>
		private bool stickiedEntriesSetUp;
		/// <summary>
		/// This is the local user's row inside the scroll list. It stays null when the user is not
		/// among the top entries, and in that case only the bottom sticky entry can show.
		/// </summary>
		private EventLeaderboardEntry playerViewEntry;
		private LeaderboardStoreHelper store;


		public void Initialize(LeaderboardStoreHelper store, Sprite pointsIcon, Model.Stage stage, UnityAction tabClick)
		{
			// On the first call the stage is still null, so nothing is destroyed. Reopening the
			// same stage keeps the existing rows and their populated state.
			if (ShowingDifferentLeaderboardThanPreviously (stage)) {
				entriesPopulated = false;
				foreach (Transform entry in entryContainer) {
					Destroy (entry.gameObject);
				}
			}

			this.store = store;
			mainBackground.gameObject.SetActive (true);
			HideInfoMessage ();
			this.pointsIcon = pointsIcon;
			this.stage = stage;
			tab.SetAction (tabClick);

			// The listener is attached through a frame-end coroutine rather than immediately. From
			// then on, every scroll position change re-evaluates the sticky entries.
			StartCoroutine (Gilbert.OnFrameEnd (() => {
				entryContainerScroller.onValueChanged.AddListener((value) => ShowTopAndBottomPlayerEntriesWithScroll());
			}));
		}


		public void Show()
		{
			tabImage.color = tabSelectedColor;
			tabText.color = tabSelectedFontColor;
			mainContainer.SetActive (true);
			TryToLoad ();
		}


		public void Hide()
		{
			tabImage.color = tabUnselectedColor;
			tabText.color = tabUnselectedFontColor;
			mainContainer.SetActive (false);
		}


		public void TryToLoad()
		{
			store.LoadLeaderboard ();
		}


		private void Update()
		{
			// Nothing runs until Initialize has supplied a stage, which also guarantees that the
			// store field is set before it is used.
			if (this.stage == null) {
				return;
			}

			LeaderboardPayload.FullBoard data = this.store.GetData ();
			bool tryingToLoad = this.store.TryingToLoad ();

			// The chosen action depends on the fetched data, connectivity, whether rows already
			// exist and whether a load is in flight. Done leaves the view as it is.
			switch (LeaderboardHelper.GetAction(data, Valrovan.IsOnline, entriesPopulated, tryingToLoad))
			{
			case LeaderboardAction.Offline:
				this.ShowInfoMessage("offline_inaccessible");
				break;

			case LeaderboardAction.Wait:
				this.ShowInfoMessage("loading");
				break;

			case LeaderboardAction.FailedToLoad:
				this.ShowInfoMessage("leaderboard_load_error");
				break;

			case LeaderboardAction.PopulateEntries:
				this.PopulateEntries(data);
				break;

			case LeaderboardAction.Done:
				break;
			}
		}


		private bool ShowingDifferentLeaderboardThanPreviously(Model.Stage newStage)
		{
			// Returns false on the first call, because the stage is still null. Stages are
			// compared by their Reference, not by object identity.
			return stage != null && stage.Reference != newStage.Reference;
		}


		private void PopulateEntries(LeaderboardPayload.FullBoard data)
		{
			HideInfoMessage ();
			entriesPopulated = true;
			// An empty board keeps the background visible behind the no-entries message. Otherwise
			// the background is hidden so the rows show.
			if (data.TopEntries.Count == 0) {
				ShowInfoMessage ("leaderboards.no_entries");
			} else {
				mainBackground.gameObject.SetActive (false);
			}

			User user = Valrovan.Instance.User;
			Model.LeaderboardEntry playerEntryInBoard = null;
			playerViewEntry = null;
			// Every top entry gets a row. If the user's id matches more than one entry, the last
			// match is the one remembered.
			for (int i = 0; i < data.TopEntries.Count; i++) {
				EventLeaderboardEntry entry = InstantiateEntry (data.TopEntries[i], data, i, entryContainer);
				if (data.TopEntries[i].UserId == user.Id) {
					playerEntryInBoard = data.TopEntries[i];
					playerViewEntry = entry;
				}
			}

			// When the user is not in the top list, the player's entry falls back to the
			// surrounding entries and then to the board's own player entry.
			if (playerEntryInBoard == null) {
				playerEntryInBoard = GetPlayerEntryFromLbData (user, data);
			}

			if (playerEntryInBoard != null) {
				SetUpTopAndBottomStickiedPlayerEntries (playerEntryInBoard, data);			
			} else {
				// With no ranked entry at all, only the bottom sticky entry is filled, showing the
				// user with no rank and zero points.
				SetUpBottomStickiedEntryWithUser (Valrovan.Instance.User);
			}
		}


		private Model.LeaderboardEntry GetPlayerEntryFromLbData(User user, LeaderboardPayload.FullBoard data)
		{
			// Returns the first surrounding entry whose user id matches. Otherwise it returns
			// PlayerEntry, which may itself be null.
			if (data.SurroundingEntries != null) {
				foreach (var entry in data.SurroundingEntries) {
					if (entry.UserId != user.Id) {
						continue;
					}
					return entry;
				}
			}
			return data.PlayerEntry;
		}


		private void ShowTopAndBottomPlayerEntriesWithScroll()
		{
			// Before population both sticky entries stay hidden. When the player has no row in the
			// list, the bottom entry is shown regardless of scroll position.
			if (!stickiedEntriesSetUp || !entriesPopulated) {
				topStickiedEntry.gameObject.SetActive (false);
				SetBottomStickiedEntryActive (false);
				return;
			} else if (playerViewEntry == null) {
				topStickiedEntry.gameObject.SetActive (false);
				SetBottomStickiedEntryActive (true);
				return;
			}
			// Positions are compared in world y. For example, with the player's row at y -500 and
			// the bottom sticky entry at y -400, the row is below view, so the bottom copy shows.
			SetBottomStickiedEntryActive (playerViewEntry.transform.position.y < bottomStickiedEntry.transform.position.y);
			topStickiedEntry.gameObject.SetActive (playerViewEntry.transform.position.y > topStickiedEntry.transform.position.y);
		}


		private void SetUpTopAndBottomStickiedPlayerEntries(Model.LeaderboardEntry playerEntry, LeaderboardPayload.FullBoard fullBoardData)
		{
			stickiedEntriesSetUp = true;
			SetUpEntry (topStickiedEntry, playerEntry, fullBoardData, playerEntryBackground);
			SetUpEntry (bottomStickiedEntry, playerEntry, fullBoardData, playerEntryBackground);
		}


		private void SetUpBottomStickiedEntryWithUser(User user)
		{
			stickiedEntriesSetUp = true;
			SetUpEntryWithUser(bottomStickiedEntry, user, playerEntryBackground);
		}


		private void SetBottomStickiedEntryActive(bool active)
		{
			bottomStickiedEntry.gameObject.SetActive (active);
			// The extra bottom padding lets the last rows scroll clear of the overlaid sticky
			// entry. It returns to zero when that entry is hidden.
			entryContainerLayoutGroup.padding.bottom = active ? paddingForBottomStickiedEntry : 0;
		}


		private EventLeaderboardEntry InstantiateEntry(Model.LeaderboardEntry entryModel, LeaderboardPayload.FullBoard fullBoardData, int index, Transform parent)
		{
			// Rows alternate between the two backgrounds by index parity. The local user's row
			// instead gets the player background and the taller height.
			Sprite background = index.SwitchOnEven (entryBackground1, entryBackground2);
			float height = defaultEntryHeight;
			if (entryModel.UserId == Valrovan.Instance.User.Id) {
				background = playerEntryBackground;
				height = playerEntryHeight;
			}

			GameObject entryClone = GameObject.Instantiate (entryPrefab) as GameObject;
			EventLeaderboardEntry newEntry = entryClone.GetComponent<EventLeaderboardEntry> ();
			// Passing false keeps the prefab's local layout values instead of preserving its world
			// position under the new parent.
			newEntry.gameObject.transform.SetParent (parent, false);
			// The height is set on LayoutElement.minHeight because the vertical layout group sizes
			// rows from layout elements.
			newEntry.GetComponent<LayoutElement> ().minHeight = height;
			return SetUpEntry (newEntry, entryModel, fullBoardData, background);
		}


		private EventLeaderboardEntry SetUpEntry(EventLeaderboardEntry viewEntry, Model.LeaderboardEntry entryModel, LeaderboardPayload.FullBoard fullBoardData, Sprite background)
		{
			// The reward-bearing variant also receives a reward amount and uses the "all_time"
			// icon key. The plain variant uses "all_time_facebook". Either way, the same component
			// is returned.
			if (viewEntry.GetComponent<EventLeaderboardEntryGlobal>() != null) {
				EventLeaderboardEntryGlobal globalEntry = viewEntry.GetComponent<EventLeaderboardEntryGlobal>();
				int rewardAmount = GetRewardAmount (entryModel);
				globalEntry.Initialize (entryModel, background, this.pointsIcon, rewardAmount, "all_time", Valrovan.Instance.User);
				return globalEntry;
			} else {
				EventLeaderboardEntry entry = viewEntry.GetComponent<EventLeaderboardEntry> ();
				entry.Initialize (entryModel, background, this.pointsIcon, "all_time_facebook", Valrovan.Instance.User);
				return entry;
			}
		}


		private EventLeaderboardEntry SetUpEntryWithUser(EventLeaderboardEntry viewEntry, User user, Sprite background)
		{
			if (viewEntry.GetComponent<EventLeaderboardEntryGlobal>() != null) {
				EventLeaderboardEntryGlobal globalEntry = viewEntry.GetComponent<EventLeaderboardEntryGlobal>();
				globalEntry.Initialize (user, background, this.pointsIcon);
				return globalEntry;
			} else {
				EventLeaderboardEntry entry = viewEntry.GetComponent<EventLeaderboardEntry> ();
				entry.Initialize (user, background, this.pointsIcon);
				return entry;
			}
		}


		/// <summary>
		/// Walks the reward tiers in their given order and returns the first listed reward quantity
		/// of the first tier that Fits the entry's rank. It returns 0 when no tier fits.
		/// </summary>
		private int GetRewardAmount(Model.LeaderboardEntry entry)
		{
			LeaderboardRewards rewards = store.GetRewards ();
			var rewardTiers = rewards.OrderedTiers ();
			for (int i = 0; i < rewardTiers.Count; i++) {
				if (rewardTiers[i].Fits(entry.Rank, 1)) {
					List<StageLeaderboardReward> rewardList = rewards.Get (rewardTiers [i]);
					return rewardList.First ().RewardQuantity;
				}
			}
			return 0;
		}


		private void HideInfoMessage()
		{
			infoMessage.gameObject.SetActive (false);
		}


		private void ShowInfoMessage(string translationKey)
		{
			// Any message brings the background back, so the text is never shown over an empty
			// list without it.
			mainBackground.gameObject.SetActive (true);
			infoMessage.text = TranslationStore.GetTranslation (translationKey);
			infoMessage.gameObject.SetActive (true);
		}
	}
}
