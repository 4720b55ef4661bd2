/*
 * Shows a button for an active event with its icon, button art and a live countdown to the event's
 * finish. Initialize shows the icon and starts its idle shine. ToggleBasedOnStageFocused hides the
 * icon while the focused stage is the event's own stage and shows it otherwise. Each frame Update
 * hides it once the event is no longer active and refreshes the countdown.
 */
using System;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace View
{
    public class EventIcon : MonoBehaviour
    {
        [SerializeField]
        private Image smallIcon;
        [SerializeField]
        private Image mainButtonImage;
        [SerializeField]
        private JButton button;
        [SerializeField]
        private Text timeRemaining;

        [SerializeField]
        private GenericShineAnimator animator;

        private Model.Stage eventStage;
        private Model.Event activeEvent;

        public void Initialize(Model.Stage eventStage, Model.Event activeEvent, UnityAction onClick)
        {
            this.eventStage = eventStage;
            this.activeEvent = activeEvent;
            this.smallIcon.sprite = activeEvent.Icon();
            this.mainButtonImage.sprite = activeEvent.ButtonImage();
            this.button.SetAction(onClick);
            this.Show();
        }

        /// <summary>
        /// Deactivating the object also stops Update, so the countdown pauses until Show is called.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            this.animator.StopIdleAnimation();
        }

        public void Show()
        {
            gameObject.SetActive(true);
            this.animator.StartIdleAnimation();
        }

        public void ToggleBasedOnStageFocused(string stageReference)
        {
            if (stageReference == this.eventStage.Reference)
            {
                this.Hide();
            }
            else
            {
                this.Show();
            }
        }

        /// <summary>
        /// A null stage always shows the icon.
        /// </summary>
        public void ToggleBasedOnStageFocused(Model.Stage stage)
        {
            if (stage == null)
            {
                this.Show();
            }
            else
            {
                ToggleBasedOnStageFocused(stage.Reference);
            }
        }

        private void Update()
        {
            if(this.activeEvent == null)
            {
                return;
            }

            // After Hide the text is still set once in this frame; later frames do not run because
            // the object is inactive.
            if (!this.activeEvent.Active)
            {
                Hide();
            }

            SetTimeRemainingText();
        }

        private void SetTimeRemainingText()
        {
            if (this.activeEvent == null)
            {
                this.timeRemaining.text = TranslationStore.GetTranslation("na");
            }
            else
            {
                // The remaining time is truncated to whole seconds before formatting, so 90.7
                // seconds shows as 90 seconds.
                var timeRemaining = this.activeEvent.Finish - SystemTime.Now;
                this.timeRemaining.text = TextFormatter.LongDuration(new TimeSpan(0, 0, (int)timeRemaining.TotalSeconds)).ToUpper();
            }
        }
    }
}
