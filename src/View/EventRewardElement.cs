/*
 * One reward icon with amount text and a claimed checkmark. It loads its sprite from Resources and
 * unloads the texture when disabled.
 */
using Model;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace View {

    public class EventRewardElement : MonoBehaviour {
        [SerializeField] private Image icon;
        [SerializeField] private Image checkmark;
        [SerializeField] private Text amount;

        public Sprite Sprite {
            get {
                return icon.sprite;
            }
        }

        public RectTransform GiftTransform {
            get {
                return icon.GetComponent<RectTransform>();
            }
        }

        public void Initialize(bool claimed, int index, int amount, string itemType) {
            checkmark.gameObject.SetActive(claimed);
            this.amount.text = TextFormatter.Cash(amount, 2);
            // The path is Images/EventRewards/ followed by the item type, an underscore and the
            // index; for item type X and index 2 it ends in X_2.
            var path = Gilbert.PathCombine("Images", "EventRewards", itemType + '_' + index);
            icon.sprite = Resources.Load<Sprite>(path);
        }

        public void Pop(UnityAction onComplete = null) {
            // Scales the icon to 1.2 times its current size over 0.3 seconds and back once, then
            // runs the callback.
            LeanTween.scale(icon.gameObject, icon.transform.localScale * 1.2f, 0.3f)
                .setLoopPingPong(1)
                .AddOnComplete(() => onComplete.SafeInvoke());
        }

        public void OnDisable() {
            // Skips when no sprite is assigned; otherwise it unloads the sprite's texture each
            // time the component is disabled.
            if (icon.sprite) {
                Resources.UnloadAsset(icon.sprite.texture);
            }
        }
    }
}
