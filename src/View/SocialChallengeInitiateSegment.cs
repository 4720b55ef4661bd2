/*
 * Sets up the button that starts a challenge, showing the stage's set icon. With
 * solo_challenge_mode disabled, a paid button is shown that runs the action, logs the click and
 * displays one match's cost. Otherwise a free button that only runs the action is shown instead.
 */
using Model;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View
{
  public class SocialChallengeInitiateSegment : MonoBehaviour
  {
    [SerializeField] private JButton playButtonWithCost;
    [SerializeField] private JButton playButtonNoCost;
    [SerializeField] private Image set;
    [SerializeField] private Text costText;

    public void Initialize(UnityAction playButtonAction, Model.Stage stage, User user)
    {
      set.sprite = stage.Icon("set");

      bool soloChallengeModeDisabled = Feature.Disabled("solo_challenge_mode");
      playButtonWithCost.gameObject.SetActive(soloChallengeModeDisabled);
      playButtonNoCost.gameObject.SetActive(!soloChallengeModeDisabled);

      if (soloChallengeModeDisabled)
      {
        playButtonWithCost.SetAction(
        () =>
        {
          playButtonAction();
          JeopardyLogger.ChallengeCreateButtonClick("challenge_tab");
        });

        // The cost comes from the second-last unlocked stage for the user's level, not from the
        // stage passed in for the icon.
        int matchCost = StageStore.SecondLastUnlockedStage(user.Level).Cost(1).Amount;
        costText.text = TextFormatter.Cash(matchCost, 2);
      }
      else
      {
        playButtonNoCost.SetAction(playButtonAction);
      }
    }
  }
}
