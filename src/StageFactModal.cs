/*
 * Shows a stage's name and fact over its animated background, with one close button. Initialize
 * supplies the stage, the close action and a hidden callback, and must run before each OnOpen.
 * OnClose clears the button, calls the hidden callback once and triggers the Hide animation; the
 * object stays active until OnHideComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using View;

public class StageFactModal : MonoBehaviour, IModal
{
    [SerializeField] private StageBackground stageBackground;
    [SerializeField] private Text stageName;
    [SerializeField] private Text stageFact;
    [SerializeField] private Animator animator;
    [SerializeField] private JButton closeButton;
    
    private Model.Stage stage;
    private IModalCloseAction closeAction;
    private UnityEngine.Events.UnityAction whenHiddenAction;

    public bool HideWhenOtherModalShowsOnTop { get { return true; } }
    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public void OnOpen()
    {
        gameObject.SetActive(true);
        // The background must be initialized with the stage before its resources load and its
        // passive animation starts.
        stageBackground.Initialize(stage, null);
        stageName.text = stage.Name;
        stageFact.text = stage.Fact;
        closeButton.SetAction(closeAction.Invoke);

        stageBackground.LoadBackgroundResources();
        stageBackground.AnimateContent(StageBackground.ContentAnimationType.PassiveAnimating, null);
    }

    public void OnClose()
    {
        closeButton.RemoveActions();
        
        // The callback is cleared after one call, so each close needs a fresh Initialize.
        whenHiddenAction();
        whenHiddenAction = null;
        
        animator.SetTrigger("Hide");
    }

    public void OnDismiss()
    {
    }

    public void Initialize(Model.Stage stage, IModalCloseAction closeAction, UnityEngine.Events.UnityAction whenHidden)
    {
        this.stage = stage;
        this.closeAction = closeAction;
        whenHiddenAction = whenHidden;
    }

    /// <summary>
    /// Deactivates the object; OnClose leaves it active while the Hide animation plays.
    /// </summary>
    private void OnHideComplete()
    {
        gameObject.SetActive(false);
    }
}
