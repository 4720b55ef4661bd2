/*
 * Animates a player's move within a rank-change leaderboard list. Prepare must run after the
 * before, after and overlay entries are assigned. It hides the real entries, places the overlay on
 * the old position, and scrolls there with vertical scrolling locked. Animate then runs a fixed
 * queue of steps in order, with steps such as SwapVisibilityOfAfterAndOverlayedEntries calling
 * Consume again to move on. The queue ends by unlocking scrolling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utilities;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View {
  public partial class RankChangeEntriesAnimation : MonoBehaviour {

    [SerializeField] float scrollTimeMultiplier;
    [SerializeField] int offsetCentralizePosition;
    [SerializeField] ScrollRect entryContainer;
    [SerializeField] PrefabInstantiator dummyEntryInstantiator;

    /// <summary>
    /// Spacer created only when there is no before entry, to hold the overlay's starting position.
    /// </summary>
    LayoutElement dummyEntry;
    Queue<UnityAction> animations;
    float entryHeight;

    public RankChangePlayerEntry AfterEntry { get; set; }
    public RankChangePlayerEntry BeforeEntry { get; set; }
    public AnimatingPlayerEntry OverlayedPlayerEntry { get; set; }

    public void Prepare() {
      dummyEntryInstantiator.DestroyObject();
      dummyEntry = null;
      entryContainer.vertical = false;
      // Read before Contract zeroes the after entry's height, because GetEntryPosition divides by
      // it.
      entryHeight = AfterEntry.GetComponent<LayoutElement>().minHeight;
      // The after entry starts collapsed and transparent so the overlay can travel to it.
      AfterEntry.Contract();
      AfterEntry.Hide();

      // If no before entry exists, then we need to set the overlayed dummy height
      // to the height of the overlayed entry and remove the overlayed entry size.
      if (BeforeEntry == null) {
        dummyEntry = dummyEntryInstantiator.Instantiate<LayoutElement>();
        dummyEntry.minHeight = OverlayedPlayerEntry.GetComponent<LayoutElement>().minHeight;
        OverlayedPlayerEntry.SetPosition(dummyEntry.transform as RectTransform);
        entryContainer.verticalNormalizedPosition = 0.0f;
      } else {
        OverlayedPlayerEntry.SetPosition(BeforeEntry.GetComponent<RectTransform>());
        BeforeEntry.Hide();
        // Uses the before entry's index among active siblings to start the view on its old
        // position.
        entryContainer.verticalNormalizedPosition = GetEntryPosition(BeforeEntry.GetIndex());
      }
    }

    public void Animate() {
      animations = new Queue<UnityAction>();
      animations.Enqueue(ScrollUpToAfterEntry);
      animations.Enqueue(SendOverlayedEntryToAfterEntry);
      animations.Enqueue(ExpandAndContractAfterAndBeforeEntries);
      animations.Enqueue(PopInOverlayedEntry);
      animations.Enqueue(SwapVisibilityOfAfterAndOverlayedEntries);
      // AllowScrolling is last and does not call Consume, so the queue ends there.
      animations.Enqueue(AllowScrolling);
      animations.Consume();
    }      

    void SwapVisibilityOfAfterAndOverlayedEntries() {
      // Waits half a second, then replaces the overlay with the real after entry and moves to the
      // next step.
      this.Schedule(0.5f, () => {
        OverlayedPlayerEntry.Disable();
        AfterEntry.Show();
        animations.Consume();
      });
    }

    void AllowScrolling() {
      entryContainer.vertical = true;
    }

    /// <summary>
    /// Maps an entry index to a ScrollRect vertical position, where 1 is the top. Entries that fit
    /// in the first screen return 1; later ones step down by 1 / activeChildCount per index.
    /// Example: a viewport of 500 and an entry height of 100 give capacity 5, so index 3 returns 1.
    /// Index 10 with 20 active children returns 0.5, or 0.6 with centralize and
    /// offsetCentralizePosition 2.
    /// </summary>
    float GetEntryPosition(int entryIndex, bool centralize = false) {
      var viewportCapacity = entryContainer.viewport.rect.height / entryHeight;
      
      if (entryIndex < viewportCapacity) {
        return 1.0f;
      }

      int centralizeMultiplier = centralize ? entryIndex - offsetCentralizePosition : entryIndex;

      var activeChildCount = (float)entryContainer.content.GetActiveChildCount();
      var oneEntryPercent = 1.0f / activeChildCount;
      return 1.0f - (centralizeMultiplier * oneEntryPercent);
    }
  }
}
