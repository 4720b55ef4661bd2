using RaltaRa.LitJson;

namespace Model
{
  /// <summary>
  /// One key and its text value in the player's key-value data (the user_data table).
  /// </summary>
  [SQLiteTableName("user_data")]
  public class UserData : RemoteData
  {
    [JsonAlias("reference", false)]
    [SQLiteColumnName("reference")]
    public string Reference { get; private set; }

    [JsonAlias("value", false)]
    [SQLiteColumnName("value")]
    public string Value { get; set; }

    public UserData() : base() { /* Needed for deserialization */ }

    public UserData(string reference, string value) : this()
    {
      Reference = reference;
      Value = value;
    }
  }
}
