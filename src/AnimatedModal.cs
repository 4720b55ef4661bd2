/*
 * Adapts an IAnimatableModal and its MonoBehaviour to IModal by forwarding the interface members
 * and adding animated show and hide around the modal's own callbacks.
 */
using UnityEngine;
 
public class AnimatedModal : IModal {
  private readonly MonoBehaviour modalObj;
  private readonly IAnimatableModal modal;
  private bool open;

  public AnimatedModal(MonoBehaviour modalObj, IAnimatableModal modalImpl) {
    this.modalObj = modalObj;
    modal = modalImpl;
  }

  public bool HideWhenOtherModalShowsOnTop {
    get { return modal.HideWhenOtherModalShowsOnTop; }
  }

  public NewDismissability Dismissability {
    get { return modal.Dismissability; }
  }

  public void OnOpen() {
    open = true;

    if (modalObj.gameObject.activeInHierarchy) {
      modal.Animator.Show();
    } else {
      modalObj.gameObject.SetActive(true);
    }
    
    // Using childCount as the index moves the modal to the last sibling, so it draws above the
    // other children of its parent.
    modalObj.transform.SetSiblingIndex(modalObj.transform.parent.childCount);
    
    modal.OnOpen();
  }

  public void OnClose() {
    open = false;
    modal.ImmediatelyOnClose();
    modal.Animator.Hide(() => {
      // If OnOpen ran again while the hide animation played, open is true again, so the object
      // stays active and OnClose is skipped.
      if (!open) {
        modalObj.gameObject.SetActive(false);
        modal.OnClose();
      }
    });
  }

  public void OnDismiss() {
    modal.OnDismiss();
  }
}
