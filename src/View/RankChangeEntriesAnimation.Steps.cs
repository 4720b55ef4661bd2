using UnityEngine;
using UnityEngine.UI;

namespace View {
  /// <summary>
  /// The steps of the rank-change animation: scroll to the new rank, fly the player's row there,
  /// open a gap at the new rank while closing the old one, and pop the row in. Each step starts the
  /// next through animations.Consume when it ends.
  /// </summary>
  public partial class RankChangeEntriesAnimation {

    /// <summary>
    /// Scrolls the list so that the new rank sits in the middle of the view. The time grows with
    /// the distance scrolled (scrollTimeMultiplier seconds for the whole list).
    /// </summary>
    void ScrollUpToAfterEntry() {
      var from = entryContainer.verticalNormalizedPosition;
      var to = Mathf.Clamp01(GetEntryPosition(AfterEntry.GetIndex(), true));
      var time = Mathf.Abs(to - from) * scrollTimeMultiplier;

      if (time <= 0f) {
        entryContainer.verticalNormalizedPosition = to;
        animations.Consume();
        return;
      }

      LeanTween.value(entryContainer.gameObject, val => {
        entryContainer.verticalNormalizedPosition = val;
      }, from, to, time)
      .setEase(LeanTweenType.easeInOutCubic)
      .setOnComplete(() => animations.Consume());
    }

    /// <summary>
    /// Moves the player's row from its old place onto the (still closed) row of the new rank,
    /// counting score, rank and level up on the way.
    /// </summary>
    void SendOverlayedEntryToAfterEntry() {
      OverlayedPlayerEntry.GoTo(AfterEntry.GetComponent<RectTransform>())
        .setOnComplete(() => animations.Consume());
    }

    /// <summary>
    /// Opens the row of the new rank while the old one closes; without an old rank the spacer
    /// that stood in for it closes instead. Continues when the new row is open.
    /// </summary>
    void ExpandAndContractAfterAndBeforeEntries() {
      if (BeforeEntry != null) {
        BeforeEntry.AnimateContract();
      } else if (dummyEntry != null) {
        var spacer = dummyEntry;
        LeanTween.value(spacer.gameObject, val => {
          spacer.minHeight = val;
        }, spacer.minHeight, 0.0f, RankChangePlayerEntry.ANIMATION_TIME)
        .setEase(LeanTweenType.easeInQuad);
      }

      AfterEntry.AnimateExpand(() => animations.Consume());
    }

    /// <summary>
    /// The player's row flashes and bounces in its new place.
    /// </summary>
    void PopInOverlayedEntry() {
      OverlayedPlayerEntry.PopIn()
        .setOnComplete(() => animations.Consume());
    }
  }
}
