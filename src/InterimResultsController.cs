/*
 * Shows and hides the interim results view between rounds, firing an audio event on entry when the
 * player is winning and another on leaving; Initialize must run before Enable.
 */
using DarkTonic.MasterAudio;
using Game;
using UnityEngine;
using UnityEngine.Events;

public class InterimResultsController : BaseController
{
    [SerializeField] private InterimResultsView resultsView;

    private Logic model;
    private UnityAction continueAction;

    public void Initialize(Logic model, IResultsMessageMaker messageMaker, UnityAction continueAction)
    {
        this.model = model;
        this.continueAction = continueAction;
        resultsView.Initialize(this.model, messageMaker);
    }

    public void Enable()
    {
        resultsView.gameObject.SetActive(true);
        resultsView.UpdateView(model, model.NextRoundType, continueAction);

        if (model.PlayerWon())
        {
            MasterAudio.FireCustomEvent("roundEndPlayerWinning", Vector3.zero, true);
        }
    }

    public void Disable()
    {
        // Returns early when the view is already hidden, so repeated Disable calls skip the reset
        // and the leave sound.
        if (!resultsView.gameObject.activeSelf) return;

        resultsView.Reset();
        resultsView.gameObject.SetActive(false);
        MasterAudio.FireCustomEvent("leaveInterimResults", Vector3.zero, true);
    }
}
