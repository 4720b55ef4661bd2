/*
 * JSON-loaded command with an id, a name, an untyped JSON payload and an update time. It is filled
 * only by deserialization, through the implicit constructor.
 */
using RaltaRa.LitJson;
using System;

namespace Model {
  public class Command {
    [JsonAlias("id", false)]
    public readonly int Id;

    [JsonAlias("name", false)]
    public readonly string Name;

    [JsonAlias("data", false)]
    public readonly JsonData Data;

    [JsonAlias("updated_at", false)]
    public readonly DateTime UpdatedAt;
  }
}
