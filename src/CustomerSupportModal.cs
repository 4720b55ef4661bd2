/*
 * Shows a dismissable support modal with buttons to clear data, contact support and close, plus a
 * list of troubleshooting cells. Initialize stores the three actions and registers the buttons,
 * and it must run before OnOpen. On each open, OnOpen binds the buttons and rebuilds the cells
 * from three values in a fixed order: version, user id and device model. Any value that isn't
 * available is shown as the translated "na" text. ImmediatelyOnClose strips the button actions
 * through the registry.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

public class CustomerSupportModal : MonoBehaviour, IAnimatableModal
{
    #region Variables

    [SerializeField]
    private MultiPrefabInstantiator troubleshootingCellPrefabber;

    [SerializeField]
    private JButton clearDataButton;

    [SerializeField]
    private JButton contactUsButton;

    [SerializeField]
    private JButton closeButton;

    [SerializeField]
    private ModalContentAnimator animator;

    private ButtonRegistry buttonRegistry;

    private IModalCloseAction closeAction;
    private IModalCloseAction contactAction;
    private UnityAction clearDataAction;

    public NewDismissability Dismissability
    {
        get
        {
            return NewDismissability.Dismissable;
        }
    }

    public bool HideWhenOtherModalShowsOnTop
    {
        get
        {
            return true;
        }
    }

    public ModalContentAnimator Animator
    {
        get
        {
            return animator;
        }
    }
    #endregion

    #region Public Methods

    public void OnOpen()
    {
        closeButton.SetAction(closeAction.Invoke);
        contactUsButton.SetAction(contactAction.Invoke);
        // The clear-data action is a plain UnityAction passed straight to the button, while the
        // other two buttons call IModalCloseAction.Invoke.
        clearDataButton.SetAction(clearDataAction);

        InitializeTroubleshootingCells();
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
    }

    public void ImmediatelyOnClose()
    {
        buttonRegistry.RemoveActions();
    }

    public void Initialize(IModalCloseAction contactAction, UnityAction clearDataAction, IModalCloseAction closeAction)
    {
        this.closeAction = closeAction;
        this.contactAction = contactAction;
        this.clearDataAction = clearDataAction;

        buttonRegistry = new ButtonRegistry(clearDataButton, contactUsButton, closeButton);
    }

    private void InitializeTroubleshootingCells()
    {
        // Old cells are destroyed first, so reopening the modal doesn't pile up duplicate rows.
        troubleshootingCellPrefabber.DestroyAllObjects();

        foreach(var troubleshootingData in GetTroubleshootingInfo())
        {
            var cell = troubleshootingCellPrefabber.InstantiateOneOfMany<TroubleshootingInfoCell>();
            cell.Initialize(troubleshootingData);
        }
    }

    private List<TroubleshootingInfoCell.TroubleshootingCellData> GetTroubleshootingInfo()
    {
        // The list order here sets the on-screen order of the cells.
        return new List<TroubleshootingInfoCell.TroubleshootingCellData>()
        {
            GetVersionInfo(), GetUserId(), GetDeviceInfo()
        };
    }

    private TroubleshootingInfoCell.TroubleshootingCellData GetVersionInfo()
    {
        // Starts as the translated "na" text, which stays in place, unparenthesized, when no
        // reference data is loaded.
        string refDataVersion = TranslationStore.GetTranslation("na");
        var refData = ReferenceDataStore.RefData;

        if (refData != null)
        {
            // Appends the iteration only when there is one: version 12 with iteration 4 gives
            // "12.4", and without an iteration it gives "12". The result is then passed to
            // TextFormatter.Parenthesize.
            refDataVersion = refData.ReferenceDataIteration.HasValue ?
                string.Join(".", new string[] { refData.ReferenceDataVersion.ToString(), refData.ReferenceDataIteration.Value.ToString() }) :
                refData.ReferenceDataVersion.ToString();

            refDataVersion = TextFormatter.Parenthesize(refDataVersion);
        }

        // The shown value is the app version, a space, and then the reference-data part.
        return new TroubleshootingInfoCell.TroubleshootingCellData(TranslationStore.GetTranslation("customer_support_modal.troubleshooting_info.version"), Application.version + " " + refDataVersion);
    }

    private TroubleshootingInfoCell.TroubleshootingCellData GetUserId()
    {
        User user = Valrovan.Instance.User;
        string userId = TranslationStore.GetTranslation("na");

        // A missing user or an id of 0 or below shows "na" instead of a number.
        if (user != null && user.Id > 0)
        {
            userId = user.Id.ToString();
        }

        return new TroubleshootingInfoCell.TroubleshootingCellData(TranslationStore.GetTranslation("customer_support_modal.troubleshooting_info.user_id"), userId);
    }

    private TroubleshootingInfoCell.TroubleshootingCellData GetDeviceInfo()
    {
        return new TroubleshootingInfoCell.TroubleshootingCellData(TranslationStore.GetTranslation("customer_support_modal.troubleshooting_info.device_model"), SystemInfo.deviceModel);
    }
    #endregion
}
