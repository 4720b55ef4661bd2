/*
 * Extends the clock view with an info label whose text is looked up from a translation key
 * whenever SetInfoText is called.
 */
using UnityEngine;
using Utilities;
using UnityEngine.UI;
using Model;
using UnityEngine.Events;
using View;

namespace View
{
    public class ClockWithInfoText : SimpleClock
    {
        [SerializeField]
        private Text info;

        public void SetInfoText(string translationKey)
        {
            this.info.text = TranslationStore.GetTranslation(translationKey);
        }
    }
}
