/// <summary>
/// Where a rewarded ad was watched, as the analytics logger records it. Other places pass their
/// own location strings, such as "powerups".
/// </summary>
public static class AdsContext
{
    public const string Store = "store";
}
