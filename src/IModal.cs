/*
 * Modal lifecycle hooks, together with the dismissability and hide states. NotHideable and
 * Dismissable are each 0, so each is its enum's default.
 */
using UnityEngine;

public enum ModalState
{
	NotHideable,
	SuccessfullyHidden,
	NotShowing
}

public enum NewDismissability
{
	Dismissable,
	NotDismissable
}

public interface IModal
{
	NewDismissability Dismissability { get; }

	bool HideWhenOtherModalShowsOnTop { get; }

	void OnOpen();
	void OnClose();
	void OnDismiss();
}
