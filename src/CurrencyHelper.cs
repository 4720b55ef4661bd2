/// <summary>
/// Item references of the two currencies, as the reference data, the top bar and the store use
/// them.
/// </summary>
public static class CurrencyHelper
{
    public const string SOFT_CURRENCY = "soft_currency";
    public const string HARD_CURRENCY = "hard_currency";
}
