/*
 * The only native ad type is CustomTemplate, which has the value 0.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
