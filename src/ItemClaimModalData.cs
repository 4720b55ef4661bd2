/*
 * Carries the input for ItemClaimModal; the constructor starts with an empty message list, and a
 * null BodyTextKey makes the modal use its default text.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using Model;

public class ItemClaimModalData
{
    public ItemClaimModalData()
    {
        MailboxMessages = new List<MailboxMessage>();
    }

    public ModalData ModalData { get; set; }
    public List<MailboxMessage> MailboxMessages { get; set; }
    public UnityAction TopBarOnComplete { get; set; }
    public UnityAction TopBarOnExpand { get; set; }
    public string BodyTextKey { get; set; }
}
