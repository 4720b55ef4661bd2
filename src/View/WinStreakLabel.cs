namespace View {
  using Model;
  using TMPro;
  using UnityEngine;
  using UnityEngine.Events;

  /// <summary>
  /// The player's current win streak on a lobby card. Tapping it opens the win-streak modal,
  /// which minimizes back onto this label.
  /// </summary>
  public class WinStreakLabel : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI amountText;
    [SerializeField] private JButton button;

    private User user;

    public void Initialize(UnityAction<RectTransform> showWinStreakModal, User user) {
      this.user = user;
      button.SetAction(() => {
        if (showWinStreakModal != null) {
          showWinStreakModal(transform as RectTransform);
        }
      });
      UpdateAmount();
    }

    /// <summary>
    /// Shows or hides the label. The count is refreshed on showing, since the streak may have
    /// changed or expired since Initialize.
    /// </summary>
    public void SetActive(bool active) {
      if (active) {
        UpdateAmount();
      }
      gameObject.SetActive(active);
    }

    private void UpdateAmount() {
      if (user == null) {
        return;
      }
      amountText.text = user.WinStreak.ToString();
    }
  }
}
