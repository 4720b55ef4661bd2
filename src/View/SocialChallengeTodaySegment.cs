/*
 * Lists the challenge rows shown for today. Initialize stores the callbacks and starts the segment
 * hidden with zero height. Populate destroys the previous rows and, for an empty list, stays
 * hidden at zero height. Otherwise it creates one row per entry, wired to enter the challenge or
 * open the opponent's history, and reports the summed height to the parent through the height
 * callback. Inbound rows may first resend a cached challenge or start a background content fetch.
 */
using System;
using System.Collections.Generic;

using Model;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Utilities;
using Game;

namespace View
{
  public class SocialChallengeTodaySegment : MonoBehaviour
  {
    [SerializeField] private SpriteDictionary stageSprites;
    [SerializeField] private MultiPrefabInstantiator entryPrefabber;
    [SerializeField] private float extraSpacingBetweenEntries;
    [SerializeField] private VerticalLayoutGroup entryContainer;

    private UnityAction<ChallengeHistoryModalData> showChallengeHistorymodal;
    private UnityAction<string, Challenge> enterChallenge;
    private UnityAction<float> setContainerHeight;

    public int NumberOfEntries { get; private set; }

    public void Initialize(UnityAction<ChallengeHistoryModalData> showChallengeHistorymodal, 
      UnityAction<string, Challenge> enterChallenge, UnityAction<float> setContainerHeight)
    {
      this.showChallengeHistorymodal = showChallengeHistorymodal;
      this.enterChallenge = enterChallenge;
      this.setContainerHeight = setContainerHeight;
      this.gameObject.SetActive(false);
      this.setContainerHeight(0);
      this.NumberOfEntries = 0;
    }

    public void Populate(List<SocialPanelChallengeEntry.EntryData> entryDataList, List<string> challengedFbIds)
    {
      this.entryPrefabber.DestroyAllObjects();
      // The height starts from the layout group's top and bottom padding, and each row adds to it
      // below.
      float targetContainerHeight = this.entryContainer.padding.top + this.entryContainer.padding.bottom;

      // The container height is reset to zero on this path, so the parent leaves no gap
      // while the segment is hidden.
      if (entryDataList.IsEmpty())
      {
        this.gameObject.SetActive(false);
        this.setContainerHeight(0);
        return;
      }
      this.gameObject.SetActive(true);

      for (int index = 0; index < entryDataList.Count; index++)
      {
        SocialPanelChallengeEntry.EntryData entryData = entryDataList[index];
        
        bool entryBelongsToInboundChallenge = entryData.Type == SocialPanelChallengeEntry.EntryType.InboundRematch
          || entryData.Type == SocialPanelChallengeEntry.EntryType.InboundChallenge;

        if (entryBelongsToInboundChallenge)
        {
          // When a cached challenge from this sender is resent, the row is skipped and adds no
          // height, but index, the total passed to rows and NumberOfEntries still count it.
          bool cachedChallengeAvailable = ChallengeStore.ResendIfCached(entryData.Challenge.SenderFbId);
          if(cachedChallengeAvailable)
          {
            continue;
          }
          if(entryData.Challenge != null && entryData.Challenge.ChallengeDatum != null)
          {
            // Content packs the challenge requires are requested in the background before its row
            // is built.
            List<string> chRequiredVersions = BackgroundContentFetcher.CheckChallengeRequiredPacks(entryData.Challenge.ChallengeDatum);
            BackgroundContentFetcher.Fetch(chRequiredVersions);
          }
        }
      
        // Declared inside the loop, so each row's lambdas capture their own entry and history
        // data.
        ChallengeHistoryModalData challengeHistoryModalData =
          new ChallengeHistoryModalData(entryData.OpponentData.FacebookId, entryData.OpponentData.EquippedTitle, challengedFbIds);
        SocialPanelChallengeEntry.EntryActions entryActions = new SocialPanelChallengeEntry.EntryActions(
          () => { this.enterChallenge(entryData.OpponentData.FacebookId, entryData.Challenge); },
          () => { this.showChallengeHistorymodal(challengeHistoryModalData); });

        SocialPanelChallengeEntry newEntry = this.entryPrefabber.InstantiateOneOfMany<SocialPanelChallengeEntry>();
        newEntry.Initialize(entryData, entryActions, index, entryDataList.Count, this.stageSprites);

        // Spacing is added between rows only: padding 10 and 10, three 100-high rows and spacing 8
        // give 20 + 300 + 16 = 336.
        targetContainerHeight += newEntry.Height;
        if (index != 0) targetContainerHeight += extraSpacingBetweenEntries;
      }

      this.NumberOfEntries = entryDataList.Count;
      this.setContainerHeight(targetContainerHeight);
    }
  }
}
