/*
 * Drives one power-up slot: its icon, label, lock and activated states, its button, and the tweens
 * that fly the icon away. SetType resets every visual for a newly assigned type. OnClick installs
 * a click handler that reports activation, success or failure back through callbacks from the
 * caller. Icon tweens end in Deactivate, and the icon's starting position is kept so a reused slot
 * can put it back.
 */
using System;
using DarkTonic.MasterAudio;
using Game;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class PowerUp : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Image lockIcon;

        [SerializeField]
        private JButton button;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private GameObject activated;

        [SerializeField]
        private GameObject shadow;

        [SerializeField]
        private RectTransform rectTransform;

        [SerializeField]
        private RectTransform iconTransform;

        private const float FADE_OUT_TIME = 0.75f;

        public PowerUpType Type { get; private set; }

        public RectTransform RectTransform => rectTransform;
        public JButton Button => button;

        private int index;
        /// <summary>
        /// Null until first recorded; it lets SetType return the icon to place after a fly tween
        /// has moved it.
        /// </summary>
        private Vector3? originalPosition;
        private Canvas iconCanvas;

        public void SetType(int index, PowerUpType type)
        {
            this.index = index;
            Type = type;
            text.text = type.Name();
            icon.gameObject.SetActive(true);
            lockIcon.gameObject.SetActive(false);
            gameObject.SetActive(true);
            canvasGroup.alpha = 1f;
            icon.color = Color.white;
            activated.SetActive(false);
            shadow.SetActive(true);
            text.gameObject.SetActive(true);
            DisableInteractivity();

            // The first call records where the icon sits, and later calls move it back there,
            // undoing the move made by FlyToPoint.
            if (originalPosition == null)
            {
                originalPosition = iconTransform.localPosition;
            }
            else
            {
                iconTransform.localPosition = originalPosition.Value;
            }

            // A None slot stays active with its label, icon and shadow hidden, and
            // EnableInteractivity keeps its button off.
            if (type == PowerUpType.None)
            {
                icon.gameObject.SetActive(false);
                text.gameObject.SetActive(false);
                shadow.gameObject.SetActive(false);
                return;
            }

            icon.sprite = type.Icon(true);

        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Lock()
        {
            icon.gameObject.SetActive(false);
            lockIcon.gameObject.SetActive(true);
            activated.SetActive(false);
            Disable();
        }

        private static readonly PowerUpType[] SoundlessPowerups = new[]
        {
            PowerUpType.DoubleChance, PowerUpType.NoPenalty,
        };

        public void Activate()
        {
            DisableInteractivity();

            activated.SetActive(true);

            // Types in SoundlessPowerups play nothing. Others fire an event named after the enum
            // value, so ExtraTime fires "powerupExtraTime".
            if (Array.IndexOf(SoundlessPowerups, Type) == -1)
            {
                var eventName = "powerup" + Type;
                MasterAudio.FireCustomEvent(eventName, Vector3.zero);
            }
        }

        public void Deactivate()
        {
            DisableInteractivity();
            shadow.SetActive(false);
            activated.SetActive(false);
            text.gameObject.SetActive(false);
        }

        public void Disable()
        {
            // Switches the icon to the sprite that Icon returns for false, the variant SetType
            // does not use.
            icon.sprite = Type.Icon(false);
            DisableInteractivity();
            activated.SetActive(false);
        }

        public void DisableInteractivity()
        {
            button.Interactable = false;
        }

        public void EnableInteractivity()
        {
            // Empty slots stay non-interactive even when the whole bar is enabled.
            button.Interactable = Type != PowerUpType.None;
        }

        public void OnClick(Func<PowerUpType, int, bool> action, Action onActivate, Action onSuccess, Action onFailure, Logic model)
        {
            button.SetAction(() =>
            {
                // Clicks before the selected question's timer starts are ignored, and no callback
                // runs.
                if (!model.SelectedQuestion.TimerStarted)
                {
                    return;
                }
                // onActivate runs before the action, so the caller can record this slot as
                // selected before the outcome is known.
                onActivate();
                bool success = action(Type, index);
                if (success)
                {
                    onSuccess();
                    AnimateSelf();
                }
                else
                {
                    onFailure();
                }
            });
        }

        public void FlyPowerUpTo(RectTransform rectTransform, UnityAction after = null)
        {
            var point = rectTransform.ConvertCenterOfRectToLocalPoint(iconTransform);

            // The icon tween lasts 0.6 seconds here instead of the default 0.5.
            FlyToPoint(point, 0.6f, after);
        }

        private void FlyToPoint(Vector3 newPosition, float time = 0.5f, UnityAction after = null)
        {
            var delay = 0.2f;

            // after runs when the move ends, which is also when the fade starts. The fade lasts
            // 0.75 s before Deactivate, so with a time of 0.6 the move spans 0.2–0.8 s and
            // Deactivate fires at 1.55 s.
            LeanTween.moveLocal(icon.gameObject, newPosition, time)
                .setEase(LeanTweenType.easeOutExpo)
                .setDelay(delay)
                .SetOnComplete(after);

            LeanTweenHelper.ImageAlpha(icon, 0f, FADE_OUT_TIME)
                .setEase(LeanTweenType.easeOutExpo)
                .setDelay(delay + time)
                .setOnComplete(Deactivate);
        }

        private void Start()
        {
            originalPosition = iconTransform.localPosition;


        }

        private void AnimateSelf()
        {
            switch (Type)
            {
                case PowerUpType.ExtraTime:
                    // Only ExtraTime fades itself. With a setting of 10 the fade begins at 9.5 s
                    // and Deactivate runs at about 10.25 s; other types keep their activated look
                    // here.
                    var duration = SettingsStore.GetFloat("powerup_extra_time_amount");
                    LeanTweenHelper.ImageAlpha(icon, 0f, FADE_OUT_TIME)
                        .setEase(LeanTweenType.easeOutExpo)
                        .setDelay(duration - 0.5f)
                        .setOnComplete(Deactivate);
                    break;
            }


        }
    }
}
