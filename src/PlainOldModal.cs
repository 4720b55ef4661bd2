/*
 * A modal with no data or actions; Show ignores both arguments and only activates the GameObject.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using Utilities;

public class PlainOldModal : Modal<object>
{
  public override void Show(object obj, Dictionary<ModalAction, UnityAction> actions)
  {
    gameObject.SetActive(true);
  }
}
