/*
 * Shows a blocking progress panel with a translated title and optional character art. It becomes
 * undismissable every time it is shown, until MakeDismissable is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ProcessingModal : Modal<ModalData> {
	[SerializeField] Image valrovan;
	[SerializeField] Text title;

	public override Modal.DismissabilityType Dismissability { get; set; }

	public override void Show(ModalData obj, Dictionary<Utilities.ModalAction, UnityEngine.Events.UnityAction> actions) {
		gameObject.SetActive(true);
		Dismissability = DismissabilityType.NotDismissable;

		// The art image may be unassigned; the title text must be assigned.
		if (valrovan != null) {
			valrovan.sprite = obj.Emotion.Sprite();
		}

		title.text = obj.Title.Translate();
	}

	public void MakeDismissable() {
		Dismissability = DismissabilityType.Dismissable;
	}
}
