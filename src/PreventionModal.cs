/*
 * Displays a fixed prevention panel; showing it only activates the game object.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;

public class PreventionModal : Modal<string> {

	public override void Show(string obj, Dictionary<Utilities.ModalAction, UnityEngine.Events.UnityAction> actions) {
		gameObject.SetActive(true);
	}
}
