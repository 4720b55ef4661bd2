/*
 * Shows the help modal by activating its game object and binding the close button to the Close
 * entry of the actions map, which must be present or the dictionary lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;

public class HelpModal : Modal<string> {
  [SerializeField] private JButton cancelButton;

  public override void Show(string obj, Dictionary<ModalAction, UnityAction> actions) {
    gameObject.SetActive(true);
    CloseButton.SetAction(actions[ModalAction.Close]);
  }
}
