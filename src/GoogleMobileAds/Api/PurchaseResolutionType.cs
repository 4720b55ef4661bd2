/*
 * Purchase outcomes have fixed values, with Failure as 0 and therefore the default.
 */
namespace GoogleMobileAds.Api
{
    public enum PurchaseResolutionType
    {
        Failure = 0,
        Success = 1,
        Cancelled = 2,
        InvalidProduct = 3
    }
}
