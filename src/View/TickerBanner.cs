/*
 * Instantiates an EventBanner through the serialized PrefabInstantiator and passes it the layout
 * prefab, lock state, locked level and event name. Each Initialize call creates a new banner, and
 * the field keeps only the latest one.
 */
using Model;
using UnityEngine;
using Utilities;

namespace View
{
  public class TickerBanner : MonoBehaviour
  {
    [SerializeField] private PrefabInstantiator eventBannerPrefabber;
    private EventBanner eventBanner;

    public void Initialize(GameObject bannerLayoutPrefab, bool locked, int lockedLevel, Translateable eventName)
    {
      eventBanner = eventBannerPrefabber.Instantiate<EventBanner>();
      eventBanner.Initialize(bannerLayoutPrefab, locked, lockedLevel, eventName);
    }
  }
}
