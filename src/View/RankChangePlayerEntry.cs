/*
 * Wraps a leaderboard row so the rank-change animation can fade it through a CanvasGroup it adds
 * itself. It collapses or expands the row by tweening the LayoutElement's minimum height between
 * zero and the height captured in Awake. GetIndex gives the row's position among active siblings,
 * which is used for scrolling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Model;

namespace View {
  [RequireComponent(typeof(LeaderboardEntry))]
  [RequireComponent(typeof(LayoutElement))]
  public class RankChangePlayerEntry : MonoBehaviour {
    
    public const float ANIMATION_TIME = 0.5f;

    CanvasGroup canvasGroup;
    LayoutElement layout;
    /// <summary>
    /// Captured once in Awake, so a later Contract does not change the height AnimateExpand returns
    /// to.
    /// </summary>
    float originalHeight;

    public LeaderboardEntry Entry { get; set; }

    public void Show() {
	    canvasGroup.alpha = 1.0f;
    }

    /// <summary>
    /// Grows from zero to the original height over half a second, then calls onComplete.
    /// </summary>
    public void AnimateExpand(UnityAction onComplete) {
	    LeanTween.value(gameObject, val => {
        layout.minHeight = val;
	    }, 0.0f, originalHeight, ANIMATION_TIME)
	    .setOnComplete(() => onComplete())
	    .setEase(LeanTweenType.easeInQuad);
    }

    /// <summary>
    /// Ends with the row collapsed and transparent.
    /// </summary>
    public void AnimateContract() {
	    LeanTween.value(gameObject, val => {
        layout.minHeight = val;
	    }, originalHeight, 0.0f, ANIMATION_TIME)
	    .setOnComplete(() => Hide())
	    .setEase(LeanTweenType.easeInQuad);
    }

    public void Contract() {
      layout.minHeight = 0.0f;
    }

    public void Hide() {
      canvasGroup.alpha = 0.0f;
    }

    public void Disable() {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts only active siblings before this one: with siblings [active, inactive, this], it
    /// returns 1.
    /// </summary>
    public int GetIndex() {
      int i = 0;

      foreach (Transform t in transform.parent) {
        if (t == transform) {
          return i;
        }

        if (t.gameObject.activeSelf) {
          i++;
        }
      }

      return -1;
    }

    void Awake() {
      Entry = GetComponent<LeaderboardEntry>();
      layout = GetComponent<LayoutElement>();
      originalHeight = layout.minHeight;
      canvasGroup = gameObject.AddComponent<CanvasGroup>();
    }
  }
}
