/*
 * Shows a translated title and description for a locked stage and, when the modal data holds arrow
 * data, a guide arrow pointing at it. Initialize stores the data and close action and creates the
 * registry for all close buttons. OnOpen fills the text, creates the arrow and binds every close
 * button to the close action. OnClose resets the arrow, and ImmediatelyOnClose clears the button
 * actions.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class StageLockedModal : MonoBehaviour, IAnimatableModal
{
    [SerializeField] private PrefabInstantiator arrowPrefabber;
    [SerializeField] private Text title;
    [SerializeField] private Text description;
    [SerializeField] private JButton[] closeButtons;
    [SerializeField] private ModalContentAnimator animator;
    
    private ModalData data;
    private IModalCloseAction closeAction;
    private FTUEArrow arrow;
    private ButtonRegistry buttonRegistry;

    public bool HideWhenOtherModalShowsOnTop {get { return true; } }
    public NewDismissability Dismissability {get { return NewDismissability.Dismissable; } }

    public ModalContentAnimator Animator { get { return animator; } }


    public void OnOpen()
    {
        title.text = data.Title.Translate();
        description.text = data.Description.Translate();

        // A new arrow is instantiated on every open; OnClose only resets the arrow from the latest
        // open.
        arrow = arrowPrefabber.Instantiate<FTUEArrow>();
        arrow.Initialize();
        // Arrow data equal to the type's default means no target, so the arrow is hidden.
        if (data.ArrowData == default(FTUEArrowData))
        {
            arrow.gameObject.SetActive(false);
        }
        else
        {
            arrow.gameObject.SetActive(true);
            arrow.PointAt(data.ArrowData);
        }

        closeButtons.ForEach(b => b.SetAction(closeAction.Invoke));
    }

    public void OnClose()
    {
        arrow.Reset();    
    }

    public void OnDismiss()
    {
    }

    public void ImmediatelyOnClose()
    {
        buttonRegistry.RemoveActions();
    }

    public void Initialize(ModalData data, IModalCloseAction closeAction)
    {
        this.data = data;
        this.closeAction = closeAction;

        buttonRegistry = new ButtonRegistry(closeButtons);
    }
}
