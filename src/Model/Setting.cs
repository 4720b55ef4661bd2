/*
 * One key/value setting; the constructor wraps any object value in JsonData.
 */
using Opencoding.CommandHandlerSystem;
using RaltaRa.LitJson;


namespace Model
{
  public class Setting
  {
    [JsonAlias ("key", false)]
    public readonly string Key;

    [JsonAlias ("value", false)]
    public readonly JsonData Value;

    public Setting ()
    {
    }

    public Setting (string key, object value)
    {
      Key = key;
      Value = new JsonData (value);
    }
  }
}
