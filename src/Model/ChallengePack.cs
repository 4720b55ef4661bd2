/*
 * Names a content pack by reference and version, used as a requirement of a challenge.
 */
using System;
using RaltaRa.LitJson;

namespace Model {
  public class ChallengePack {
    [JsonAlias("reference", false)]
    public readonly string Reference;

    [JsonAlias("version", false)]
    public readonly int Version;

    public ChallengePack() { /* Needed for deserialization */ }
    public ChallengePack(string reference, int version) {
      this.Reference = reference;
      this.Version = version;
    }
  }
}
