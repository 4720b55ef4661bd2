/*
 * Shows a prompt asking the player to review the game and records the answer. Initialize must run
 * first: it stores the trigger, the close callback and the two close actions, and builds the
 * button registry that ImmediatelyOnClose later clears. OnOpen clears the reviewed flag, builds
 * the two logging strings, binds the buttons and plays the show animation. A yes answer is
 * recorded from the yes button, and a later answer is recorded in OnDismiss while no answer has
 * been recorded yet.
 */
using UnityEngine;

public class NewReviewPromptModal : MonoBehaviour, IAnimatableModal
{
  [SerializeField] private GenericShineAnimator actionButtonShineAnimator;
  [SerializeField] private ModalContentAnimator modalAnimator;
  [SerializeField] private JButton laterButton;
  [SerializeField] private JButton yesButton;

  private ReviewPromptManager.ShowPromptTrigger trigger;
  private UnityEngine.Events.UnityAction onClose;
  private IModalCloseAction laterAction;
  private IModalCloseAction yesAction;

  private ButtonRegistry buttonRegistry;

  /// <summary>
  /// Set once either answer has been recorded, so OnDismiss does not add a second, later answer
  /// after a yes.
  /// </summary>
  private bool reviewed;
  private string sourceSink;
  private string logValueForTrigger;

  public bool HideWhenOtherModalShowsOnTop { get { return true; } }

  public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

  public ModalContentAnimator Animator { get { return modalAnimator; } }

  public void OnOpen()
  {
    reviewed = false;
    // Logs the trigger's underlying integer; a trigger whose value is 2 gives "t_2".
    logValueForTrigger = "t_" + (int)trigger;
    sourceSink = trigger == ReviewPromptManager.ShowPromptTrigger.LobbyButton ? "review_lobby_" : "review_popup_";
    // ReviewPromptManager.UpdateNumberOfTimesShown is called on every open, and its result is
    // appended, so with a result of 3 a popup trigger gives "review_popup_3".
    sourceSink += ReviewPromptManager.UpdateNumberOfTimesShown();
    actionButtonShineAnimator.StartIdleAnimation();
    // The later button only runs laterAction; the later answer itself is logged by OnDismiss.
    laterButton.SetAction(laterAction.Invoke);
    yesButton.SetAction(() =>
      {
        reviewed = true;
        ReviewPromptManager.PromptResponse(true, false, SystemTime.Now);
        JeopardyLogger.ReviewPromptChoice("yes", logValueForTrigger, sourceSink);
        yesAction.Invoke();
      });
    modalAnimator.Show();
    JeopardyLogger.ReviewPromptAppear(logValueForTrigger, sourceSink);
  }

  public void OnClose()
  {
    onClose.SafeInvoke();
    actionButtonShineAnimator.StopIdleAnimation();
  }

  public void OnDismiss()
  {
    if (!reviewed)
    {
      ReviewPromptManager.PromptResponse(false, false, SystemTime.Now);
      JeopardyLogger.ReviewPromptChoice("later", logValueForTrigger, sourceSink);

      // Marks the answer as recorded so a repeated OnDismiss logs nothing more.
      reviewed = true;
    }
  }

  public void ImmediatelyOnClose()
  {
    buttonRegistry.RemoveActions();
  }

  public void Initialize(ReviewPromptManager.ShowPromptTrigger trigger, UnityEngine.Events.UnityAction doOnClose, IModalCloseAction yesAction, IModalCloseAction laterAction)
  {
    this.trigger = trigger;
    onClose = doOnClose;
    this.laterAction = laterAction;
    this.yesAction = yesAction;
    buttonRegistry = new ButtonRegistry(yesButton, laterButton);
  }
}
