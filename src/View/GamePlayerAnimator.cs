/*
 * Plays the animator for one player's portrait, both on the results screen and in pop-in use.
 * InitializeForResults stores the rank and end-of-game flag, which BeginResultsAnimation pushes
 * into animator parameters before firing Start. FinishedAnimating reports back either to the
 * results parent or to the PopIn callback.
 */
using UnityEngine;
using UnityEngine.Events;
using Model;

namespace View
{
  public class GamePlayerAnimator : MonoBehaviour
  {
    [SerializeField] private Animator animator;

    private UnityAction onComplete;
    private bool enableAnimator;
    private ResultsPlayersAnimator parent;

    private GamePlayer player;
    private bool endOfGame;
    private int rank;

    public void InitializeForResults(GamePlayer player, int rank, bool endOfGame)
    {
      this.player = player;
      this.rank = rank;
      this.endOfGame = endOfGame;
    }

    public void BeginResultsAnimation(ResultsPlayersAnimator parent)
    {
      this.parent = parent;
      animator.SetBool("EndOfGame", endOfGame);
      animator.SetInteger("Rank", rank);
      animator.SetBool("AI", player.AI);
      animator.SetTrigger("Start");
    }

    public void BeginRewardsAnimation()
    {
      animator.SetTrigger("Start");
    }

    public void FinishedAnimating()
    {
      // Once BeginResultsAnimation has set a parent, the parent always wins and any PopIn callback
      // is never invoked.
      if(parent != null)
      {
        parent.FinishedAnimating();
      }
      else
      {
        onComplete.SafeInvoke();
      }
    }

    public void SetEnabled(bool enabled)
    {
      animator.enabled = enabled;
      // The chosen state is remembered, so PopIn can re-enable the animator only if it was enabled
      // here.
      enableAnimator = enabled;
    }

    public void PrepareToPopIn()
    {
      animator.enabled = false;
      // The animator stays off until PopIn. After PrepareToPopIn, the pop plays at double speed.
      animator.speed = 2f;
    }

    public void PopIn(UnityAction onComplete = null)
    {
      if (enableAnimator)
      {
        animator.enabled = true;
      }
      this.onComplete = onComplete;
      animator.SetTrigger("PopIn");
    }

    public void Flash()
    {
      animator.SetTrigger("Flash");
    }
  }
}
