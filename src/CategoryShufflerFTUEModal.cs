/*
 * Activates the modal and binds its close button to the Close action. The object argument is
 * ignored, and a missing Close key throws.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using Utilities;

public class CategoryShufflerFTUEModal : Modal<object> 
{
    public override void Show(object obj, Dictionary<ModalAction, UnityAction> actions)
    {
        gameObject.SetActive(true);
        CloseButton.SetAction(actions[ModalAction.Close]);
    }
}
