/*
 * Shows a notice that can't be dismissed, has one button, and stays visible when another modal
 * opens on top. Initialize stores the submit action and wraps the button in a ButtonRegistry.
 * OnOpen binds the action, and ImmediatelyOnClose clears it through the registry. Both therefore
 * need Initialize to have run first.
 */
using UnityEngine;
using UnityEngine.Events;

public class DataClearedModal : MonoBehaviour, IAnimatableModal
{
    #region Variables

    [SerializeField]
    private JButton button;

    [SerializeField]
    private ModalContentAnimator animator;

    private UnityAction onSubmit;
    private ButtonRegistry buttonRegistry;

    public bool HideWhenOtherModalShowsOnTop
    {
        get
        {
            return false;
        }
    }

    public NewDismissability Dismissability
    {
        get
        {
            return NewDismissability.NotDismissable;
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
        button.SetAction(onSubmit);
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

    public void Initialize(UnityAction onSubmit)
    {
        this.onSubmit = onSubmit;
        buttonRegistry = new ButtonRegistry(button);
    }

    #endregion
}
