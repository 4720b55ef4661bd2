/*
 * Builds one event banner: places an instance of the given prefab under the container and, when
 * the event is locked, shows an overlay with the required level and a translated unlock message
 * naming the event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View {
  public class EventBanner : MonoBehaviour {
    [SerializeField] private Transform bannerContainer;
    [SerializeField] private GameObject lockedOverlay;
    [SerializeField] private Text lockedLevel;
    [SerializeField] private Text reachLevelToUnlockText;

    public void Initialize(GameObject bannerPrefab, bool locked, int lockedLevel, Translateable eventName) {
      if (bannerPrefab != null) {
        var banner = Instantiate(bannerPrefab);
        // Passing false keeps the prefab's own local layout under the container instead of
        // preserving its world position.
        banner.transform.SetParent(bannerContainer, false);
      }
      lockedOverlay.gameObject.SetActive(locked);

      // Unlocked banners stop here, so the level texts are left as they were.
      if (!locked) {
        return;
      }
      this.lockedLevel.text = lockedLevel.ToString();
      reachLevelToUnlockText.text = TranslationStore.GetTranslation(
          "event_banner.reach_level_to_unlock_text",
          lockedLevel.ToString(),
          eventName.Translate());
    }
  }
}
