/*
 * Shows and closes the shared modal kinds: information, confirmation with a bool result callback,
 * processing with a translation key and emotion, currency warning, and connection error.
 */
using UnityEngine.Events;

public interface ICommonModalOwner
{
	void ShowInformationModal(ModalData data);
	void ShowConfirmationModal(ModalData data, UnityAction<bool> onResult);
	void ShowProcessingModal(string translationKey, ValrovanEmotion valrovan);
	void ShowCurrencyWarnModal(CurrencyWarnModalData data);
	void ShowConnectionErrorModal(ModalData data);
	void CloseProcessingModal();
	void CloseInformationModal();
	void CloseConfirmationModal();
}
