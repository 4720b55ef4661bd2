/*
 * Shows the count of a win streak that has ended and plays a defeat animation. The modal stays
 * non-dismissable until the animator calls CloseAction, which makes it dismissable again and runs
 * the caller's Close action.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;

public class WinStreakEndedModal : Modal<int>
{
    private const float MOVE_DURATION = 0.75f;

    [SerializeField] private WinStreakEndedModalAnimator animator;
    [SerializeField] private TextMeshProUGUI defeatOldCountText;

    public UnityAction CloseAction { get; private set; }

    public override bool AllowStacking { get { return true; } }

    public override void Show(int previousWinStreak, Dictionary<ModalAction, UnityAction> actions)
    {
        Dismissability = Modal.DismissabilityType.NotDismissable;

        gameObject.SetActive(true);

        CloseAction = () =>
        {
            Dismissability = Modal.DismissabilityType.Dismissable;
            actions[ModalAction.Close]();
        };

        defeatOldCountText.SetText(previousWinStreak.ToString());
        
        // The animation start is handed to OnFrameEnd instead of running inside Show.
        this.OnFrameEnd(() => animator.AnimateDefeat(this));
    }
}
