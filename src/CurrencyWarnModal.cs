/*
 * Shows the warning that a currency can't be afforded. Show makes the content canvas group
 * transparent, activates the modal, and turns on the soft-currency icon, the hard-currency icon or
 * neither, depending on the data's currency. It then shows the data's objects, sets the translated
 * description and binds the store and close buttons to the caller's actions.
 */
using Utilities;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
public class CurrencyWarnModal : Modal<CurrencyWarnModalData>
{
    #region Variables

    [SerializeField]
    private Image valrovan;

    [SerializeField]
    private CanvasGroup contentCanvasGroup;

    [SerializeField]
    private JButton storeButton;

    [SerializeField]
    private Image softCurrencyIcon;

    [SerializeField]
    private Image hardCurrencyIcon;

    [SerializeField]
    private Text thingThatCantBeAfforded;
    #endregion

    #region Public Methods

    public override void Show(CurrencyWarnModalData obj, Dictionary<ModalAction, UnityAction> actions)
    {
        contentCanvasGroup.alpha = 0;
        gameObject.SetActive(true);

        softCurrencyIcon.gameObject.SetActive(obj.Currency == CurrencyWarnModalCurrency.Soft);
        hardCurrencyIcon.gameObject.SetActive(obj.Currency == CurrencyWarnModalCurrency.Hard);

        ShowObjects(obj.ObjectsToShow, null, null);

        thingThatCantBeAfforded.text = obj.Description.Translate();

        // Both Generic and Close must be keys in actions; a missing key throws
        // KeyNotFoundException before any button is bound.
        storeButton.SetAction(actions[ModalAction.Generic]);
        CloseButton.SetAction(actions[ModalAction.Close]);
    }

    #endregion
}
