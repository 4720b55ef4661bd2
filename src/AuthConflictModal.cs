/*
 * Shows two accounts side by side so the player can choose which one to keep when a sign-in
 * conflicts with the current account. Initialize must run first: it stores the conflict data and
 * the three callbacks, and builds a ButtonRegistry over the three buttons. OnOpen then fills one
 * column from data.OriginalUser and the other from data.OtherUser, and binds each button to its
 * stored callback. ImmediatelyOnClose strips those bindings through the registry, so each open
 * binds the buttons again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AuthConflictModal : MonoBehaviour, IAnimatableModal
{
    [SerializeField]
    private Text currentAccountUserName;
    [SerializeField]
    private Text currentAccountLevel;
    [SerializeField]
    private Text currentAccountSoftCurrency;
    [SerializeField]
    private Text currentAccountHardCurrency;
    [SerializeField]
    private Text currentAccountStageName;
    [SerializeField]
    private Image currentAccountStageImage;
    [SerializeField]
    private Image currentAccountUserAvatar;

    [SerializeField]
    private Text otherAccountUserName;
    [SerializeField]
    private Text otherAccountLevel;
    [SerializeField]
    private Text otherAccountSoftCurrency;
    [SerializeField]
    private Text otherAccountHardCurrency;
    [SerializeField]
    private Text otherAccountStageName;
    [SerializeField]
    private Image otherAccountStageImage;
    [SerializeField]
    private Image otherAccountUserAvatar;

    [SerializeField]
    private JButton keepCurrentAccountButton;
    [SerializeField]
    private JButton signInToOtherAccountButton;
    [SerializeField]
    private JButton cancelButton;

    [SerializeField]
    private ModalContentAnimator animator;
    /// <summary>
    /// Maximum name length passed to TextFormatter.Truncate for both name labels.
    /// </summary>
    [SerializeField]
    private int numCharactersAllowedInName;

    private ButtonRegistry buttonRegistry;

    /// <summary>
    /// Both Populate methods read this, so Initialize has to run before OnOpen.
    /// </summary>
    private AuthConflictData data;
    private IModalCloseAction cancel;
    private UnityAction keepCurrent;
    private UnityAction signInToOther;

    public bool HideWhenOtherModalShowsOnTop
    {
        get { return true; }
    }

    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public ModalContentAnimator Animator
    {
        get { return animator; }
    }

    public void OnOpen()
    {
        PopulateCurrentAccountInfo();
        PopulateOtherAccountInfo();

        keepCurrentAccountButton.SetAction(keepCurrent);
        signInToOtherAccountButton.SetAction(signInToOther);
        // cancel is bound through its Invoke method here, so Initialize must already have stored a
        // non-null IModalCloseAction.
        cancelButton.SetAction(cancel.Invoke);
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
    }

    public void ImmediatelyOnClose()
    {
        // Clears the actions OnOpen set on all three buttons. buttonRegistry is created in
        // Initialize, so this also depends on Initialize having run.
        buttonRegistry.RemoveActions();
    }

    public void Initialize(AuthConflictData data, IModalCloseAction cancel, UnityAction keepCurrent, UnityAction signInToOther)
    {
        this.data = data;
        this.cancel = cancel;
        this.signInToOther = signInToOther;
        this.keepCurrent = keepCurrent;

        buttonRegistry = new ButtonRegistry(keepCurrentAccountButton, signInToOtherAccountButton, cancelButton);
    }

    private void PopulateCurrentAccountInfo()
    {
        currentAccountUserName.text = TextFormatter.Truncate(data.OriginalUser.Name, numCharactersAllowedInName);
        currentAccountLevel.text = TranslationStore.GetTranslation("level_interpolate", data.OriginalUser.Level);
        currentAccountSoftCurrency.text = TextFormatter.Cash(data.OriginalUser.SoftCurrency);
        currentAccountHardCurrency.text = TextFormatter.Cash(data.OriginalUser.HardCurrency);

        // The stage shown is the last one unlocked at the account's level, so two accounts at the
        // same level show the same stage.
        var currentStage = StageStore.LastUnlockedStage(data.OriginalUser.Level);
        currentAccountStageName.text = currentStage.Name;
        currentAccountStageImage.sprite = currentStage.Icon();

        // The current account's avatar comes from the texture already held on OriginalUser. The
        // other account's avatar is fetched instead.
        currentAccountUserAvatar.sprite = Gilbert.SpriteFromTexture2D(data.OriginalUser.Avatar);
    }

    private void PopulateOtherAccountInfo()
    {
        // When the other account has no name, the current account's name is shown in its place.
        otherAccountUserName.text = TextFormatter.Truncate(data.OtherUser.Name ?? data.OriginalUser.Name, numCharactersAllowedInName);
        otherAccountLevel.text = TranslationStore.GetTranslation("level_interpolate", data.OtherUser.Level);
        otherAccountSoftCurrency.text = TextFormatter.Cash(data.OtherUser.SoftCurrency);
        otherAccountHardCurrency.text = TextFormatter.Cash(data.OtherUser.HardCurrency);

        var otherStage = StageStore.LastUnlockedStage(data.OtherUser.Level);
        otherAccountStageName.text = otherStage.Name;
        otherAccountStageImage.sprite = otherStage.Icon();

        // The other avatar is fetched by Facebook id and written into otherAccountUserAvatar by
        // the extension method, rather than read from a texture on OtherUser.
        this.FetchAndPopulateAvatarFromFacebook(data.OtherUser.FacebookId, otherAccountUserAvatar);
    }
}
