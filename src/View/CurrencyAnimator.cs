/*
 * Animates a reward icon flying from its spot to a target rect, with an optional pop-in, particle
 * emission during the flight and a scale-up fade at the end, before the callback runs. Start
 * records the icon's position so SetToOriginalPosition can reset it between runs. Initialize
 * decides whether SendUp tweens at all and which rect is the default target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View
{
    public class CurrencyAnimator : MonoBehaviour
    {
        /// <summary>
        /// Durations are in seconds, and PopScale is the scale factor used for every pop.
        /// </summary>
        const float TweenTime = .4f;
        const float PopScale = 1.2f;
        const float PopTime = .5f;
        const float FastPopTime = 0.38f;

        [SerializeField]
        Image staticIcon;

        [SerializeField]
        Image tweenableIcon;

        [SerializeField]
        RectTransform tweenTo;

        [SerializeField]
        ParticleSystem particleSystem;

        public bool Done { get; private set; }
        public Image StaticIcon { get { return staticIcon; } }

        /// <summary>
        /// Null until Start or SetOriginalPosition records a position; resetting before that does
        /// nothing.
        /// </summary>
        Vector3? originalPosition;
        bool shouldTweenIcon;

        public void Initialize(bool shouldTweenIcon, RectTransform tweenTo = null)
        {
            this.shouldTweenIcon = shouldTweenIcon;

            // A tweenTo set in the inspector wins over the argument, which is only taken while the
            // field is still null.
            if (this.tweenTo == null)
            {
                this.tweenTo = tweenTo;
            }

            if (particleSystem != null) {
                // Emission stays off until the flight begins or EnableParticleSystemEarly is
                // called.
                particleSystem.DisableEmission ();
            }
        }

        public void SetSprite(Sprite sprite)
        {
            tweenableIcon.sprite = sprite;
        }

        public void InitializeAndSendUp(UnityAction onComplete, RectTransform target, bool shouldPopIn=true)
        {
            // Passing no rect keeps the current default target, and the explicit target passed to
            // SendUp is used instead.
            Initialize(true);
            // Puts the icon back where it started, so repeated sends begin from the same spot.
            SetToOriginalPosition();
            if (shouldPopIn)
            {
                PopIn (() => SendUp (onComplete, target));
            }
            else
            {
                SendUp (onComplete, target);
            }

        }

        public void SetToOriginalPosition()
        {
            if (originalPosition != null)
            {
                tweenableIcon.gameObject.transform.position = originalPosition.Value;
            }
        }

        public void PopAndFadeIn(UnityAction onComplete)
        {
            base.gameObject.SetActive(true);
            LeanTweenHelper.PopAndFadeInImage(tweenableIcon, PopScale, 0.3f)
                .SetOnComplete(onComplete);
        }

        public void PopIn(UnityAction onComplete)
        {
            base.gameObject.SetActive(true);
            LeanTweenHelper.PopIn (base.gameObject, PopScale, PopTime)
                .SetOnComplete(onComplete);
        }

        public void SendUp(UnityAction onComplete, RectTransform target = null, bool useWorldPos = false)
        {
            // When tweening is off, the method returns without starting any tween and without
            // calling onComplete.
            if (shouldTweenIcon)
            {
                if (target == null) {
                    target = tweenTo;
                }

                tweenableIcon.SetAlpha (1.0f);
                if (particleSystem != null) {
                    particleSystem.EnableEmission ();
                }

                if (staticIcon != null) {
                    // The flight waits 0.19 s to match the static icon's pulse, which scales to
                    // 1.2 in 0.19 s and ping-pongs back once. The icon therefore leaves as the
                    // pulse peaks.
                    SendUpTweenableIcon (target, onComplete, useWorldPos)
                        .setDelay (0.19f);
                    LeanTween.scale(staticIcon.gameObject, Vector3.one*PopScale, 0.19f)
                        .setEase(LeanTweenType.easeInOutQuad)
                        .setLoopPingPong (1);
                }
                else
                {
                    SendUpTweenableIcon (target, onComplete, useWorldPos);
                }
            }
        }

        public void EnableParticleSystemEarly() {
            if (particleSystem == null) {
                return;
            }

            particleSystem.EnableEmission ();
        }

        public void SetOriginalPosition()
        {
            originalPosition = tweenableIcon.gameObject.transform.position;
        }

        LTDescr SendUpTweenableIcon(RectTransform target, UnityAction onComplete, bool useWorldPos = false)
        {
            var moveTweener = (LTDescr)null;

            // World mode moves the icon to the target's world position. Otherwise, the point
            // returned by Gilbert.ConvertCenterOfRectToLocalPoint for the target and the icon rect
            // is applied with moveLocal.
            if (useWorldPos)
            {
                moveTweener = LeanTween
                    .move (this.tweenableIcon.gameObject, target.position, TweenTime);
            }
            else
            {
                var position = Gilbert.ConvertCenterOfRectToLocalPoint(target, this.tweenableIcon.rectTransform);
                moveTweener = LeanTween
                    .moveLocal (this.tweenableIcon.gameObject, position, TweenTime);
            }

            // After the 0.4 s move, particles stop and a 0.2 s scale-and-fade runs; onComplete is
            // handed on only when that finishes.
            return moveTweener
                .setEase (LeanTweenType.easeInOutCubic)
                .setOnComplete (()=> {
                    if (particleSystem != null) {
                        particleSystem.DisableEmission();
                    }

                    ScaleAndFade(onComplete);
                });
        }

        void ScaleAndFade(UnityAction onComplete)
        {
            LeanTweenHelper.ScaleUpAndFadeImage(tweenableIcon, .2f)
                .setOnComplete(() => ActionExtensions.SafeInvoke(onComplete));
        }

        void Start()
        {
            SetOriginalPosition ();
        }
    }
}
