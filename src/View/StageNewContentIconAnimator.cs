/*
 * Shows the new-content icon by activating its object. Reset hides it again by deactivating the
 * object and setting the canvas group's alpha to zero.
 */
using UnityEngine;

namespace View
{
  public class StageNewContentIconAnimator : MonoBehaviour
  {
    [SerializeField] private Animator animator;
    [SerializeField] private CanvasGroup canvasGroup;

    public void BeginAnimation()
    {
      gameObject.SetActive(true);
    }

    public void FinishedAnimating()
    {
    }

    public void Reset()
    {
      gameObject.SetActive(false);
      canvasGroup.alpha = 0;
    }
  }
}
