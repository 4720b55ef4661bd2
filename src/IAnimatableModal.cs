/*
 * A modal whose content has an animator and that can be closed immediately.
 */
using UnityEngine;

public interface IAnimatableModal : IModal
{
	ModalContentAnimator Animator { get ; }

	void ImmediatelyOnClose();
}
