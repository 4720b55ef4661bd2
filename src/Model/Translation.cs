/*
 * One translated string, identified by key and locale and deserialized from JSON.
 */
using RaltaRa.LitJson;


namespace Model
{
  public class Translation
  {
    [JsonAlias ("key", false)]
    public readonly string Key;

    [JsonAlias ("value", false)]
    public readonly string Value;

    [JsonAlias ("locale", false)]
    public readonly string Locale;
  }
}
