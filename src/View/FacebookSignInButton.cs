/*
 * Wraps the sign-in JButton, which has two decoration sets and two labels for the default and
 * signed-in looks. Start shows the default look and updates the reward badge. SetBackground swaps
 * which set is visible, and SetText writes the same translation to both labels, so switching looks
 * needs no text update. The action methods forward to the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class FacebookSignInButton : MonoBehaviour
    {
        [SerializeField]
        private JButton button;

        [SerializeField]
        private Text rewardQuantityText;

        [SerializeField]
        private GameObject rewardContainer;

        [SerializeField]
        private GameObject defaultButtonDecorationContainer;

        [SerializeField]
        private GameObject signedInButtonDecorationContainer;

        [SerializeField]
        private Text defaultLabel;

        [SerializeField]
        private Text signedInLabel;

        public JButton Button
        {
	        get { return button; }
        }

        public void SetRewardStateForIncentivizedConnect()
        {
            // The reward badge is hidden once a connection has happened in the account's lifetime.
            // Otherwise it shows RewardAmount through TextFormatter.Cash with 2 as the second
            // argument.
            if (IncentivizedFacebookConnectManager.FbConnectedInLifetime)
            {
                rewardContainer.SetActive(false);
            }
            else
            {
                rewardContainer.SetActive(true);
                rewardQuantityText.text = TextFormatter.Cash(IncentivizedFacebookConnectManager.RewardAmount, 2);
            }
        }

        public void SetAction(UnityEngine.Events.UnityAction action)
        {
            button.SetAction(action);
        }

        public void AddToAction(UnityEngine.Events.UnityAction action)
        {
            button.AddToAction(action);
        }

        public void SetText(string translationKey)
        {
            defaultLabel.text = TranslationStore.GetTranslation(translationKey);
            signedInLabel.text = TranslationStore.GetTranslation(translationKey);
        }

        public void SetBackground(bool signedIn)
        {
            // Exactly one of the two decoration containers is active after this call.
            defaultButtonDecorationContainer.SetActive(!signedIn);
            signedInButtonDecorationContainer.SetActive(signedIn);
        }

        private void Start()
        {
            SetBackground(false);
            SetRewardStateForIncentivizedConnect();
        }
    }
}
