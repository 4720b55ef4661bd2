/*
 * Overlay that asks the player to sign in with one required platform. Initialize sets the texts,
 * image and fade, stores the auth callbacks, and instantiates the Facebook sign-in button, so it
 * must run before Show or AddActionToAuthButton. Show sets up the icons and the button for
 * requiredAuthType, shows the content and activates the object; Hide only deactivates it. Facebook
 * uses the instantiated sign-in button wired through FacebookHelper. Every other platform uses the
 * generic button wired through StandaloneAuthenticationHelper.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View;

public class AuthRequiredOverlay : MonoBehaviour
{
    [SerializeField]
    private PrefabInstantiator facebookSignInButtonPrefabber;
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Image valrovanImage;
    [SerializeField]
    private JButtonWithLabel genericAuthButton;
    [SerializeField]
    private JButton fbOverlayActionButton;
    [SerializeField]
    private GameObject fadeOverlay;

    [SerializeField]
    private GameObject facebookIcon;
    [SerializeField]
    private GameObject googlePlayIcon;
    [SerializeField]
    private GameObject gameCenterIcon;

    [SerializeField]
    private GameObject nativePlatformIncentivesBlurb;
    [SerializeField]
    private GameObject facebookIncentivesBlurb;

    private FacebookSignInButton facebookSignInButton;

    /// <summary>
    /// Tracks whether the inner content is shown. ShowContent and HideContent keep it in step with
    /// content's active state, separately from the overlay's own visibility.
    /// </summary>
    public bool ShowingContent { get; private set; }

    private UnityAction onSuccessfulAuth;
    private AuthenticationModalActions authModalActions;
    private UnityAction<string> transitionToScene;
    private SocialPlatform requiredAuthType;

    public void Initialize(
        SocialPlatform requiredAuthType,
        Translateable title,
        Translateable description,
        ValrovanEmotion valrovanEmotion,
        AuthenticationModalActions authModalActions,
        UnityAction<string> transitionToScene,
        UnityAction onSuccessfulAuth,
        bool showFadeOverlay)
    {
        this.requiredAuthType = requiredAuthType;
        fadeOverlay.SetActive(showFadeOverlay);
        this.title.text = title.Translate();
        // The description's translation receives the platform's name as its argument.
        this.description.text = description.Translate(requiredAuthType.Name());
        valrovanImage.sprite = valrovanEmotion.Sprite();

        this.authModalActions = authModalActions;
        this.transitionToScene = transitionToScene;
        this.onSuccessfulAuth = onSuccessfulAuth;

        // The Facebook button is created here so that later calls can enable, label and extend it.
        // SetUpActionButton decides whether it is shown.
        facebookSignInButton = facebookSignInButtonPrefabber.Instantiate<FacebookSignInButton>();
    }

    public void Show()
    {
        SetUpActionButton();
        ShowContent();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsVisible()
    {
        // activeSelf reflects only this object's own flag, so this can be true while a parent is
        // inactive.
        return gameObject.activeSelf;
    }

    public void ShowContent()
    {
        content.gameObject.SetActive(true);
        ShowingContent = true;

        // Showing the content again also refreshes which incentives blurb is active.
        ShowIncentivesBlurbForPlatform();
    }

    public void HideContent()
    {
        content.gameObject.SetActive(false);
        ShowingContent = false;
    }

    public void AddActionToAuthButton(UnityAction action)
    {
        // Extra actions go to whichever button SetUpActionButton makes visible for the required
        // platform.
        if (requiredAuthType == SocialPlatform.Facebook)
        {
            facebookSignInButton.AddToAction(action);
        }
        else
        {
            genericAuthButton.JButton.AddToAction(action);
        }
    }

    private void ShowIncentivesBlurbForPlatform()
    {
        // GameCenter and GooglePlay share the native blurb and Facebook has its own. Any other
        // platform leaves both hidden.
        nativePlatformIncentivesBlurb.SetActive(requiredAuthType == SocialPlatform.GameCenter || requiredAuthType == SocialPlatform.GooglePlay);
        facebookIncentivesBlurb.SetActive(requiredAuthType == SocialPlatform.Facebook);
    }

    private void SetUpActionButton()
    {
        // At most one icon ends up active: the one matching requiredAuthType.
        gameCenterIcon.SetActive(requiredAuthType == SocialPlatform.GameCenter);
        facebookIcon.SetActive(requiredAuthType == SocialPlatform.Facebook);
        googlePlayIcon.SetActive(requiredAuthType == SocialPlatform.GooglePlay);

        if (requiredAuthType == SocialPlatform.Facebook)
        {
            SetUpActionButtonForFacebook();
        }
        else
        {
            SetUpActionButtonForGamePlatform(requiredAuthType);
        }
    }

    private void SetUpActionButtonForFacebook()
    {
        facebookSignInButton.gameObject.SetActive(true);
        genericAuthButton.gameObject.SetActive(false);

        facebookSignInButton.SetRewardStateForIncentivizedConnect();

        // The helper receives two label setters, one for authorizing and one for signing in, and
        // chooses between them itself.
        FacebookHelper.SetUpSignInOrAuthorizeButton(
            fbOverlayActionButton,
            authModalActions,
            transitionToScene,
            onSuccessfulAuth,
            () => facebookSignInButton.SetText("auth.authorize"),
            () => facebookSignInButton.SetText("auth.sign_in"));
    }

    private void SetUpActionButtonForGamePlatform(SocialPlatform platform)
    {
        facebookSignInButton.gameObject.SetActive(false);
        genericAuthButton.gameObject.SetActive(true);

        genericAuthButton.Label.text = TranslationStore.GetTranslation("auth.sign_in");
        // The lambda captures platform and the stored callbacks, so a click signs in with that
        // platform's credential type using the values given to Initialize.
        genericAuthButton.JButton.SetAction(() => StandaloneAuthenticationHelper.SignInToAccount(
            platform.CredentialType(),
            authModalActions,
            transitionToScene,
            onSuccessfulAuth));
    }
}
