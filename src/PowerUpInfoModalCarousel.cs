/*
 * Shows several power-up info pages side by side in a horizontal layout and pages between them by
 * tweening the layout's left padding. Show resets state, fills one panel and one indicator per
 * distinct type, then wires the arrow buttons. SwitchPage moves the page index, and UpdatePage
 * slides the row and refreshes the indicator when the tween ends. The close button pops out during
 * each slide.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Model;
using Utilities;

public class PowerUpInfoModalCarousel : Modal<List<PowerUpType>> {

	[SerializeField] List<PowerUpInfoModal> modalPanels;
	[SerializeField] JButton incrementPageButton;
	[SerializeField] JButton decrementPageButton;
	[SerializeField] List<PageIndicator> pageIndicators;
	[SerializeField] HorizontalLayoutGroup horizontalLayout;
	[SerializeField] float pageSpacingDistance;
	[SerializeField] float pageTransitionTime;

	int page;
	/// <summary>
	/// Set while a slide tween runs and cleared in its completion callback, so taps during a slide
	/// are ignored.
	/// </summary>
	bool transitioning;
	int totalPages;

	public override void Show(List<PowerUpType> powerUpTypes, Dictionary<ModalAction, UnityEngine.Events.UnityAction> actions) {
		Reset();
		gameObject.SetActive(true);
		// Duplicates are dropped, keeping first-seen order. The number of distinct types must not
		// exceed modalPanels or pageIndicators, since both are indexed by position.
		var distinctPowerUpTypes = powerUpTypes.DistinctPreservingOrder();
		totalPages = distinctPowerUpTypes.Count;
		var i = 0;

		foreach (PowerUpType type in distinctPowerUpTypes) {
			modalPanels[i].Show(type, actions);
			pageIndicators[i].gameObject.SetActive(true);
			i++;
		}

		incrementPageButton.SetAction(() => SwitchPage(true));
		decrementPageButton.SetAction(() => SwitchPage(false));
		UpdatePageIndicator();
		UpdatePageButtons();
		CloseButton.SetAction(actions[ModalAction.Close]);
	}

	void SwitchPage(bool increment) {
		if (transitioning) { return; }

		// At the first or last page the request is ignored, but the buttons are still refreshed
		// below.
		if (increment && page < (totalPages - 1)) {
			page++;
			transitioning = true;
			UpdatePage(increment: true);
		} else if (!increment && page > 0) {
			page--;
			transitioning = true;
			UpdatePage(increment: false);
		}

		UpdatePageButtons();
	}

	void Reset()	{
		for (int i = 0; i < modalPanels.Count; i++) { modalPanels[i].WhenHidden(); }
		for (int i = 0; i < pageIndicators.Count; i++) { pageIndicators[i].gameObject.SetActive(false); }

		transitioning = false;
		page = 0;
		// Zero padding puts page 0 in view; after sliding, page n sits at a left padding of -n *
		// pageSpacingDistance.
		horizontalLayout.padding = new RectOffset(0, 0, 0, 0);
	}

	void UpdatePageButtons() {
		decrementPageButton.gameObject.SetActive(page != 0);
		incrementPageButton.gameObject.SetActive(page < (totalPages - 1));
	}

	void UpdatePage(bool increment) {
		// Moving forward shifts the row left. With pageSpacingDistance 800, going from page 0 to
		// page 1 tweens padding.left from 0 to -800, and going back returns it to 0.
		var oneOrNegativeOne = increment ? -1 : 1;

		LeanTween.value(gameObject, val => {
			// A new RectOffset is assigned rather than changing padding in place, so the layout
			// group's setter sees the change and rebuilds.
			var paddingValue = new RectOffset(horizontalLayout.padding.left, horizontalLayout.padding.right, horizontalLayout.padding.top, horizontalLayout.padding.bottom);
			paddingValue.left = (int)val;
			horizontalLayout.padding = paddingValue;
		}, horizontalLayout.padding.left, horizontalLayout.padding.left + (oneOrNegativeOne * pageSpacingDistance), pageTransitionTime)
		.setEase(LeanTweenType.easeInOutSine)
		.setOnComplete(() => {
			// The indicator only moves once the slide has finished.
			UpdatePageIndicator();
			transitioning = false;
		});

		PopOutCloseButtonDuringPageTransition();
	}

	void UpdatePageIndicator() {
		foreach (var indicator in pageIndicators) {
			indicator.SetFill(filled: false);
		}

		pageIndicators[page].SetFill(filled: true);
	}

	LTDescr PopOutCloseButtonDuringPageTransition() {
		// The close button grows to 1.2 and fades out over the first half of the slide, then
		// returns to full size and opacity over the second half. With pageTransitionTime 0.6, both
		// halves last 0.3 s.
		var popOutTime = pageTransitionTime / 2.0f;
		LeanTween.scale(CloseButton.gameObject, new Vector3(1.2f, 1.2f, 1.2f), popOutTime);
		LeanTweenHelper.ImageAlpha(CloseButton.GetComponent<Image>(), 0.0f, popOutTime);
		LeanTween.scale(CloseButton.gameObject, Vector3.one, popOutTime).setDelay(pageTransitionTime - popOutTime);
		return LeanTweenHelper.ImageAlpha(CloseButton.GetComponent<Image>(), 1.0f, popOutTime).setDelay(pageTransitionTime - popOutTime);
	}
}
