/*
 * Fills one power-up info page from a PowerUpType. The name, description and icon come from the
 * type, the character art is set to a fixed pointing emotion, and then the animator starts with
 * the same type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Model;
using Utilities;

public class PowerUpInfoModal : Modal<PowerUpType> {

	const ValrovanEmotion VALROVAN_EMOTION = ValrovanEmotion.PointingBlueTie;
	[SerializeField] Text name;
	[SerializeField] Text description;
	[SerializeField] Image icon;
	[SerializeField] PowerUpInfoModalAnimator powerUpInfoModalAnimator;
	[SerializeField] Image valrovan;

	public override void Show(PowerUpType type, Dictionary<ModalAction, UnityEngine.Events.UnityAction> actions) {
		name.text = type.Name();
		description.text = type.Description();
		icon.sprite = type.Icon();
		valrovan.sprite = ValrovanEmotion.PointingBlueTie.Sprite();
		gameObject.SetActive(true);
		powerUpInfoModalAnimator.BeginAnimation(type);

		// The close button is wired only when one is assigned, and then actions must contain a
		// Close entry.
		if (CloseButton != null) {
			CloseButton.SetAction(actions[ModalAction.Close]);
		}
	}
}
