using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View;

public class SplashView : MonoBehaviour
{
	[SerializeField]
	private PrefabInstantiator troubleshootingButtonPrefabber;
	[SerializeField]
	private GameObject loginView;
	[SerializeField]
	private GameObject logosAndCopyright;
	[SerializeField]
	private Text infoText;
	[SerializeField]
	private GameObject infoTextContainer;
	[SerializeField]
	private JButton privacyPolicyButton;
	[SerializeField]
	private GameObject welcomeBlurb;
	[SerializeField]
	private GameObject secureGameBlurb;
	[SerializeField]
	private GameObject googlePlayLogo;
	[SerializeField]
	private Image gameCenterLogo;
	[SerializeField]
	private JButton googlePlayButton;
	[SerializeField]
	private JButton facebookButton;
	[SerializeField]
	private JButton gameCenterButton;
	[SerializeField]
	private JButton guestButton;

	private Transitioner transitioner;
	private UnityAction onFadeIn;
	private TroubleshootingButton troubleshootingButton;

	/// <summary>
	/// EnableTroubleShootButton uses the troubleshooting button created here, so Initialize has to
	/// run first; SetTroubleshootingButtonOnTop returns early until then.
	/// </summary>
	public virtual void Initialize(Transitioner t, UnityAction onFadeIn, UnityAction showCustomerSupportModal)
	{
		this.gameObject.SetActive(true);
		HidePlayButton();

		transitioner = t;

		// The button is spawned from the prefab and starts hidden, appearing only once
		// EnableTroubleShootButton is called.
		troubleshootingButton = troubleshootingButtonPrefabber.Instantiate<TroubleshootingButton>();
		troubleshootingButton.Initialize(showCustomerSupportModal);
        troubleshootingButton.SetActive(false);

        this.onFadeIn = onFadeIn;

        // The intro runs as a coroutine, so Initialize returns at once while the logos and login
        // view appear over the following frames.
        StartCoroutine(DoIntro());
	}

    public void EnableTroubleShootButton()
    {
    	troubleshootingButton.SetActive(true);
    }

    public void SetTroubleshootingButtonOnTop(bool onTop)
    {
    	if (troubleshootingButton == null) { return; }
    	troubleshootingButton.SetSortOrderOnTop(onTop);
    }

    public void ShowAndroidButton()
	{
		googlePlayButton.gameObject.SetActive(true);
	}

	public void ShowFacebookButton()
	{
		facebookButton.gameObject.SetActive(true);
	}

	public void ShowGameCenterButton()
	{
		gameCenterButton.gameObject.SetActive(true);
    }

    public void ShowGuestButton()
    {
        guestButton.gameObject.SetActive(true);
    }

	public void ShowPrivacyPolicyButton()
	{
		privacyPolicyButton.gameObject.SetActive(true);
	}


	/// <summary>
	/// Shows the secure-game blurb with only the logo that matches the native platform; any other
	/// platform value hides both logos.
	/// </summary>
	public void ShowSecureGameBlurb(SocialPlatform nativePlatform)
	{
		secureGameBlurb.SetActive(true);
		gameCenterLogo.gameObject.SetActive(nativePlatform == SocialPlatform.GameCenter);
		googlePlayLogo.SetActive(nativePlatform == SocialPlatform.GooglePlay);
	}

	public void ShowPlayButton()
	{
		welcomeBlurb.SetActive(true);
	}

	public void HidePlayButton()
	{
		welcomeBlurb.SetActive(false);
	}

	public void HideConnectButtons()
	{
		googlePlayButton.gameObject.SetActive(false);
		gameCenterButton.gameObject.SetActive(false);
		facebookButton.gameObject.SetActive(false);
		guestButton.gameObject.SetActive(false);
		secureGameBlurb.SetActive(false);
        privacyPolicyButton.gameObject.SetActive(false);
        
	}

	/// <summary>
	/// Platforms without a case here leave every button unchanged.
	/// </summary>
	public void DisableConnectButton(SocialPlatform socialPlatform)
	{
		switch (socialPlatform) {
		case SocialPlatform.Facebook:
			facebookButton.Interactable = false;
			break;
		case SocialPlatform.GameCenter:
			gameCenterButton.Interactable = false;
			break;
		case SocialPlatform.GooglePlay:
			googlePlayButton.Interactable = false;
			break;
		case SocialPlatform.Guest:
			guestButton.Interactable = false;
			break;
		}
	}

	/// <summary>
	/// Connect buttons and blurbs are hidden so the message replaces them; HideInfoText does not
	/// bring them back, so callers must show each button again.
	/// </summary>
	public void ShowInfoText(string text)
	{
		this.infoText.text = text;
		HideConnectButtons();
		this.infoTextContainer.gameObject.SetActive(true);
	}

	public void HideInfoText()
	{
		this.infoTextContainer.gameObject.SetActive(false);
	}

	/// <summary>
	/// ShowLogos runs to completion before ShowEnterGameButton starts, because each nested
	/// coroutine is yielded.
	/// </summary>
	private IEnumerator DoIntro()
	{
        yield return StartCoroutine(this.ShowLogos());
        yield return StartCoroutine(this.ShowEnterGameButton());
	}

    private IEnumerator ShowLogos()
    {
        logosAndCopyright.SetActive(true);
        this.onFadeIn();

        // The logos stay up for as many seconds as the transitioner's Begin call returns.
        var waitTime = this.transitioner.Begin(1);
        yield return new WaitForSeconds(waitTime);

        logosAndCopyright.SetActive(false);
    }

    private IEnumerator ShowEnterGameButton()
    {
        loginView.SetActive(true);

        // The login view is activated before this transition and stays active afterwards; the
        // final null yield adds one more frame before the coroutine ends.
        var waitTime = this.transitioner.Begin(0);
        yield return new WaitForSeconds(waitTime);

        yield return null;
	}
}
