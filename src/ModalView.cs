/*
 * Keeps a stack of Modal instances and shows, stacks and hides them. ShowModal hides a
 * non-stacking top modal, pushes the new one, fills in default Submit and Close actions and hands
 * them to the modal's typed Show. The hide methods check Dismissability and remove the modal from
 * the stack. An optional BeforeHideAction can delay the hide before it runs. After that, the next
 * modal down is shown, or the view is deactivated once the stack is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class ModalView : MonoBehaviour
{
    [SerializeField]
    private Canvas canvas;

    private Stack<Modal> modals = new Stack<Modal>();

    public int NumberOfModalsOnStack
    {
        get { return modals.Count; }
    }

    public int SortOrder
    {
        get { return canvas.sortingOrder; }
    }

    public bool CurrentModalIsFullScreen
    {
        get
        {
            return modals.Count > 0 ? modals.Peek().IsFullScreen : false;
        }
    }

    public void ShowModal<T>(Modal<T> modal, T obj, Dictionary<Utilities.ModalAction, UnityAction> actions = null)
    {
        if (modals.Count > 0)
        {
            Modal previousModal = modals.Peek();
            // A non-stacking top modal is hidden with willReturn true in both branches, so it
            // keeps its button actions; one of the same type is also popped, so closing the new
            // modal won't bring it back.
            if (!previousModal.AllowStacking)
            {
                bool sameModal = true;
                if (previousModal.GetType().Equals(modal.GetType()))
                {
                    sameModal = true;
                    modals.Pop();
                }
                Hide(previousModal, sameModal);
            }
        }

        modals.Push(modal);
        // Default actions are made only when none are passed, and Submit and Close both call
        // HideModal; a passed dictionary that lacks Close has one added to it, which changes the
        // caller's dictionary.
        if (actions == null)
        {
            actions = new Dictionary<Utilities.ModalAction, UnityAction>();
            actions[Utilities.ModalAction.Submit] = () =>
                {
                    HideModal();
                };
        }

        UnityAction closeAction;
        actions.TryGetValue(Utilities.ModalAction.Close, out closeAction);
        if (closeAction == null)
        {
            actions[Utilities.ModalAction.Close] = () =>
                {
                    HideModal();
                };
        }

        UnityAction onHide;
        actions.TryGetValue(Utilities.ModalAction.Hidden, out onHide);
        // With a Hidden action, HideModal uses this HideAction instead; onHide and the
        // continuation run right after Hide returns, which can be before an animated hide
        // finishes.
        if (onHide != null)
        {
            modal.HideAction = (afterHide =>
                {
                    Hide(modal);
                    onHide();
                    afterHide();
                });
        }

        if (modal.OverlayExitButton != null)
        {
            modal.OverlayExitButton.SetAction(actions[Utilities.ModalAction.Close]);
        }

        modal.Show(obj, actions);
    }

    //hides a specific modal if it is currently being shown AND if the modal is dismissable, unless it is forced
    public ModalState HideSpecificModal(Modal modal, bool force = false, UnityAction onComplete = null)
    {
        // Only Dismissable modals are hidden unless force is set, so DismissableOnlyByBackButton
        // also returns NotHideable here.
        if (!modals.Contains(modal)) { return ModalState.NotShowing; }
        if (modal.Dismissability != Modal.DismissabilityType.Dismissable && !force) { return ModalState.NotHideable; }
        // Checked before removal, because only removing the top modal should reveal the one below
        // it.
        bool wasTop = modals.Peek() == modal;
        modals = modals.Without(modal);

        UnityAction whenHidden = () =>
        {
            modal.WhenHidden();
            if (wasTop)
            {
                HideModalViewOrShowPreviousModal();
            }
            onComplete.SafeInvoke();
        };
        // If SafeInvoke reports false, whenHidden runs at once; otherwise BeforeHideAction is left
        // to call it, and this path never plays the content animator.
        if (!modal.BeforeHideAction.SafeInvoke(whenHidden))
        {
            whenHidden();
        }

        return ModalState.SuccessfullyHidden;
    }

    public ModalState CloseModalViaBackButton()
    {
        if (modals.Count > 0)
        {
            Modal result = modals.Peek();
            //close button could be hide, don't want to invoke it in this case
            Modal.DismissabilityType dismissability = result.Dismissability;
            // When a close button exists, the back button presses it for any modal that isn't
            // NotDismissable, so the button's own action decides the outcome; without one, a
            // DismissableOnlyByBackButton modal still hides through HideModal(true).
            if (result.CloseButton != null && dismissability != Modal.DismissabilityType.NotDismissable)
            {
                result.CloseButton.InvokeAction();
                return ModalState.SuccessfullyHidden;
            }
        }
        return HideModal(true);
    }

    public ModalState HideModal(bool fromBackButton = false, UnityAction onComplete = null)
    {
        if (modals.Count > 0)
        {
            Modal.DismissabilityType dismissablility = modals.Peek().Dismissability;
            // Example: a DismissableOnlyByBackButton top modal returns NotHideable from
            // HideModal() but hides with HideModal(true); a NotDismissable one never hides here.
            if (dismissablility == Modal.DismissabilityType.NotDismissable
                || (!fromBackButton && dismissablility == Modal.DismissabilityType.DismissableOnlyByBackButton))
            {
                return ModalState.NotHideable;
            }
            // Popped before hiding so that HideModalViewOrShowPreviousModal sees the next modal as
            // the top.
            Modal result = modals.Pop();
            UnityAction whenHidden = () =>
            {
                if (result.HideAction == null)
                {
                    Hide(result, false, () =>
                    {
                        HideModalViewOrShowPreviousModal();
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    });
                }
                else
                {
                    result.HideAction(() =>
                    {
                        HideModalViewOrShowPreviousModal();
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    });
                }
            };
            if (result.BeforeHideAction != null)
            {
                result.BeforeHideAction(whenHidden);
            }
            else
            {
                whenHidden();
            }

            // SuccessfullyHidden is returned as soon as the hide starts; an animated or delayed
            // hide finishes later, and onComplete marks its end.
            return ModalState.SuccessfullyHidden;
        }
        else
        {
            return ModalState.NotShowing;
        }
    }



    public void HideAllModals()
    {
        // Each modal's WhenHidden runs with willReturn false, with no animation and nothing
        // reshown; result is declared inside the loop, so each closure keeps its own modal.
        while (modals.Count > 0)
        {
            Modal result = modals.Pop();

            UnityAction whenHidden = () => result.WhenHidden();
            if (!result.BeforeHideAction.SafeInvoke(whenHidden))
            {
                result.WhenHidden();
            }
        }
        gameObject.SetActive(false);
    }

    public void Hide(Modal modal, bool willReturn = false, UnityAction onComplete = null)
    {
        // With a content animator, WhenHidden and onComplete wait for the hide animation's
        // callback; without one they run at once.
        if (modal.ContentAnimator != null)
        {
            modal.ContentAnimator.Hide(() =>
            {
                modal.WhenHidden(willReturn);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
        else
        {
            modal.WhenHidden(willReturn);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    private void HideModalViewOrShowPreviousModal()
    {
        if (modals.Count == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            modals.Peek().Show();
        }
    }
}
