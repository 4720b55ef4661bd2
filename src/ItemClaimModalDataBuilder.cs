/*
 * Fluent builder for ItemClaimModalData: each method sets one property on a single instance made
 * in the constructor and returns the builder for chaining.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using Model;

public class ItemClaimModalDataBuilder
{
    private ItemClaimModalData data;

    public ItemClaimModalDataBuilder()
    {
        data = new ItemClaimModalData();
    }

    public ItemClaimModalDataBuilder MailboxMessages(List<MailboxMessage> messages)
    {
        // Replaces the constructor's empty list rather than adding to it.
        data.MailboxMessages = messages;

        return this;
    }

    public ItemClaimModalDataBuilder ModalData(ModalData modalData)
    {
        data.ModalData = modalData;

        return this;
    }

    public ItemClaimModalDataBuilder TopBarOnComplete(UnityAction action)
    {
        data.TopBarOnComplete = action;

        return this;
    }

    public ItemClaimModalDataBuilder TopBarOnExpand(UnityAction action)
    {
        data.TopBarOnExpand = action;

        return this;
    }

    public ItemClaimModalDataBuilder BodyTextKey(string text)
    {
        data.BodyTextKey = text;

        return this;
    }

    /// <summary>
    /// Returns that same instance, not a copy, so later builder calls still change it.
    /// </summary>
    public ItemClaimModalData Build()
    {
        return data;
    }
}
