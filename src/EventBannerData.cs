/*
 * Readonly description of one event banner: the prefab to instantiate, whether it is locked and at
 * which level, the translated event name, its timed feature and the click callback. Every field is
 * set only by the constructor.
 */
using UnityEngine;
using UnityEngine.Events;
using Model;

public class EventBannerData
{
    public readonly GameObject BannerPrefab;

    public readonly bool Locked;
    public readonly int LockedLevel;

    public readonly Translateable EventName;
    public readonly ITimedFeature TimedFeature;

    public readonly UnityAction OnClick;
    
    public EventBannerData(GameObject bannerPrefab, bool locked, int lockedLevel, Translateable eventName, ITimedFeature timedFeature, UnityAction onClick)
    {
        BannerPrefab = bannerPrefab;
        Locked = locked;
        LockedLevel = lockedLevel;
        EventName = eventName;
        TimedFeature = timedFeature;
        OnClick = onClick;
    }
}
