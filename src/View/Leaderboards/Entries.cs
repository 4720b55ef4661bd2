/*
 * Builds and maintains a scrolling list of leaderboard rows. Show clears the old rows and asks the
 * store to load. Update polls the store each frame and calls PopulateLeaderboard once data
 * arrives, tracking progress with lbLoaded and attemptedLoad. A scroll listener added during
 * Initialize shows the sticky top or bottom copy of the player's row when the real row is off
 * screen. The same listener queues visible rows for avatar loading, and Update drains that queue
 * one row at a time. Expiry events clear the flags, so the next Update reloads the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;
using View.Leaderboards;

namespace View.Leaderboards
{
  public class Entries : MonoBehaviour
  {
    /// <summary>
    /// This is the tolerance passed with the previous and current scroll offsets when deciding
    /// whether to queue avatar loads.
    /// </summary>
    private const float SCROLLING_THRESHOLD_TO_LOAD_AVATARS_AT = 1.0F;

    [SerializeField] private GameObject dummyEntryPrefab;
    [SerializeField] private GameObject lbEntryPrefab;
    [SerializeField] private HorizontalOrVerticalLayoutGroup contentLayoutGroup;
    [SerializeField] private ScrollRect lbEntries;
    [SerializeField] private LeaderboardEntry bottom;
    [SerializeField] private LeaderboardEntry top;
    [SerializeField] private GameObject valrovanMessage;
    [SerializeField] private GameObject loadingTextContainer;
    [SerializeField] private Text valrovanMessageText;
    [SerializeField] private Text valrovanLeaderboardType;

    public ScrollRect ScrollRect { get { return lbEntries; } }

    private RectTransform lbEntriesRectTransform;
    private bool attemptedLoad;
    private bool initialized;
    private bool lbLoaded;
    private bool active;
    /// <summary>
    /// Rows that are waiting for their avatar. The top of the stack is loaded first.
    /// </summary>
    private Stack<LeaderboardEntry> lbEntriesToLoadAvatarFor = new Stack<LeaderboardEntry>();

    private float lastVerticalScrollAmount;
    private float prefabHeight;

    private int maxObjectCount;
    /// <summary>
    /// A value of -1 means no player position is known, and ShowPlayerPositionWithScroll then does
    /// nothing.
    /// </summary>
    private int playerIndex = -1;
    private int totalNumberOfObjects;

    private LeaderboardStoreHelper store;
    private LeaderboardEntry.LeaderboardContext leaderboardContext;

    /// <summary>
    /// Returns the y position of the content's anchoredPosition, which grows as the list is
    /// scrolled down. The RectTransform is looked up once and cached.
    /// </summary>
    private float VerticalScrollAmount
    {
      get
      {
        if (lbEntriesRectTransform == null)
        {
          lbEntriesRectTransform = lbEntries.content.GetComponent<RectTransform>();
        }

        return lbEntriesRectTransform.anchoredPosition.y;
      }
    }

    private int LeaderboardEntryIndexAtTopOfScreen
    {
      get
      {
        // Gives the floor of the scroll amount divided by the row height, clamped at 0. For
        // example, a scroll of 250 with rows 100 tall gives index 2. Over-scroll at the top gives
        // 0. Spacing and padding are not counted.
        return Mathf.Max(0, (int)Mathf.Floor(VerticalScrollAmount / prefabHeight));
      }
    }

    public void ShowSlowly(LeaderboardStoreHelper store, string leaderboardType, bool active = true)
    {
      // A list that has never been built, or stale data, goes through a full Show. Otherwise the
      // existing rows, hidden by Hide, are reactivated in batches.
      if (!initialized || !store.RecentlyLoaded())
      {
        Show(store, leaderboardType, active);
      }
      else
      {
        StartCoroutine(LoadSlowly());
      }
    }

    public void Hide()
    {
      foreach (Transform child in lbEntries.content)
      {
        child.gameObject.SetActive(false);
      }
    }

    public void Show(LeaderboardStoreHelper store, string leaderboardType, bool active = true)
    {
      // Recent data that is already built needs no rebuild.
      if (store.RecentlyLoaded() && lbLoaded)
      {
        return;
      }

      // Unity cannot start coroutines on an inactive GameObject, and Initialize and the later
      // populate both start them.
      if (!gameObject.activeInHierarchy)
      {
        return;
      }

      this.active = active;
      this.store = store;

      lbLoaded = false;

      DisableTopAndBottomPlayerEntries();

      valrovanMessage.SetActive(true);
      valrovanLeaderboardType.text = TranslationStore.GetTranslation("leaderboards.titles." + leaderboardType);

      SetLoadingText();

      foreach (Transform child in lbEntries.content)
      {
        Destroy(child.gameObject);
      }

      Initialize();

      // When offline, attemptedLoad stays false, so Update makes the first load attempt once the
      // device is online.
      if (Valrovan.IsOnline)
      {
        attemptedLoad = true;
        this.store.LoadLeaderboard();
      }
    }

    private void SetupTopAndBottomStickiedPlayerEntries(Model.LeaderboardEntry playerEntry)
    {
      top.InitializeWithEntryModel(this.leaderboardContext, -1, Valrovan.Instance.User, playerEntry, false);
      top.LoadAvatar();
      bottom.InitializeWithEntryModel(this.leaderboardContext, -1, Valrovan.Instance.User, playerEntry, false);
      bottom.LoadAvatar();
    }

    private void SetupBottomStickiedPlayerEntryWithUser()
    {
      bottom.InitializeWithUser(leaderboardContext, -1, Valrovan.Instance.User);
      bottom.LoadAvatar();
    }

    private void PopulateLeaderboard(LeaderboardPayload.FullBoard payload)
    {
      Model.LeaderboardEntry playerEntry = null;
      User valrovanUser = Valrovan.Instance.User;
      string leaderboardType = payload.Leaderboard.LeaderboardType;
      List<Model.LeaderboardEntry> topLeaderboardEntries = payload.TopEntries;

      // The context must be set before AddEntry, because every row is populated with it.
      leaderboardContext = new LeaderboardEntry.LeaderboardContext(leaderboardType, payload.Leaderboard.StageReference);

      ShowReady();

      // An empty board counts as loaded so that Update does not populate it again every frame.
      if (topLeaderboardEntries.Count == 0)
      {
        valrovanMessage.SetActive(true);
        SetErrorText();
        lbLoaded = true;
        return;
      }

      LeaderboardEntry playerLeaderboardEntry = null;
      var index = 0;

      // The index runs on across both lists, so surrounding rows follow the top rows, and the
      // index parity sets each row's background.
      foreach (var entry in topLeaderboardEntries)
      {
        if (valrovanUser.Id == entry.UserId)
        {
          playerIndex = index;
          playerEntry = entry;
          playerLeaderboardEntry = AddEntry(index, entry);
        }
        else
        {
          AddEntry(index, entry);
        }

        index += 1;
      }

      var surroundingLeaderboardEntries = payload.SurroundingEntries ?? new List<Model.LeaderboardEntry>();

      foreach (var entry in surroundingLeaderboardEntries)
      {
        if (valrovanUser.Id == entry.UserId)
        {
          playerIndex = index;
          playerEntry = entry;
          playerLeaderboardEntry = AddEntry(index, entry);
        }
        else
        {
          AddEntry(index, entry);
        }

        index += 1;
      }

      // The payload's own player entry takes priority for the sticky rows. playerLeaderboardEntry
      // still points to the in-list row, if there is one.
      if (payload.PlayerEntry != null)
      {
        playerEntry = payload.PlayerEntry;
      }

      var rankChangeValue = 0;

      if (store.GetLastPlayerRankViewed() > 0 && playerEntry != null)
      {
        // The change is the last viewed rank minus the current rank. For example, a last view of
        // 10 and a current rank of 7 gives +3, shown as a rise.
        rankChangeValue = (store.GetLastPlayerRankViewed() - playerEntry.Rank);
      }

      if (playerEntry == null)
      {
        SetupBottomStickiedPlayerEntryWithUser();
      }
      else
      {
        if (playerLeaderboardEntry != null)
        {
          playerLeaderboardEntry.SetRankChangedBy(rankChangeValue);
        }

        playerEntry.RankChange = rankChangeValue;

        store.UpdateLastRankViewed(playerEntry.Rank);

        if (playerIndex == -1)
        {
          // When the player is not among the listed rows, the position is estimated from the rank.
          // For example, rank 57 gives index 56.
          playerIndex = playerEntry.Rank - 1;
        }

        SetupTopAndBottomStickiedPlayerEntries(playerEntry);
      }

      // The count is taken before any dummy row is added. ShowPlayerPositionWithScroll uses it to
      // tell whether the player's position lies beyond the built rows.
      totalNumberOfObjects = lbEntries.content.childCount;

      if (leaderboardType == "all_time" || leaderboardType == "all_time_facebook")
      {
        if (playerIndex >= totalNumberOfObjects)
        {
          var dummyEntry = Instantiate(dummyEntryPrefab);
          dummyEntry.transform.SetParent(lbEntries.content, false);
        }
      }

      SetErrorText();
      // The empty case returned earlier, so the message is hidden here.
      valrovanMessage.SetActive(topLeaderboardEntries.Count == 0);

      lbLoaded = true;
    }

    void Update()
    {
      if (!initialized)
      { 
        // Initializing on Start causes the scroll rect to be in the wrong position.
        // The workaround is to initialize when actually needed.
        return;
      }

      // Missing data resets the view to loading every frame until the store has something.
      var data = store.GetData();

      if (data == null)
      {
        SetLoadingText();

        valrovanMessage.SetActive(true);

        foreach (Transform child in lbEntries.content)
        {
          Destroy(child.gameObject);
        }

        DisableTopAndBottomPlayerEntries();

        // Only one load is started per reset of attemptedLoad. After that, the error text appears
        // once the store stops trying.
        if (!attemptedLoad && Valrovan.IsOnline)
        {
          attemptedLoad = true;

          store.LoadLeaderboard();
        }
        else if (!store.TryingToLoad())
        {
          SetErrorText();
        }
      }
      else if (!lbLoaded)
      {
        PopulateLeaderboard(data);
      }

      // At most one avatar load is started per frame.
      LoadProfilePicturesFromQueue();
    }

    private void Initialize()
    {
      if (initialized)
      {
        return;
      }

      initialized = true;

      // The scroll listener is attached through Gilbert.OnFrameEnd instead of right away. It
      // reevaluates the sticky player rows and the avatar queue on every scroll change.
      StartCoroutine(Gilbert.OnFrameEnd(() =>
        lbEntries.onValueChanged.AddListener(value =>
        {
          ShowPlayerPositionWithScroll();
          QueueLoadingOfProfilePicturesWithScroll();
        })
      , 1));
    }

    private void LoadProfilePicturesFromQueue()
    {
      // A finished row is popped, then the next row is asked to load. LoadAvatar does nothing for
      // a row that has already started, so each row's load starts only once.
      if (lbEntriesToLoadAvatarFor.Count > 0 && lbEntriesToLoadAvatarFor.Peek().AvatarLoaded)
      {
        lbEntriesToLoadAvatarFor.Pop();
      }

      if (lbEntriesToLoadAvatarFor.Count > 0)
      {
        lbEntriesToLoadAvatarFor.Peek().LoadAvatar();
      }
    }

    private void QueueLoadingOfProfilePicturesWithScroll()
    {
      // The hierarchy order of the LeaderboardEntry components is taken as their row order.
      var leaderboardEntries = lbEntries.content.GetComponentsInChildren<LeaderboardEntry>();
      var newLoadAvatarStack = new Stack<LeaderboardEntry>();

      if (Gilbert.ApproximatelyWithinRange(lastVerticalScrollAmount, VerticalScrollAmount, SCROLLING_THRESHOLD_TO_LOAD_AVATARS_AT))
      {
        // Starting at the top visible row, rows are collected while they start less than one
        // viewport height below the visible area. For example, with rows 100 tall, a 500 viewport
        // and a scroll of 0, rows 0 to 9 are collected.
        for (var i = LeaderboardEntryIndexAtTopOfScreen; i < leaderboardEntries.Length; i++)
        {
          if (LeaderboardEntryDistanceOffBottomOfViewport(i) < lbEntries.viewport.rect.height)
          {
            newLoadAvatarStack.Push(leaderboardEntries[i]);
          }
          else
          {
            break;
          }
        }
      }

      // Moving the rows through a second stack reverses their order, so the topmost visible row
      // ends up on top of the main stack and is loaded first.
      while (newLoadAvatarStack.Count > 0)
      {
        lbEntriesToLoadAvatarFor.Push(newLoadAvatarStack.Pop());
      }

      lastVerticalScrollAmount = VerticalScrollAmount;
    }

    private float LeaderboardEntryDistanceOffBottomOfViewport(int entryIndex)
    {
      var bottomOfEntry = prefabHeight * entryIndex;
      var bottomOfViewport = lbEntries.viewport.rect.height + VerticalScrollAmount;
      // Compares index times row height with the viewport height plus the scroll offset. A
      // negative result means that position is still above the bottom of the view.
      return bottomOfEntry - bottomOfViewport;
    }

    private void ShowPlayerPositionWithScroll()
    {
      if (!lbLoaded)
      {
        return;
      }

      if (!top.Initialized || !bottom.Initialized)
      {
        return;
      }

      if (playerIndex == -1)
      {
        return;
      }

      // This is the scroll offset at which the player's row reaches the top edge. For example,
      // padding 10, spacing 4, height 100 and index 5 give 530. A viewport of 400 then gives 230
      // for the bottom threshold.
      var maxScrollPositionForTop = contentLayoutGroup.padding.top + ((playerIndex * contentLayoutGroup.spacing) + (playerIndex * prefabHeight));
      var minScrollPositionForBottom = maxScrollPositionForTop - lbEntries.viewport.rect.height + prefabHeight;

      // At 530 or more, the row is above the view and the top copy shows. At 230 or less, it is
      // below the view and the bottom copy shows. In between, the row is visible and both copies
      // hide, unless the player lies beyond the built rows, in which case they stay as they were.
      if (VerticalScrollAmount >= maxScrollPositionForTop)
      {
        top.gameObject.SetActive(true);
        bottom.gameObject.SetActive(false);
      }
      else if (VerticalScrollAmount <= minScrollPositionForBottom)
      {
        top.gameObject.SetActive(false);
        bottom.gameObject.SetActive(true);
      }
      else
      {
        if (playerIndex < totalNumberOfObjects)
        {
          top.gameObject.SetActive(false);
          bottom.gameObject.SetActive(false);
        }
      }
    }

    private void DisableTopAndBottomPlayerEntries()
    {
      // Clearing playerIndex stops the scroll handler from showing the sticky rows until a
      // populate sets it again.
      playerIndex = -1;
      top.gameObject.SetActive(false);
      bottom.gameObject.SetActive(false);
    }

    private LeaderboardEntry AddEntry(int index, Model.LeaderboardEntry entryModel)
    {
      GameObject lbEntry = Instantiate(lbEntryPrefab);
      lbEntry.transform.SetParent(lbEntries.content, false);

      LeaderboardEntry leaderboardEntry = lbEntry.GetComponent<LeaderboardEntry>();
      leaderboardEntry.InitializeWithEntryModel(this.leaderboardContext, index, Valrovan.Instance.User, entryModel, true, active);
      leaderboardEntry.SetScoreTextParentScrollRect(lbEntries);

      // Row height is read from the first row's LayoutElement, so every row is treated as having
      // that height.
      if (index == 0)
      {
        prefabHeight = lbEntry.GetComponent<LayoutElement>().minHeight;
      }

      return leaderboardEntry;
    }

    private void SetErrorText()
    {
      valrovanMessageText.text = TranslationStore.GetTranslation("leaderboard_load_error");
      valrovanMessageText.gameObject.SetActive(true);
      loadingTextContainer.SetActive(false);
    }
    
    private void SetLoadingText()
    {
      // A known online state, or cached data, shows the loading indicator. Being offline with no
      // data shows the offline message instead.
      if (Valrovan.IsOnline || store.GetData() != null)
      {
        loadingTextContainer.SetActive(true);
        valrovanMessageText.gameObject.SetActive(false);
      }
      else
      {
        loadingTextContainer.SetActive(false);
        valrovanMessageText.gameObject.SetActive(true);
        valrovanMessageText.text = TranslationStore.GetTranslation("offline_inaccessible");
      }
    }

    private void ShowReady()
    {
      valrovanMessage.SetActive(false);
      // A vertical normalized position of 1 is the top of the list. The deferred call then sets
      // the sticky rows and queues avatars without waiting for a scroll.
      lbEntries.verticalNormalizedPosition = 1;

      StartCoroutine(Gilbert.OnFrameEnd(() =>
        {
          ShowPlayerPositionWithScroll();
          QueueLoadingOfProfilePicturesWithScroll();
        }, 1));
    }

    /// <summary>
    /// Waits about one frame at the target rate, then reactivates the rows. It pauses again after
    /// child indices 0, 5, 10 and so on, which spreads the work over several frames.
    /// </summary>
    private IEnumerator LoadSlowly()
    {
      yield return new WaitForSeconds(1f / Application.targetFrameRate);

      for (var i = 0; i < lbEntries.content.childCount; i += 1)
      {
        Transform child = lbEntries.content.GetChild(i);
        child.gameObject.SetActive(true);

        if (i % 5 == 0)
        {
          yield return new WaitForSeconds(1f / Application.targetFrameRate);
        }
      }
    }

    void Start()
    {
      LeaderboardStore.OnLeaderboardExpired += AttemptReload;
    }

    void OnDestroy()
    {
      LeaderboardStore.OnLeaderboardExpired -= AttemptReload;
    }

    private void AttemptReload()
    {
      // Clearing both flags lets the next Update request the board again and repopulate it when
      // the data arrives.
      attemptedLoad = false;
      lbLoaded = false;
    }
  }
}
