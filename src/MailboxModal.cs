/*
 * Lists mailbox messages as views and animates claiming them. OnOpen builds the list and
 * subscribes RefreshMessageList to store updates, which OnClose and OnDestroy unsubscribe;
 * Initialize must have run first to supply the close action, claim callback, sign-in action and
 * top bar. Clicking a message calls OpenMailboxMessage with input disabled. Currency rewards tween
 * into the top bar and open while refreshes are paused, then the view animates away and updates
 * resume. While the shared paused flag is set, store updates leave the list untouched.
 */
using System;
using System.Collections.Generic;
using Fabric.Crashlytics;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View;

public class MailboxModal : MonoBehaviour, IModal
{
    /// <summary>
    /// The same reason string is passed to both Disable and Enable, so the matching input lock is
    /// released.
    /// </summary>
    private const string INPUT_MANAGER_MAILBOX_CLAIM_REASON = "claiming_mail";
    private const float DELAY_BEFORE_HIDE_TOP_BAR = 0.25f;

    [SerializeField] private Transform mailboxMessageParent;
    [SerializeField] private GameObject mailboxMessagePrefab;
    [SerializeField] private GameObject unclaimableMailboxMessagePrefab;
    [SerializeField] private ScrollRect messageList;
    [SerializeField] private Text notificationBubbleCount;
    [SerializeField] private GameObject notificationBubble;
    [SerializeField] private RewardEntriesAnimator rewardEntriesAnimator;
    [SerializeField] private PrefabInstantiator backToHomeHeaderInstantiator;

    private bool paused;
    private UnityAction doAfterClaim;
    private UnityAction signInToFacebookAction;
    /// <summary>
    /// Views in the store's order as of the last refresh; the removal animation relies on this
    /// order to know which views sit below the claimed one.
    /// </summary>
    private List<View.MailboxMessage> listedMessages = new List<View.MailboxMessage>();
    private TopBar topBar;
    private IModalCloseAction closeAction;

    public bool HideWhenOtherModalShowsOnTop
    {
        get
        {
            return false;
        }
    }

    public NewDismissability Dismissability
    {
        get
        {
            return NewDismissability.Dismissable;
        }
    }

    public void OnOpen()
    {
        JeopardyLogger.MailboxScreenEnter();
        RefreshMessageList();
        MailboxMessageStore.OnUpdate += RefreshMessageList;
        BackToHomeHeader backToHomeHeader = backToHomeHeaderInstantiator.Instantiate<BackToHomeHeader>();
        backToHomeHeader.Initialize(closeAction.Invoke);
    }

    public void OnClose()
    {
        MailboxMessageStore.OnUpdate -= RefreshMessageList;
    }

    public void OnDismiss()
    {

    }

    public void Initialize(IModalCloseAction closeAction, UnityAction doAfterClaim, UnityAction signInToFacebookAction, TopBar topBar)
    {
        this.doAfterClaim = doAfterClaim;
        this.closeAction = closeAction;
        this.signInToFacebookAction = signInToFacebookAction;
        this.topBar = topBar;
    }

    /// <summary>
    /// MessageStore can fire updates while the mailbox is already animating messages,
    /// so we need to be able to pause updates during animations
    /// </summary>
    public void PauseUpdates()
    {
        paused = true;
    }

    public void ResumeUpdates()
    {
        paused = false;
        RefreshMessageList();
        // The top bar was shown for the reward tween, and it is hidden again a quarter second
        // after the list is rebuilt.
        this.Schedule(DELAY_BEFORE_HIDE_TOP_BAR, SlideTopBarUp);
    }

    public void RemoveMessage(Model.MailboxMessage messageToRemove, UnityAction onComplete = null)
    {
        View.MailboxMessage foundMessage = FindMessage(messageToRemove);
        if (foundMessage != null)
        {
            // The index of the claimed view; the loop keeps the last match. Only the views after
            // it are collected, because they shift up to fill the gap. For example, removing index
            // 1 of 4 animates indices 2 and 3.
            int removedMessageIndex = -1;
            for (int i = 0; i < listedMessages.Count; i++)
            {
                if (listedMessages[i] == foundMessage)
                {
                    removedMessageIndex = i;
                }
            }

            List<RectTransform> remainingMessageTransforms = new List<RectTransform>();
            for (int i = removedMessageIndex + 1; i < listedMessages.Count; i++)
            {
                remainingMessageTransforms.Add(listedMessages[i].transform as RectTransform);
            }

            // The view stays in listedMessages until the animation finishes; it is then removed
            // and destroyed before onComplete runs.
            rewardEntriesAnimator.AnimateRewardConsumption(foundMessage.gameObject, remainingMessageTransforms, delegate()
            {
                listedMessages.Remove(foundMessage);
                Destroy(foundMessage.gameObject);
                onComplete.SafeInvoke();
            });
        }
    }

    public View.MailboxMessage FindMessage(Model.MailboxMessage messageModel)
    {
        foreach (View.MailboxMessage viewMessage in listedMessages)
        {
            if (viewMessage.Contains(messageModel))
            {
                return viewMessage;
            }
        }

        return null;
    }

    private void OpenMailboxMessage(Model.MailboxMessage message)
    {
        // Currency rewards go through the top bar tween; any other message is only animated away
        // and then opened.
        if (message.AwardsCurrency())
        {
            InputManager.Disable(INPUT_MANAGER_MAILBOX_CLAIM_REASON);

            View.MailboxMessage viewMessage = FindMessage(message);
            topBar.QueueShow();
            topBar.TweenCurrency(message.RewardItemReference, null, viewMessage.CurrencyAnimator, delegate()
            {
                JeopardyLogger.MailboxMessageOpen(message.MessageType);
                viewMessage.PrepareForIconAnimation();
            }, null, delegate()
            {
                // Opening can make the store fire an update, and with updates paused the list is
                // not rebuilt while the claimed view is still animating out.
                PauseUpdates();
                message.Open();
                JeopardyLogger.LogMailboxMessageRewardClaimed(message);
            }, delegate()
            {
                RemoveMessage(message, delegate()
                {
                    // Order matters here: the list is rebuilt and input is re-enabled before the
                    // caller's claim callback runs.
                    ResumeUpdates();
                    InputManager.Enable(INPUT_MANAGER_MAILBOX_CLAIM_REASON);
                    doAfterClaim.SafeInvoke();
                }
                );
            });
        }
        else
        {
            InputManager.Disable(INPUT_MANAGER_MAILBOX_CLAIM_REASON);
            // Non-currency messages are animated out first and opened only afterwards; updates are
            // not paused on this path.
            RemoveMessage(message, delegate()
            {
                message.Open();
                InputManager.Enable(INPUT_MANAGER_MAILBOX_CLAIM_REASON);
            });
            JeopardyLogger.MailboxMessageOpen(message.MessageType);
        }
    }

    private void RefreshMessageList()
    {
        if (paused)
        {
            return;
        }

        // The list is rebuilt from scratch each time: old views are destroyed, and one view is
        // created per stored message, with the Admin type using the unclaimable prefab.
        foreach (View.MailboxMessage viewMessage in listedMessages)
        {
            Destroy(viewMessage.gameObject);
        }

        listedMessages.Clear();
        foreach (Model.MailboxMessage messageModel in MailboxMessageStore.All().GetListCopy())
        {
            GameObject viewMessageObject;
            if (messageModel.MessageType == Model.MailboxMessage.MessageTypes.Admin)
            {
                viewMessageObject = Instantiate(unclaimableMailboxMessagePrefab);

            }
            else
            {
                viewMessageObject = Instantiate(mailboxMessagePrefab);

            }
            View.MailboxMessage viewMessage = viewMessageObject.GetComponent<View.MailboxMessage>();
            try
            {
                viewMessage.Initialize(messageModel, messageList, OpenMailboxMessage, signInToFacebookAction);
                viewMessageObject.transform.SetParent(mailboxMessageParent, false);
                listedMessages.Add(viewMessage);
            }
            catch (Exception)
            {
                string re = "Failed to initialize mailbox message view for mailbox message with guid: " + messageModel.Guid;
                Crashlytics.RecordCustomException(
                    "MailboxMessageViewInitializeFailure",
                    re,
                    StackTraceHelper.GetStackTraceString(2));
                
                // A view that fails to initialize is dropped, and its message is marked read and
                // seen. Pausing around that call stops an update it fires from re-entering this
                // refresh mid-rebuild, and finally clears the flag even if marking throws.
                Destroy(viewMessageObject);
                paused = true;
                try
                {
                    messageModel.MarkAsReadAndSeen();
                }
                finally
                {
                    paused = false;
                }
            }
        }

        UpdateNotificationBubble(listedMessages.Count);
    }

    private void UpdateNotificationBubble(int messagesCount)
    {
        // With no messages the bubble is hidden; otherwise the count shown is capped by the
        // mailbox_panel_notification_bubble_max setting.
        if (messagesCount == 0)
        {
            notificationBubble.gameObject.SetActive(false);
            return;
        }

        notificationBubble.gameObject.SetActive(true);
        notificationBubbleCount.text = TextFormatter.CappedNumber(messagesCount, SettingsStore.GetInt("mailbox_panel_notification_bubble_max"));
    }

    private void OnDestroy()
    {
        mailboxMessagePrefab = null;
        unclaimableMailboxMessagePrefab = null;
        // The event is static, so unsubscribing here keeps it from calling into a destroyed modal
        // if the object is destroyed while open.
        MailboxMessageStore.OnUpdate -= RefreshMessageList;
    }

    private void SlideTopBarUp()
    {
        topBar.QueueHide();
        topBar.Animate();
    }
}
