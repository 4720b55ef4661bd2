/*
 * Shows the player's level and soft currency held on the device beside the level and soft currency
 * downloaded through RemoteDataStore, and offers one button to keep each side. Initialize must run
 * before OnOpen or ImmediatelyOnClose, because it stores the user and both callbacks and creates
 * the button registry they use. The modal reports itself as not dismissable and stays up when
 * another modal opens on top.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RemoteDataConflictModal : MonoBehaviour, IAnimatableModal
{
    [SerializeField] private Text deviceLevel;
    [SerializeField] private Text deviceSoftCurrency;
    [SerializeField] private Text cloudLevel;
    [SerializeField] private Text cloudSoftCurrency;
    [SerializeField] private JButton keepDeviceButton;
    [SerializeField] private JButton keepCloudButton;

    [SerializeField] private ModalContentAnimator animator;

    private User user;

    public bool HideWhenOtherModalShowsOnTop { get { return false; } }
    public NewDismissability Dismissability { get { return NewDismissability.NotDismissable; } }
    public ModalContentAnimator Animator { get { return animator; } }

    public void OnOpen()
    {
        // Device side: the level comes from the User given to Initialize and the currency from
        // PlayerItemStore.
        deviceLevel.text = TranslationStore.GetTranslation("level_interpolate", new object[] {user.Level});
        deviceSoftCurrency.text = TextFormatter.Cash(PlayerItemStore.Get("soft_currency").Quantity);

        // Cloud side: both values are read from the downloaded data in RemoteDataStore, not from
        // the User.
        cloudLevel.text = TranslationStore.GetTranslation("level_interpolate", new object[] {RemoteDataStore.DownloadedUserLevel});
        cloudSoftCurrency.text = TextFormatter.Cash(RemoteDataStore.DownloadedItemQuantity("soft_currency"));
        
        // The callbacks from Initialize are bound again on every open, after ImmediatelyOnClose
        // has cleared them.
        keepDeviceButton.SetAction(keepDeviceAction.Invoke);
        keepCloudButton.SetAction(keepCloudAction);
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
    }

    public void ImmediatelyOnClose()
    {
        // Clears both buttons through the registry created in Initialize.
        buttonRegistry.RemoveActions();
    }

    private ButtonRegistry buttonRegistry;
    private UnityAction keepDeviceAction;
    private UnityAction keepCloudAction;

    public void Initialize(User user, UnityAction keepDeviceAction, UnityAction keepCloudAction)
    {
        this.user = user;
        this.keepDeviceAction = keepDeviceAction;
        this.keepCloudAction = keepCloudAction;

        buttonRegistry = new ButtonRegistry(new [] { keepDeviceButton, keepCloudButton });
    }
}
