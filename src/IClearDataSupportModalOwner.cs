/*
 * A narrow set of modal operations: an information modal, a confirmation with a bool result, and
 * closing the confirmation.
 */
using UnityEngine;
using UnityEngine.Events;

public interface IClearDataSupportModalOwner
{
	void ShowInformationModal(ModalData data);
	void ShowConfirmationModal(ModalData data, UnityAction<bool> onResult);
	void CloseConfirmationModal();
}
