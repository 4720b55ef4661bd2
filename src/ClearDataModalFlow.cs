/*
 * Runs the confirm-then-clear-data modal sequence through an owner supplied by Init: a
 * confirmation modal, then local data deletion, then a data-cleared modal that is given the
 * caller's callback. One variant unlinks all credentials before deleting. If unlinking fails, it
 * closes the confirmation and shows a failure message instead, leaving local data in place. Init
 * must be called and Start must have run before either flow starts, since they set modalOwner and
 * the wrapped cleared modal.
 */
using Store;
using UnityEngine;
using UnityEngine.Events;

public class ClearDataModalFlow : MonoBehaviour
{
  [SerializeField]
  private NewModalView modalView;
  [SerializeField]
  private DataClearedModal dataClearedModal;

  private IClearDataSupportModalOwner modalOwner;

  /// <summary>
  /// Built in Start around dataClearedModal; ShowDataClearedModal opens this wrapper rather than
  /// the raw modal.
  /// </summary>
  private AnimatedModal wrappedDataClearedModal;

  public void Init(IClearDataSupportModalOwner modalOwner)
  {
    this.modalOwner = modalOwner;
  }

  public void ShowModalFlowForResetUserData(UnityAction onSubmit)
  {
    ShowResetUserConfirmationModal(() => ResetUserData(onSubmit));
  }

  public void ShowModalFlowForResetUserDataAndUnlinkCredentials(UnityAction onSubmit)
  {
    ShowResetUserConfirmationModal(() => ResetUserDataAndUnlinkAllCredentials(onSubmit, ShowResetUserAndUnlinkAllCredentialsFailedModal));
  }

  private void ShowResetUserAndUnlinkAllCredentialsFailedModal()
  {
    ModalData modalData = new ModalDataBuilder()
      .Title("uh_oh")
      .Description("settings.reset_user_fail")
      .ValrovanEmotion(ValrovanEmotion.Disappointed)
      .Build();

    modalOwner.CloseConfirmationModal();
    modalOwner.ShowInformationModal(modalData);
  }

  private void ShowResetUserConfirmationModal(UnityAction onConfirm)
  {
    ModalData modalData = new ModalDataBuilder()
      .Title("clear_data_confirmation_modal.title")
      .Description("clear_data_confirmation_modal.body")
      .ActionButtonText("confirm")
      .ValrovanEmotion(ValrovanEmotion.WoahThere)
      .Build();

    modalOwner.ShowConfirmationModal(modalData, confirmed =>
    {
      // Declining does nothing further; onConfirm runs only for a confirmed answer.
      if (confirmed)
      {
        onConfirm();
      }
    });
  }

  private void ResetUserData(UnityAction onSubmit)
  {
    Gilbert.DeleteAllLocalData();
    ShowDataClearedModal(onSubmit);
  }

  private void ResetUserDataAndUnlinkAllCredentials(UnityAction onSuccess, UnityAction onFailure)
  {
    // Credentials are unlinked first, so a failed unlink leaves local data untouched and skips the
    // cleared modal.
    AuthenticationStore.UnlinkAllCredentials(success =>
      {
        if (!success)
        {
          onFailure();

          return;
        }

        ResetUserData(onSuccess);
      });
  }

  private void ShowDataClearedModal(UnityAction onSubmit)
  {
    // The modal is given the caller's callback before it opens.
    dataClearedModal.Initialize(onSubmit);
    Open(wrappedDataClearedModal);
  }

  private void Start()
  {
    wrappedDataClearedModal = new AnimatedModal(dataClearedModal, dataClearedModal);
  }

  private void Open(IModal modal)
  {
    modalView.Open(modal);
  }

  private IModalCloseAction CreateCloseAction(IModal wrappedModalToClose, UnityAction doAfter = null)
  {
    return ModalCloseActionFactory.CreateCloseAction(modalView, wrappedModalToClose, doAfter);
  }
}
