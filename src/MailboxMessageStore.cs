using System;
using System.Collections.Generic;

using Model;
using Utilities;

/// <summary>
/// Static store of unread inbox messages, kept in received order, plus callbacks keyed by message
/// type. Load must run before Create, Count or All, since the set is null until then.
/// </summary>
public static class MailboxMessageStore
{
    private class MailboxMessageStoreCallback
    {
        public MailboxMessageStoreCallback(MailboxMessage.MessageTypes callbackType, string identifier, Action<MailboxMessage> action)
        {
            CallbackType = callbackType;
            Identifier = identifier;
            Callback = action;
        }

        public MailboxMessage.MessageTypes CallbackType { get; set; }

        public string Identifier { get; set; }

        public Action<MailboxMessage> Callback { get; set; }
    }

    private class MailboxMessageComparer : IComparer<MailboxMessage>
    {
        /// <summary>
        /// Orders by received date, then by Guid so two messages received at the same instant are
        /// still distinct entries in the ordered set.
        /// </summary>
        public int Compare(MailboxMessage x, MailboxMessage y)
        {
            if (x == y)
                return 0;

            if (x.ReceivedDate.Equals(y.ReceivedDate))
                return x.Guid.CompareTo(y.Guid);

            return x.ReceivedDate.CompareTo(y.ReceivedDate);
        }
    }

    static Dictionary<MailboxMessage.MessageTypes, List<MailboxMessageStoreCallback>> callbacks;

    static OrderedSet<MailboxMessage> mailboxMessages;
    static bool loaded;

    public static void Load(bool force = false)
    {
        if (loaded && !force)
            return;

        Database.Load();
        // Only unread messages are held in memory; read ones stay in the database but never enter
        // the set.
        mailboxMessages = new OrderedSet<MailboxMessage>(new MailboxMessageComparer());
        foreach (MailboxMessage message in Database.All<MailboxMessage>())
        {
            if (!message.Read)
                mailboxMessages.Add(message);
        }
        UpdateSubscribers();
        loaded = true;
    }

    /// <summary>
    /// Clears every OnUpdate subscriber as well as the loaded flag, so listeners must subscribe
    /// again after Refresh.
    /// </summary>
    public static void Unload()
    {
        loaded = false;
        OnUpdate.UnsubscribeAll();
    }

    public static event Action OnUpdate;

    public static void Refresh()
    {
        Unload();
        Load();
    }

    /// <summary>
    /// Rewrites the table inside one transaction but leaves the in-memory set as it was; a later
    /// forced Load is needed to see the new rows.
    /// </summary>
    public static void Replace(IEnumerable<MailboxMessage> messages)
    {
        using (Transaction transaction = new Transaction())
        {
            Database.DeleteAll<MailboxMessage>();
            foreach (MailboxMessage message in messages)
                Database.Save(message);

            transaction.Commit();
        }
        UpdateSubscribers();
    }

    public static MailboxMessage Create(MailboxMessage.MessageTypes messageType, RaltaRa.LitJson.JsonData data, DateTime receivedDate)
    {
        MailboxMessage message = new MailboxMessage(messageType, data, receivedDate);
        mailboxMessages.Add(message);
        Write(message);
        // Callbacks run after the message is saved, so a handler sees it already stored and
        // counted.
        CallCallbacksWithType(messageType, message);

        return message;
    }

    public static int Count()
    {
        return mailboxMessages.Count;
    }

	public static int CountUnseen()
	{
		return mailboxMessages.GetList().FindAll(msg => !msg.Seen).Count;
	}

    public static OrderedSet<MailboxMessage> All()
    {
        return mailboxMessages;
    }

    public static List<MailboxMessage> AllMessagesOfType(MailboxMessage.MessageTypes type)
    {
        return All().GetList().Filter(msg => msg.MessageType == type);
    }

    public static void SetAllSeen()
    {
        using (Transaction transaction = new Transaction())
        {
            foreach (MailboxMessage message in mailboxMessages)
            {
                message.Seen = true;
                Write(message);
            }
            transaction.Commit();
        }
    }

    public static void SetAllReadAndSeen()
    {
        using (Transaction transaction = new Transaction())
        {
            // Iterates over a copy because marking a message read ends in Write, which removes it
            // from the set during the loop.
            foreach (MailboxMessage message in mailboxMessages.GetListCopy())
                message.MarkAsReadAndSeen();
            transaction.Commit();
        }
    }

    public static void Write(MailboxMessage message)
    {
        message.SetGuid();
        message.Status = SyncStatus.Updated;
        // A read message leaves the unread set here, so every read path must go through Write.
        if (message.Read)
            mailboxMessages.Remove(message);
        Database.Save(message);
        UpdateSubscribers();
    }

    /*
     * CALLBACKS
     */

    public static void RegisterCallback(MailboxMessage.MessageTypes callbackType, string identifier, Action<MailboxMessage> action)
    {
        if (callbacks == null)
            callbacks = new Dictionary<MailboxMessage.MessageTypes, List<MailboxMessageStoreCallback>>();

        // Duplicate identifiers are allowed; UnregisterCallback removes all entries sharing the
        // identifier for that type.
        MailboxMessageStoreCallback callback = new MailboxMessageStoreCallback(callbackType, identifier, action);

        if (!callbacks.ContainsKey(callbackType))
            callbacks[callbackType] = new List<MailboxMessageStoreCallback>();

        callbacks[callbackType].Add(callback);
    }

    public static bool UnregisterCallback(MailboxMessage.MessageTypes callbackType, string identifier)
    {
        if (callbacks == null)
            return false;
        if (!callbacks.ContainsKey(callbackType))
            return false;

        int callbacksRemoved = callbacks[callbackType].RemoveAll(callback => callback.Identifier == identifier);

        if (callbacksRemoved > 0)
            return true;

        return false;
    }

    private static void CallCallbacksWithType(MailboxMessage.MessageTypes callbackType, MailboxMessage message)
    {
        if (callbacks == null)
            return;

        if (!callbacks.ContainsKey(callbackType))
            return;

        foreach (MailboxMessageStoreCallback mailboxCallback in callbacks[callbackType])
        {
            mailboxCallback.Callback(message);
        }
    }

    private static void UpdateSubscribers()
    {
        if (OnUpdate != null)
            OnUpdate();
    }
}
