/*
 * Sets up a results-screen challenge prompt for one of three states. Each state picks the
 * translated text and which of the button, text and two backgrounds are visible. ShowText later
 * reveals text that the sent state keeps hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
	public class ChallengePrompt : MonoBehaviour
	{
		[SerializeField] Text text;
		[SerializeField] JButton button;
		[SerializeField] Image crown;
		[SerializeField] GameObject largeBackground;
		[SerializeField] GameObject smallBackground;

		public void Initialize(FinalResultsChallengePromptType type, UnityEngine.Events.UnityAction buttonAction)
		{
			switch (type)
			{
			case FinalResultsChallengePromptType.SendChallenge:
				text.text = TranslationStore.GetTranslation("challenge_mode.challenge_button.description");
				button.SetAction(buttonAction);
				largeBackground.SetActive(true);
				smallBackground.SetActive(false);
				break;
			case FinalResultsChallengePromptType.ChallengeSent:
				text.text = TranslationStore.GetTranslation("challenge_mode.challenge_button.challenge_sent");
				// The sent message is assigned now but stays hidden until ShowText is called.
				text.gameObject.SetActive(false);
				button.gameObject.SetActive(false);
				largeBackground.SetActive(false);
				smallBackground.SetActive(true);
				break;
			case FinalResultsChallengePromptType.ScoreTooLow:
				text.text = TranslationStore.GetTranslation("challenge_mode.challenge_button.too_low_score");
				Color newCrownColor = crown.color;
				// The alpha is halved from the crown's current color rather than set outright, so
				// a second Initialize with this type dims it again (1 to 0.5 to 0.25).
				newCrownColor.a *= 0.5f;
				crown.color = newCrownColor;
				button.gameObject.SetActive(false);
				largeBackground.SetActive(false);
				smallBackground.SetActive(true);
				break;
			// Any other value leaves every element as it already was.
			default:
				break;
			}
		}

		public void ShowText()
		{
			text.gameObject.SetActive(true);
		}
	}
}
