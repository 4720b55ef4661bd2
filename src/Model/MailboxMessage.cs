/*
 * Models an in-app mail message that is both mapped from backend JSON and stored as a SQLite row,
 * with string properties bridging the two for the type, the payload and the received date. Reward
 * details live inside Data and are read by mapping it onto MailboxReward on demand. Open grants
 * that reward and saves the message in one transaction, guarded by Read so that a repeat call does
 * nothing; MarkAsReadAndSeen only saves the flags. Equality and hashing go by Guid alone.
 */
using System;
using RaltaRa.LitJson;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// Message is a new version of the Mailbox used on the revamped Azul backend
    /// and server. Client is responsible for unpacking the body of the message to retrieve
    /// the new RewardItems and other details.
    /// </summary>
    [SQLiteTableName("mailbox_messages")]
    public class MailboxMessage : RemoteData
    {
        /// <summary>
        /// Null is the zero value and also marks the cached messageType field as not yet resolved.
        /// </summary>
        public enum MessageTypes
        {
            Null = 0,
            LeaderboardReward,
            Admin,
            SoftCurrencyPurchase,
            AdminGrantItem,
            Iap,
            SocialChallengeReward,
            PromptForFbConnect,
            FbConnectReward,
            FriendInviteReward
        };

        /// <summary>
        /// Stays Null until the MessageType getter parses MessageTypeString or the setter assigns a
        /// value.
        /// </summary>
        private MessageTypes messageType;

        [JsonAlias("message_type")] [SQLiteColumnName("message_type")]
        public string MessageTypeString { get; set; }

        [JsonIgnore] [SQLiteColumnName("data")]
        public string DataString
        {
            // A null Data is stored as the JSON of an empty JsonData rather than as null.
            get { return Data == null ? new JsonData().ToJson() : Data.ToJson(); }
            set { Data = JsonMapper.ToObject<JsonData>(value); }
        }

        [JsonIgnore] [SQLiteColumnName("received_date")]
        public string ReceivedDateString
        {
            get { return Gilbert.StringFromDate(ReceivedDate); }
            set { ReceivedDate = Gilbert.DateFromString(value); }
        }

		/// <summary>
		/// Returns the reward item reference if it exists, or an empty string if it doesn't.
		/// </summary>
		/// <value>The reward item reference.</value>
		[JsonIgnore]
		public string RewardItemReference {
			get {
				// The whole payload is mapped onto MailboxReward on every read; a null Data gives
				// an empty string.
				var reward = this.CastData<MailboxReward>();
				return reward == null ? String.Empty : reward.Reference;
			}
		}

        [JsonAlias("seen")] [SQLiteColumnName("seen")] 
        public bool Seen { get; set; }

        [JsonAlias("read")] [SQLiteColumnName("read")] 
        public bool Read { get; set; }

        [JsonIgnore]
        public MessageTypes MessageType
        {
            get
            {
                // Parsing is lazy and runs only while the cache is Null; Enum.Parse throws if the
                // string names no member, and a stored "Null" is parsed again on every read.
                if (messageType == MessageTypes.Null)
                    messageType = (MessageTypes) Enum.Parse(typeof (MessageTypes), MessageTypeString);

                return messageType;
            }
            set
            {
                messageType = value;
                // Keeps the string column in step with the enum, so both JSON and SQLite see the
                // new type.
                MessageTypeString = value.ToString();
            }
        }

        [JsonAlias("received_date")] public DateTime ReceivedDate { get; set; }

        [JsonAlias("data")] public JsonData Data { get; set; }

        public MailboxMessage()
        {
        }

        public MailboxMessage(MessageTypes messageType, JsonData data, DateTime receivedDate)
        {
            MessageType = messageType;
            Data = data;
            ReceivedDate = receivedDate;
        }

        public static bool operator ==(MailboxMessage m1, MailboxMessage m2)
        {
            if (ReferenceEquals(m1, null))
                return ReferenceEquals(m2, null);

            return m1.Equals(m2);
        }

        public static bool operator !=(MailboxMessage m1, MailboxMessage m2)
        {
            return !(m1 == m2);
        }

        public override bool Equals(object obj)
        {
            var mailboxMessage = (MailboxMessage) obj;
            if (ReferenceEquals(mailboxMessage, null) || ReferenceEquals(this, null))
                return false;

            // Messages with the same Guid are equal whatever their type, payload or flags;
            // GetHashCode uses the same Guid, so hashing agrees with this.
            return mailboxMessage.Guid == Guid;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }

        public T CastData<T>()
        {
            if (Data == null)
                return default(T);
            return JsonMapper.ToObject<T>(Data.ToJson());
        }

        /// <summary>
        /// Marks the message as read and blocks all future calls to execution. Grants 
        /// the rewards to the user.
        /// </summary>
        public void Open()
        {
            // Read serves as the opened marker, so a message that is already read grants nothing
            // again.
            if (Read)
                return;

            Read = true;
            Seen = true;
            using (var transaction = new Transaction())
            {
                // The reward grant and the store write share this transaction and are committed
                // together.
                if (MessageType != MessageTypes.Null)
                {
                    MailboxReward reward = this.CastData<MailboxReward>();
                    if (reward != null)
                        reward.Grant();
                }

                MailboxMessageStore.Write(this);
                transaction.Commit();
            }
        }

        public void MarkAsReadAndSeen()
        {
            Read = true;
            Seen = true;
            // Saves the flags without reading or granting anything from Data.
            MailboxMessageStore.Write(this);
        }

        public bool AwardsCurrency()
        {
            return AwardsHardCurrency() || AwardsSoftCurrency();
        }

        public bool AwardsSoftCurrency()
        {
            return AwardsItem("soft_currency");
        }

        public bool AwardsHardCurrency()
        {
            return AwardsItem("hard_currency");
        }

        private bool AwardsItem(string itemReference)
        {
            // An exact match against the payload's reward reference, such as "hard_currency" for
            // AwardsHardCurrency.
            return RewardItemReference == itemReference;
        }
    }
}
