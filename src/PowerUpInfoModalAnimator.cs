/*
 * Runs the power-up info animation through an Animator trigger named after the PowerUpType.
 * Helpers write the power-up name into several labels, and set or tween a displayed question
 * price.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Model;

public class PowerUpInfoModalAnimator : MonoBehaviour {

	[SerializeField] Animator animator;
	[SerializeField] Text questionPriceText;
	[SerializeField] int initialQuestionPrice;
	[SerializeField] float questionPriceTweenTime;
	[SerializeField] List<Text> powerUpNames;

	public void BeginAnimation(PowerUpType type) {
		gameObject.SetActive(true);
		// The trigger string is the enum member's name, so the Animator controller needs a trigger
		// with exactly that name for each type.
		animator.SetTrigger(type.ToString());
	}

	void SetPowerUpNames(PowerUpType type) {
		foreach (Text nameText in powerUpNames) {
			nameText.text = type.Name();
		}
	}

	void TweenQuestionPriceForDoubler() {
		// Counts the label up from the initial price to twice that over questionPriceTweenTime,
		// for example from 50 to 100.
		LeanTweenHelper.TweenCount(questionPriceText, initialQuestionPrice, initialQuestionPrice * 2, questionPriceTweenTime, val => val.ToString());
	}

	void ResetQuestionPrice() {
		questionPriceText.text = initialQuestionPrice.ToString();
	}
}
