/*
 * Confirmation modal driven through the IModal callbacks. Initialize stores the data and the OK
 * and cancel close actions, OnOpen fills the texts and image and binds the buttons, and
 * ImmediatelyOnClose clears them. Initialize must run before OnOpen or ImmediatelyOnClose, since
 * both use what it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewConfirmationModal : MonoBehaviour, IAnimatableModal, IModal
{
    [SerializeField]
    private Text description;
    [SerializeField]
    private JButton actionButton;
    [SerializeField]
    private JButton[] cancelButtons;
    [SerializeField]
    private Text actionButtonText;
    [SerializeField]
    private Image valrovanImage;
    [SerializeField]
    private ModalContentAnimator animator;

    private ModalData data;
    private IModalCloseAction cancelAction;
    private IModalCloseAction okAction;
    private ButtonRegistry buttonRegistry;


    public bool HideWhenOtherModalShowsOnTop { get { return false; } }
    /// <summary>
    /// Always Dismissable, and it never hides when another modal opens over it.
    /// </summary>
    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public ModalContentAnimator Animator { get { return animator; } }

    public void OnOpen()
    {
        description.text = data.Description.Translate();
        actionButtonText.text = data.ActionButtonText.Translate();
        actionButton.SetAction(okAction.Invoke);
        foreach (JButton cancelButton in cancelButtons)
        {
            // Every cancel button shares the one cancel action.
            cancelButton.SetAction(cancelAction.Invoke);
        }
        valrovanImage.sprite = data.Emotion.Sprite();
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

    public void Initialize(ModalData data,
        IModalCloseAction okAction,
        IModalCloseAction cancelAction)
    {
        this.data = data;
        this.cancelAction = cancelAction;
        this.okAction = okAction;
        // A fresh registry is made on each Initialize, covering the action button and every cancel
        // button.
        buttonRegistry = new ButtonRegistry(actionButton, cancelButtons);
    }
}
