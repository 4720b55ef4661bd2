/*
 * Pulses the highlight border's alpha in a looping ping-pong tween and, when a profile image is
 * assigned, shows the current user's avatar and updates it whenever
 * AuthenticatedUserSocialDataManager raises OnAvatarSaved. Start creates the tween and subscribes.
 * OnDestroy unsubscribes and cancels the tween, so the static event keeps no reference to a
 * destroyed component.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardTierHighlight : MonoBehaviour
{
    private const float HIGHLIGHT_PULSE_TIME = 0.4f;
    private const float HIGHLIGHT_MAX_ALPHA = 1f;
    private const float HIGHLIGHT_MIN_ALPHA = 0.5f;
    
    [SerializeField] private Image highlightedBorder = null;
    [SerializeField] private Image profilePic = null;
    [SerializeField] private CanvasGroup canvasGroup = null;

    private RunningTween highlightPulseTween;

    /// <summary>
    /// initialAlpha = start alpha. finalAlpha = ending alpha. Time = total fade time over which to lerp
    /// </summary>
    public void TweenAlpha(float initialAlpha, float finalAlpha, float time)
    {
        canvasGroup.alpha = initialAlpha;
        // The alpha is set first, so the fade always starts from initialAlpha, whatever value the
        // canvas group had before.
        LeanTween.alphaCanvas(canvasGroup, finalAlpha, time);
    }
    
    private void Start()
    {
        highlightPulseTween = new RunningTween(
            LeanTweenHelper.ImageAlpha(highlightedBorder, HIGHLIGHT_MAX_ALPHA, HIGHLIGHT_PULSE_TIME, HIGHLIGHT_MIN_ALPHA)
                .setLoopPingPong()
                .setEase(LeanTweenType.easeInOutSine)
        );

        if (profilePic)
        {
            UpdateProfilePic(Valrovan.Instance.User.Avatar.SpriteFromTexture2D());
            // Only subscribes when an image is assigned; the unconditional removal in OnDestroy is
            // a no-op for a handler that was never added.
            AuthenticatedUserSocialDataManager.OnAvatarSaved += UpdateProfilePic;
        }
    }

    private void UpdateProfilePic(Sprite profilePic)
    {
        // Unity's object check is also false for a destroyed image, so a late event does not touch
        // it.
        if (this.profilePic)
        {
            this.profilePic.sprite = profilePic;
        }
    }

    private void OnDestroy()
    {
        AuthenticatedUserSocialDataManager.OnAvatarSaved -= UpdateProfilePic;

        // The tween is null if the object is destroyed before Start has run.
        if (highlightPulseTween == null)
        {
            return;
        }
        highlightPulseTween.Cancel();
    }
}
