/*
 * Shows a dismissable connection-error modal that hides when another modal opens on top.
 * Initialize stores the title and emotion data, the support and close actions, and a
 * ButtonRegistry over every button, and it must run before OnOpen, which reads all of them. OnOpen
 * translates the title, binds the buttons and picks the character sprite. ImmediatelyOnClose
 * strips the button actions through the registry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionErrorModal : MonoBehaviour, IAnimatableModal
{
    [SerializeField]
    private Text title;

    [SerializeField]
    private Image valrovan;

    [SerializeField]
    private ModalContentAnimator animator;

    [SerializeField]
    private JButton supportButton;

    [SerializeField]
    private JButton[] closeButtons;

    private ModalData data;
    private ButtonRegistry buttonRegistry;
    private IModalCloseAction supportAction;
    private IModalCloseAction closeAction;

    public bool HideWhenOtherModalShowsOnTop
    {
        get
        {
            return true;
        }
    }

    public NewDismissability Dismissability
    {
        get
        {
            return NewDismissability.Dismissable;
        }
    }

    public ModalContentAnimator Animator
    {
        get
        {
            return animator;
        }
    }

    #region IModal Methods

    public void OnOpen()
    {
        title.text = data.Title.Translate();

        supportButton.SetAction(supportAction.Invoke);
        foreach(var button in closeButtons)
        {
            button.SetAction(closeAction.Invoke);
        }

        // The character image is optional; when it is unassigned, the emotion in the data is
        // ignored.
        if (valrovan != null)
        {
            // ValrovanEmotion.None falls back to the OhWell sprite so the image is never left
            // without a sprite.
            var emotion = data.Emotion == ValrovanEmotion.None;
            valrovan.sprite = emotion ? ValrovanEmotion.OhWell.Sprite() : data.Emotion.Sprite();
        }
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

    #endregion

    #region Other Public Methods

    public void Initialize(ModalData data, IModalCloseAction supportAction, IModalCloseAction closeAction)
    {
        this.data = data;
        this.supportAction = supportAction;
        this.closeAction = closeAction;

        // The registry wraps the same buttons that OnOpen binds, so ImmediatelyOnClose can clear
        // all of their actions at once.
        buttonRegistry = new ButtonRegistry(supportButton, closeButtons);
    }
    #endregion

}
