/*
 * Shows a stage's mastery tiers in a minimizable modal. Initialize builds the content in order: a
 * header for the stage, one row per tier, then a border. It also stores the close action and gives
 * the animator the transform to minimize toward. OnOpen binds the close button and shows the
 * animator, and ImmediatelyOnClose clears the button.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class StageMasteryInfoModal : MonoBehaviour, IAnimatableModal
{
    [SerializeField] private PrefabInstantiator headerInstantiator;
    [SerializeField] private MultiPrefabInstantiator tierInstantiator;
    [SerializeField] private PrefabInstantiator borderInstantiator;
    [SerializeField] private MinimizableModalContentAnimator animator;
    [SerializeField] private JButton closeButton;
    
    private IModalCloseAction closeAction;

    public bool HideWhenOtherModalShowsOnTop { get { return true; } }
    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public ModalContentAnimator Animator { get { return animator; } }

    public void OnOpen()
    {
        closeButton.SetAction(closeAction.Invoke);
        animator.Show();
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
    }

    public void ImmediatelyOnClose()
    {
        closeButton.RemoveActions();
    }

    public void Initialize(RectTransform transformToMinimizeTo, Model.Stage stage, IModalCloseAction closeAction)
    {
        var header = headerInstantiator.Instantiate<StageMasteryHeader>();
        header.Initialize(stage);

        PopulateTiers(stage);

        borderInstantiator.Instantiate<Transform>();
        this.closeAction = closeAction;

        // The animator minimizes toward this transform.
        animator.Initialize(transformToMinimizeTo);
    }

    private void PopulateTiers(Model.Stage stage)
    {
        // Existing tier rows are destroyed first, so a repeated Initialize does not add duplicate
        // rows.
        tierInstantiator.DestroyAllObjects();

        var currentTier = stage.Stats.MasteryTierCompleted;
        for (var j = 0; j < stage.MasteryTierValues.Length; j++)
        {
            var item = tierInstantiator.InstantiateOneOfMany<StageMasteryInfoTier>();

            // Tiers are one-based. With 3 values and MasteryTierCompleted 2, tier 2 is highlighted
            // as current and tier 3 is marked as last.
            var tier = j + 1;
            var isLast = tier == stage.MasteryTierValues.Length;
            var isCurrent = currentTier == tier;
            item.Initialize(tier, stage.MasteryTierValues[j], isCurrent, isLast);
        }
    }
}
