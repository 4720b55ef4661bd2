/*
 * Shows a reward-claim modal for up to two mailbox messages, using one soft-currency and one
 * hard-currency claim button, with the matching top-bar currency bars brought forward. Tapping a
 * button opens its message and tweens the currency into the top bar; expansion disables input, and
 * contraction disables that button and re-enables input. The modal stays non-dismissable until
 * every message reads as read, at which point the data's completion callback also runs. Initialize
 * must supply the top bar before Show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Model;
using UnityEngine.Events;
using UnityEngine.UI;
using View;
using Utilities;
using MailboxMessage = Model.MailboxMessage;

public class ItemClaimModal : Modal<ItemClaimModalData>
{
    [SerializeField] private Image valrovanImage;
    [SerializeField] private Text bodyText;
    [SerializeField] private ClaimButton softCurrencyButton;
    [SerializeField] private ClaimButton hardCurrencyButton;

    private ItemClaimModalData data;
    private TopBar topBar;

    public override Modal.DismissabilityType Dismissability { get; set; }

    public void Initialize(TopBar topBar)
    {
        this.topBar = topBar;
    }

    public override void Show(ItemClaimModalData obj, Dictionary<ModalAction, UnityAction> actions)
    {
        if (obj.MailboxMessages.Count > 2)
        {
            // More than two messages is rejected outright, since there are only two claim buttons.
            throw new System.NotImplementedException("The item claim modal does not currently support claiming more than two mailbox message rewards!");
        }

        data = obj;
        gameObject.SetActive(true);

        var showableObjectGameObjects = PrepareClaimButtons(obj.MailboxMessages);

        topBar.UpdateContents();
        topBar.HardCurrencyBar.InitializeAnimator();
        topBar.SoftCurrencyBar.InitializeAnimator();
        // Stays locked until TopBarContractionAction finds every message read.
        Dismissability = Modal.DismissabilityType.NotDismissable;

        valrovanImage.sprite = obj.ModalData.Emotion.Sprite();
        // A null BodyTextKey falls back to the purchase-successful key.
        bodyText.text = TranslationStore.GetTranslation(obj.BodyTextKey ?? "store.purchase_successful");
        ShowObjects(showableObjectGameObjects.Map(o => new ModalShowableObject(o, false)));
    }

    private List<GameObject> PrepareClaimButtons(List<MailboxMessage> messages)
    {
        var topBarChildrenToShow = new List<GameObject>();

        // Both buttons are hidden first so a button with no matching message stays hidden.
        softCurrencyButton.Hide();
        hardCurrencyButton.Hide();

        for (var i = 0; i < messages.Count; i++)
        {
            var message = messages[i];
            var reward = message.CastData<MailboxReward>();

            // Any reference other than soft_currency is routed to the hard-currency button.
            if (reward.Reference == "soft_currency")
            {
                softCurrencyButton.Initialize(reward.Quantity, ClaimRewardHandler(softCurrencyButton, message));
                softCurrencyButton.Show();
                softCurrencyButton.SetEnabled(true);
                topBarChildrenToShow.Add(topBar.SoftCurrencyBar.gameObject);
            }
            else
            {
                hardCurrencyButton.Initialize(reward.Quantity, ClaimRewardHandler(hardCurrencyButton, message));
                hardCurrencyButton.Show();
                hardCurrencyButton.SetEnabled(true);
                topBarChildrenToShow.Add(topBar.HardCurrencyBar.gameObject);
            }
        }

        return topBarChildrenToShow;
    }

    private UnityAction ClaimRewardHandler(ClaimButton claimButton, MailboxMessage message)
    {
        return () =>
        {
            // Open runs before TopBarContractionAction is evaluated as an argument below, so that
            // method's check of every message's Read flag sees this message after opening.
            message.Open();

            var animationProperties = new CurrencyTextAnimPropertiesBuilder()
                .Build();

            topBar.QueueShow();
            topBar.TweenCurrency(message.RewardItemReference, animationProperties, claimButton.Animator, null, null, TopBarExpansionAction(), TopBarContractionAction(claimButton));
        };
    }

    private UnityAction TopBarExpansionAction()
    {
        return () =>
        {
            // Input is disabled under this class's name and re-enabled under the same name in the
            // contraction action, so the two must stay paired.
            InputManager.Disable(GetType().Name);
            data.TopBarOnExpand.SafeInvoke();
        };
    }

    private UnityAction TopBarContractionAction(ClaimButton claimButton)
    {
        var onClaimOneMessage = new UnityAction(() =>
        {
            claimButton.Disable();
            InputManager.Enable(GetType().Name);
        });

        var topBarContractionAction = onClaimOneMessage;

        // Evaluated when the claim is tapped, not when the top bar contracts; e.g. with two
        // messages the first claim gets only onClaimOneMessage, while the second also gets
        // TopBarOnComplete and makes the modal dismissable.
        var allMessagesClaimed = data.MailboxMessages.All(msg => msg.Read);
        if (allMessagesClaimed)
        {
            Dismissability = Modal.DismissabilityType.Dismissable;
            topBarContractionAction = () =>
            {
                onClaimOneMessage();
                data.TopBarOnComplete.SafeInvoke();
            };
        }

        return topBarContractionAction;
    }
}
