using RaltaRa.LitJson;

namespace Model
{
  /// <summary>
  /// An item of the reference data: a currency, a title or another thing the player can own.
  /// </summary>
  public class Item
  {
    [JsonAlias("reference", false)]
    public readonly string Reference;

    [JsonAlias("type", false)]
    public readonly string Type;

    /// <summary>
    /// Price of one in hard currency.
    /// </summary>
    [JsonAlias("buy_price", false)]
    public readonly int BuyPrice;

    public Item() { /* Needed for deserialization */ }
  }
}
