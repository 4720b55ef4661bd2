/*
 * Fires the slot machine animator's bonus-column trigger, using an ID hashed once per instance.
 */
using UnityEngine;

public class PowerUpSlotMachineAnimator : MonoBehaviour {
    [SerializeField] private Animator slotMachineAnimator;
    private int showBonusTriggerId = Animator.StringToHash("ShowBonusTrigger");

    public void ShowBonusColumnAnimation() {
        slotMachineAnimator.SetTrigger(showBonusTriggerId);
    }
}
