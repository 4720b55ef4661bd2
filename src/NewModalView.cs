using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

/// <summary>
/// Holds a stack of all open modals, allows any modals to close on top of the stack.
/// </summary>
public class NewModalView : MonoBehaviour
{
	private Stack<IModal> modals = new Stack<IModal>();

	public int NumberOfModalsOnStack { get { return modals.Count; } }

	public void Open(IModal modal)
	{
		// Reopening a modal already on the stack moves it to the top instead of adding it twice.
		if (modals.Contains(modal))
		{
			modals = modals.Without(modal);
		}

		// The old top is hidden before the push, while it is still the top.
		TryToHideCurrentTopModal();
		modals.Push(modal);
		modal.OnOpen();
	}

	public bool DismissByUserRequest(IModal modal)
	{
		// if the modal is not dismissable, return false indicating that it was not closed.
		if (modal.Dismissability == NewDismissability.NotDismissable)
		{
			return false;
		}

		// if the modal is dismissable AND can be forcibly closed...
		// call OnDismiss on the modal and return true indicating that it was closed.
		if (ForceClose(modal))
		{
			modal.OnDismiss();
			return true;
		}

		// if the modal is dismissable but is NOT currently open, return false.
		return false;
	}

	public bool ForceClose(IModal modal)
	{
		if (!modals.Contains(modal))
		{
			return false;
		}

		// Any modal, not only the top, can be removed; OnDismiss is never called here, only
		// through DismissByUserRequest.
		modals = modals.Without(modal);
		modal.OnClose();
		TryToShowNextModalOnStack();
		return true;
	}

	public bool ForceCloseIfOpen(IModal modal)
	{
		if (!modals.Contains(modal))
		{
			return false;
		}

		return ForceClose(modal);
	}

	public void ForceCloseAll()
	{
		while (modals.Count > 0)
		{
			// Each pass removes the top, and since closing reveals the next one, lower modals may
			// get OnOpen before they are closed.
			ForceClose(modals.Peek());
		}
	}

	// Returns true if the modal was closed.
	// Returns false if the modal handled the event instead of being closed.
	public bool TryToDismissTopModal()
	{
		if (modals.Count == 0)
		{
			return false;
		}

		IModal topModal = modals.Peek();
		return DismissByUserRequest(topModal);
	}

	private void TryToHideCurrentTopModal()
	{
		if (modals.Count > 0)
		{
			IModal topModal = modals.Peek();
			if (topModal.HideWhenOtherModalShowsOnTop)
			{
				topModal.OnClose();
			}
		}
	}

	private void TryToShowNextModalOnStack()
	{
		if (modals.Count > 0)
		{
			IModal topModal = modals.Peek();
			// Only modals that were hidden when covered get OnOpen again; the others were never
			// closed.
			if (topModal.HideWhenOtherModalShowsOnTop)
			{
				topModal.OnOpen();
			}
		}
	}
}
