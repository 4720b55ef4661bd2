/*
 * Shows an item's translated name and its icon, both looked up with the same item reference; the
 * icon is null if the sprite dictionary has no sprite of that name.
 */
using UnityEngine;
using Model;
using UnityEngine.UI;

namespace View
{
    public class CurrencyLabel : MonoBehaviour
    {
        [SerializeField]
        private Text title;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private SpriteDictionary currencySprites;

        public void Initialize(string itemReference)
        {
            this.title.text = TranslationStore.GetTranslation(itemReference);
            this.icon.sprite = currencySprites.Get(itemReference);
        }
	}
}
