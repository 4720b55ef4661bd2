/*
 * Pairs a payout label with a win-streak label behind one button. InitializeWinStreakLabel must
 * run before SetWinStreakLabel, because it creates the label from a prefab; SetWinStreakLabel then
 * shows the label only when the stage is eligible for the user.
 */
namespace View {
  using Events;
  using Utilities;
  using Model;
  using UnityEngine;
  using UnityEngine.Events;

  public class PayoutAndWinStreakLabel : MonoBehaviour {

    [SerializeField] private PrefabInstantiator winStreakLabelPrefabber;
    [SerializeField] private PayoutLabel payoutLabel;
    [SerializeField] private JButton button;

    private WinStreakLabel winStreakLabel;
    private int maxPayoutWithWinStreak;
    private int maxPayoutWithPreviousWinStreak;

    public void InitializeWinStreakLabel(UnityAction<RectTransform> showWinStreakModal, User user) {
      // Each call instantiates a new label and replaces the stored reference.
      winStreakLabel = winStreakLabelPrefabber.Instantiate<WinStreakLabel>();
      winStreakLabel.Initialize(showWinStreakModal, user);
    }

    public void SetPayoutLabel(int maxPayout) {
      payoutLabel.SetPayoutAmount(maxPayout);
    }

    public void SetWinStreakLabel(User user, Model.Stage relatedStage) {
      var eligibleForWinStreak = WinStreakStore.EligibleForWinStreak(relatedStage, user);
      winStreakLabel.SetActive(eligibleForWinStreak);
    }

    public void SetAction(UnityAction action) {
      button.SetAction(action);
    }
  }
}
