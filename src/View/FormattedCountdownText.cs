/*
 * Shows the time left until endTime as HH:MM:SS, with an optional preamble in front. Update
 * rewrites the text only when the rounded second count changes. Once the end time has passed,
 * Update returns early and the last text stays. Initialize with a null end time hides the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class FormattedCountdownText : MonoBehaviour
    {
        [SerializeField]
        private Text timeRemaining;

        private int lastSecondsRemaining;

        private DateTime? endTime;

        private string preamble = null;

        public int SecondsRemaining
        {
            get
            {
                // endTime must have a value here. The result rounds to the nearest second, so 3.4
                // s gives 3 and 3.6 s gives 4.
                return Mathf.RoundToInt((float)(endTime.Value - SystemTime.Now).TotalSeconds);
            }
        }
        
        public void Initialize(DateTime? endTime, string preamble = null)
        {
            this.endTime = endTime;
            this.preamble = preamble;
            gameObject.SetActive(this.endTime != null);
            // Calling Update here fills the text at once instead of waiting for the next frame.
            Update();
        }

        public bool Done()
        {
            // With no end time this is false.
            return endTime != null && endTime < SystemTime.Now;
        }
        
        private void Update()
        {
            if (endTime == null) 
            {
                return;
            }

            if (endTime < SystemTime.Now) 
            {
                return;
            }
            
            if (lastSecondsRemaining != SecondsRemaining) {
                lastSecondsRemaining = SecondsRemaining;
                var text = TextFormatter.DurationHHMMSS(endTime.Value - SystemTime.Now);
                // The preamble and the time are joined by one space; a null or empty preamble
                // shows the time alone.
                timeRemaining.text = string.IsNullOrEmpty(preamble) ? text : preamble + " " + text;
            }

        }
    }
}
