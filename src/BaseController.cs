/*
 * Base controller for scenes: it initializes two singletons in Awake, wraps a ModalView stack with
 * show and hide helpers, and moves between scenes. TransitionToScene first applies pending
 * reference-data and downloaded remote data, forcing a reload if either reports it needs one. It
 * then either forces an app update or fades into the requested scene. The modal helpers ignore a
 * request to open a modal that is already open. The Valrovan and click-anywhere helpers supply
 * ready-made actions that hide the top modal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using RaltaRa;
using Utilities;

public class BaseController : MonoBehaviour
{
  [SerializeField]
  private Transitioner transitioner;

  [SerializeField]
  private ModalView modalView;

  [SerializeField]
  private ValrovanModal valrovanModal;

  [SerializeField]
  private ClickAnywhereModal clickAnywhereModal;

  public bool CurrentModalIsFullScreen { get { return modalView.CurrentModalIsFullScreen; } }

  public Transitioner Transitioner
  {
    get
    {
      return transitioner;
    }
    private set
    {
      transitioner = value;
    }
  }

  public void TransitionToScene(string scene, bool forceSafe = false)
  {
    // True when no user exists yet or the user has just started; this decides how downloaded
    // remote data is applied.
    bool userJustStarted = Valrovan.Instance.User == null || Valrovan.Instance.User.JustStarted;

    bool needsReboot = ReferenceDataUpdater.ApplyPendingUpdate();
    // The non-short-circuit |= makes sure ApplyDownloadData runs even when the reference-data
    // update already asked for a reboot.
    needsReboot |= RemoteDataStore.ApplyDownloadData(userJustStarted);
    if (needsReboot)
    {
      Valrovan.Instance.ForceReload();
    }

    if (UpdateEnforcer.CurrentVersionIsOutOfDate())
    {
      UpdateEnforcer.DoForceUpdate();
    }
    else
    {
      LevelManager.Instance.FadeInToNextLevel(Transitioner, scene);
    }
  }

  public virtual void ShowModal<T>(Modal<T> modal, T obj, System.Collections.Generic.Dictionary<ModalAction, UnityAction> actions = null)
  {
    // IsOpen is set before showing, so a second ShowModal call for the same modal instance does
    // nothing while it is marked open.
    if (modal.IsOpen)
    {
      return;
    }

    modal.IsOpen = true;
    modalView.gameObject.SetActive(true);
    modalView.ShowModal<T>(modal, obj, actions);
  }

  public virtual ModalState HideSpecificModal(Modal modal, bool force = false, UnityAction onComplete = null)
  {
    return modalView.HideSpecificModal(modal, force, onComplete);
  }

  public virtual ModalState CloseModalViaBackButton()
  {
    return modalView.CloseModalViaBackButton();
  }

  public virtual ModalState HideModal(bool fromBackButton = false, UnityAction onComplete = null)
  {
    return modalView.HideModal(fromBackButton, onComplete);
  }

  public virtual void HideAllModals()
  {
    modalView.HideAllModals();
  }

  public int GetNumberOfModalsOnStack()
  {
    return modalView.NumberOfModalsOnStack;
  }

  protected void ShowValrovanModal(ValrovanModalData data, UnityAction onHideAction)
  {
    // One delegate serves both Submit and Close. It hides the top modal and then runs onHideAction
    // only when one was given.
    UnityAction hideModal = delegate
    {
      HideModal();
      if (onHideAction != null) onHideAction();
    };

    ShowModal<ValrovanModalData>(valrovanModal, data, new System.Collections.Generic.Dictionary<ModalAction, UnityAction>()
    {
      { ModalAction.Submit, hideModal },
      { ModalAction.Close, hideModal }
    });
  }

  protected void HideValrovanModal()
  {
	  // Returns when the Valrovan modal is inactive, so its close action does not run for a modal
	  // that is not shown.
	  if (!valrovanModal.gameObject.activeSelf)
	  {
		  return;
	  }

    // Runs the modal's own close action before popping it from the stack.
    UnityAction modalCloseAction = valrovanModal.OnModalClose();
    modalCloseAction();
    HideModal();
  }

  protected void HideModalsAndCompleteAction(UnityAction action, List<Modal> modals = null)
  {
    if (modals.IsDefinedAndHasElements())
    {
      for (int i = 0; i < modals.Count; i++)
      {
        HideSpecificModal(modals[i], true);
      }
    }
    else
    {
      HideAllModals();
    }

    // Input stays disabled until the end of the frame. It is enabled again just before the action
    // runs, so the action runs only after the modals have been hidden.
    UIInput.Disable();

    this.OnFrameEnd(delegate
    {
      UIInput.Enable();
      action();
    });
  }

  protected void ShowClickAnywhereModal(UnityAction actionOnClick,
      ClickAnywhereModal.AfterClickAction afterClickAction = ClickAnywhereModal.AfterClickAction.Close)
  {
    ShowModal(clickAnywhereModal,
      null,
      new System.Collections.Generic.Dictionary<Utilities.ModalAction, UnityAction>()
      {
        {
          Utilities.ModalAction.Close,
          delegate
          {
            actionOnClick();
              // With any AfterClickAction other than Close, the modal stays open after the click,
              // and the caller has to hide it with HideClickAnywhereModal.
              if (afterClickAction == ClickAnywhereModal.AfterClickAction.Close)
              {
                HideModal();
              }
          }
        }
      });
  }

  protected void HideClickAnywhereModal()
  {
    HideSpecificModal(clickAnywhereModal);
  }
      
  protected virtual void Awake()
  {
    // Overrides must call this base Awake, or the two singletons are not initialized.
    InitializeSingletons();
  }

  private void InitializeSingletons()
  {
    Valrovan.Initialize();
    TimeoutHelper.Initialize();
  }
}
