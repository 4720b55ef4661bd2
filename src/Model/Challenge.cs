/*
 * Holds a challenge between a sender and a receiver, each with an id and an equipped title, plus
 * the ChallengeDatum describing the game to be played. Its fields are readonly and are filled
 * either by JSON deserialization through the aliases or by the full constructor.
 */
using RaltaRa.LitJson;

namespace Model {
  public class Challenge {
    [JsonAlias("sender_fb_id", false)]
    public readonly string SenderFbId;

    [JsonAlias("sender_equipped_title", false)]
    public readonly string SenderEquippedTitle;

    [JsonAlias("receiver_fb_id", false)]
    public readonly string ReceiverFbId;

    [JsonAlias("receiver_equipped_title", false)]
    public readonly string ReceiverEquippedTitle;

    [JsonAlias("challenge_datum", false)]
    public readonly ChallengeDatum ChallengeDatum;

    /// <summary>
    /// The parameterless form leaves every field null so that deserialization can fill it.
    /// </summary>
    public Challenge() { /* Needed for deserialization */ }
    public Challenge(string senderFbId, string senderEquippedTitle, string receiverFbId, string receiverEquippedTitle, ChallengeDatum datum) {
      this.SenderFbId = senderFbId;
      this.SenderEquippedTitle = senderEquippedTitle;
      this.ReceiverFbId = receiverFbId;
      this.ReceiverEquippedTitle = receiverEquippedTitle;
      this.ChallengeDatum = datum;
    }
  }
}
