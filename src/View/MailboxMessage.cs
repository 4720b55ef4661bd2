/*
 * Renders one mailbox entry from a model message. Initialize stores the message and both
 * callbacks, fills the timestamp and the reward icon and amount, then dispatches on the message
 * type to a setup method. Each setup method picks a background, icon, title and body text, the
 * button action, and whether the claim or the connect button shows. Contains matches entries by
 * Guid. PrepareForIconAnimation pops the entry and hands the reward sprite to the currency
 * animator for a fly-out.
 */
namespace View {
  using System;
  using Model;
  using UnityEngine;
  using UnityEngine.Events;
  using UnityEngine.UI;
  using Utilities;

  public class MailboxMessage : MonoBehaviour {
    /// <summary>
    /// Peak scale for Pop; the entry grows about 5% and returns.
    /// </summary>
    private static readonly Vector3 MAX_MESSAGE_SCALE = new Vector3(1.05f, 1.05f, 1.05f);

    private const float POP_TIME = .21f;

    [SerializeField] private GameObject normalBackground;
    [SerializeField] private GameObject receiptBackground;
    [SerializeField] private Image messageIcon;
    [SerializeField] private Image stageMessageIcon;
    [SerializeField] private Image rewardIcon;
    [SerializeField] private Text messageTitle;
    [SerializeField] private Text messageBody;
    [SerializeField] private Text timestamp;
    [SerializeField] private ExpandableText rewardAmount;
    [SerializeField] private JButton fullMessageButton;
    [SerializeField] private GameObject claimButtonContainer;
    [SerializeField] private GameObject connectButtonContainer;
    [SerializeField] private Image messageTitleBackground;

    [SerializeField] private CurrencyAnimator currencyIcon;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Vector2 valrovanImageOffsetAnchoredPosition;
    [SerializeField] private Vector2 valrovanImageOffsetSizeDelta;
    [SerializeField] private Sprite crownIcon;
    [SerializeField] private Sprite friendIcon;
    [SerializeField] private Sprite facebookIcon;

    /// <summary>
    /// Set by Initialize; Contains needs it, so Initialize must run first.
    /// </summary>
    private Model.MailboxMessage modelMessage;
    private UnityAction<Model.MailboxMessage> claimRewardAction;
    private UnityAction signInToFacebookAction;

    public CurrencyAnimator CurrencyAnimator {
      get { return currencyIcon; }
    }

    public void Initialize(Model.MailboxMessage message, ScrollRect parentScrollRect,
                           UnityAction<Model.MailboxMessage> claimRewardAction, UnityAction signInToFacebookAction) {
      modelMessage = message;
      this.claimRewardAction = claimRewardAction;
      this.signInToFacebookAction = signInToFacebookAction;

      timestamp.text = message.ReceivedDate.ToString();

      // Both backgrounds start hidden so the setup method turns on exactly one: receipt for Iap
      // and SoftCurrencyPurchase, normal for the other handled types. A type not in the switch
      // ends with neither background shown and no button action.
      normalBackground.SetActive(false);
      receiptBackground.SetActive(false);

      // Reward data is read for every message type. The icon folder is the reward type with an s
      // appended, e.g. RewardType Chest gives Images/Chests, and the sprite file name is the
      // reward Reference.
      var rewardMessage = message.CastData<MailboxReward>();
      var iconPath = Gilbert.PathCombine("Images", rewardMessage.RewardType + "s");

      if (rewardIcon != null) {
        // Restores full opacity, because PrepareForIconAnimation sets this icon's alpha to 0.
        rewardIcon.SetAlpha(1);
        rewardIcon.sprite = Resources.Load<Sprite>(Gilbert.PathCombine(iconPath, rewardMessage.Reference));
      }
      if (rewardAmount != null) {
        rewardAmount.SetParentScrollRect(parentScrollRect);
        // Soft currency uses the cash format with a full comma-separated subtitle only when the
        // cash form would truncate; every other reference shows the comma-formatted quantity and
        // no subtitle.
        if (rewardMessage.Reference == "soft_currency") {
          var subtitle = TextFormatter.WouldTruncateCash(rewardMessage.Quantity) ? TextFormatter.Commas(rewardMessage.Quantity) : null;
          rewardAmount.SetText(TextFormatter.Cash(rewardMessage.Quantity, 2), subtitle);
        } else {
          rewardAmount.SetText(TextFormatter.Commas(rewardMessage.Quantity), null);
        }
      }

      switch (message.MessageType) {
        // AdminGrantItem falls through and is set up exactly like an Admin message.
        case Model.MailboxMessage.MessageTypes.AdminGrantItem:
        case Model.MailboxMessage.MessageTypes.Admin: SetupAdminMessage(message); break;
        case Model.MailboxMessage.MessageTypes.Iap: SetupIapMessage(message); break;
        case Model.MailboxMessage.MessageTypes.SoftCurrencyPurchase: SetupSoftCurrencyPurchase(message); break;
        case Model.MailboxMessage.MessageTypes.LeaderboardReward: SetupLeaderboardReward(message); break;
        case Model.MailboxMessage.MessageTypes.SocialChallengeReward: SetupSocialChallengeReward(message); break;
        case Model.MailboxMessage.MessageTypes.FbConnectReward: SetupFbConnectReward(message); break;
        case Model.MailboxMessage.MessageTypes.PromptForFbConnect: SetupPromptForFbConnect(message); break;
        case Model.MailboxMessage.MessageTypes.FriendInviteReward: SetupForFriendInviteReward(message); break;
      }
    }

    public bool Contains(Model.MailboxMessage message)
    {
      return modelMessage.Guid == message.Guid;
    }

    public void PrepareForIconAnimation() {
      // Unlike Initialize, this does not check rewardIcon for null, so it is only usable on
      // entries whose prefab has one.
      Pop();
      rewardIcon.SetAlpha(0);
      // The animator gets the same sprite that was just hidden, so the flying icon appears to
      // leave the entry.
      currencyIcon.SetSprite(rewardIcon.sprite);
    }

    private void Pop() {
      // Ping-pong with a count of 1 scales up over POP_TIME and then back once, ending at the
      // starting scale.
      LeanTween.scale(transform as RectTransform, MAX_MESSAGE_SCALE, POP_TIME).setLoopPingPong(1);
    }

    private void SetMessageTitleBackgroundFromResource(string resourcePathToTitleIcon) {
      messageTitleBackground.sprite = Resources.Load<Sprite>(resourcePathToTitleIcon);
    }

    private void SetMessageIconFromResource(string resourcePathToIcon) {
      SetMessageIcon(Resources.Load<Sprite>(resourcePathToIcon));
    }

    private void ShowConnectButton() {
      claimButtonContainer.SetActive(false);
      connectButtonContainer.SetActive(true);
    }

    private void ShowClaimButton() {
      claimButtonContainer.SetActive(true);
      connectButtonContainer.SetActive(false);
    }

    private void SetMessageIcon(Sprite sprite) {
      // The stage icon is optional in the prefab; every setup except the leaderboard one shows the
      // plain message icon through here.
      if (stageMessageIcon != null) {
        stageMessageIcon.gameObject.SetActive(false);
      }
      messageIcon.gameObject.SetActive(true);
      messageIcon.sprite = sprite;
    }

    private void SetupAdminMessage(Model.MailboxMessage message) {
      normalBackground.SetActive(true);
      SetMessageIcon(ValrovanEmotion.MailboxHead.Sprite());
      SetMessageTitleBackgroundFromResource(Gilbert.PathCombine("Images", "Mailbox", "mailboxAdminMessageTitleBackground"));
      // The offsets are added to the icon's current position and size rather than assigned.
      messageIcon.rectTransform.anchoredPosition += valrovanImageOffsetAnchoredPosition;
      messageIcon.rectTransform.sizeDelta += valrovanImageOffsetSizeDelta;

      var messageTitleTranslationKey = "mailbox.admin_message_title";
      var titleData = message.Data["title_translation_key"];
      // The default key is kept unless the data holds a non-empty string; a missing, non-string or
      // empty value falls back. The body below follows the same rule.
      if (titleData != null && titleData.IsString && !string.IsNullOrEmpty(titleData.GetString())) {
        messageTitleTranslationKey = titleData.GetString();
      }
      messageTitle.text = TranslationStore.GetTranslation(messageTitleTranslationKey);
      var messageBodyTranslationKey = "mailbox.admin_message_body";
      var bodyData = message.Data["body_translation_key"];
      if (bodyData != null && bodyData.IsString && !string.IsNullOrEmpty(bodyData.GetString())) {
        messageBodyTranslationKey = bodyData.GetString();
      }
      messageBody.text = TranslationStore.GetTranslation(messageBodyTranslationKey);

      // Clicking anywhere on the entry hands this message to the claim callback; most setups bind
      // it the same way.
      fullMessageButton.SetAction(() => claimRewardAction(message));
      ShowClaimButton();
    }

    private void SetupIapMessage(Model.MailboxMessage message) {
      SetMessageIconFromResource(Gilbert.PathCombine("Images", "Mailbox", "ShoppingCart"));
      SetMessageTitleBackgroundFromResource(Gilbert.PathCombine("Images", "Mailbox", "mailboxIapBackground"));
      receiptBackground.SetActive(true);

      messageBody.text = TranslationStore.GetTranslation("mailbox.iap_message_body");
      messageTitle.text = TranslationStore.GetTranslation("purchase.unclaimed");

      fullMessageButton.SetAction(() => claimRewardAction(message));
      ShowClaimButton();
    }

    private void SetupSoftCurrencyPurchase(Model.MailboxMessage message) {
      SetMessageIconFromResource(Gilbert.PathCombine("Images", "Mailbox", "ShoppingCart"));
      SetMessageTitleBackgroundFromResource(Gilbert.PathCombine("Images", "Mailbox", "mailboxIapBackground"));
      receiptBackground.SetActive(true);

      messageBody.text = TranslationStore.GetTranslation("mailbox.soft_currency_purchase_body");
      // The title is the purchase's stored name rather than a translation key, and
      // purchase_reference must be present in the data.
      messageTitle.text = PurchaseStore.Get(message.Data["purchase_reference"].GetString()).Name;

      fullMessageButton.SetAction(() => claimRewardAction(message));

      ShowClaimButton();
    }

    private void SetupLeaderboardReward(Model.MailboxMessage message) {
      normalBackground.SetActive(true);

      // SafeGetString yields null when the key is absent, which selects the branch without a stage
      // below.
      var stageReference = message.Data.SafeGetString("stage_reference", null);
      var leaderboardType = message.Data["leaderboard_type"].GetString();
      // Default title key, e.g. leaderboard_type weekly gives leaderboards.titles.weekly; a stage
      // reference replaces it with the stage's LangKey.
      var titleTranslationKey = "leaderboards.titles." + leaderboardType;

      if (stageReference == null) {
        // No stage: shows the first-place all_time rank icon. This branch and the other one use
        // stageMessageIcon without a null check, so leaderboard prefabs need it.
        messageIcon.sprite = Gilbert.LeaderboardRankIcon(1, "all_time");
        messageIcon.gameObject.SetActive(true);
        stageMessageIcon.gameObject.SetActive(false);
      } else {
        var scoreStage = StageStore.Get(stageReference);
        stageMessageIcon.sprite = scoreStage.Icon("thumbnail");
        stageMessageIcon.gameObject.SetActive(true);
        messageIcon.gameObject.SetActive(false);
        titleTranslationKey = scoreStage.LangKey;
      }
      SetMessageTitleBackgroundFromResource(Gilbert.PathCombine("Images", "Mailbox", "mailboxLeaderboardRewardTitleBackground"));

      // final_rank is read as a natural number, cast to int and formatted as a place before being
      // inserted into the body.
      messageBody.text = TranslationStore.GetTranslation("mailbox.leaderboard_message_body", TextFormatter.LeaderboardPlace((int) message.Data["final_rank"].GetNatural()));
      messageTitle.text = TranslationStore.GetTranslation("mailbox.leaderboard_message_title", TranslationStore.GetTranslation(titleTranslationKey));

      fullMessageButton.SetAction(() => claimRewardAction(message));

      ShowClaimButton();
    }

    private void SetupSocialChallengeReward(Model.MailboxMessage message) {
      normalBackground.SetActive(true);
      SetMessageIcon(crownIcon);
      SetMessageTitleBackgroundFromResource(Gilbert.PathCombine("Images", "Mailbox", "mailboxAdminMessageTitleBackground"));

      messageTitle.text = TranslationStore.GetTranslation("mailbox.challenge_wins_message_title");
      // The wins value is passed to the translation unconverted.
      messageBody.text = TranslationStore.GetTranslation("mailbox.challenge_wins_message_body", message.Data["wins"]);

      fullMessageButton.SetAction(() => claimRewardAction(message));

      ShowClaimButton();
    }

    private void SetupForFriendInviteReward(Model.MailboxMessage message) {
      normalBackground.SetActive(true);
      SetMessageIcon(friendIcon);
      SetMessageTitleBackgroundFromResource(Gilbert.PathCombine("Images", "Mailbox", "mailboxAdminMessageTitleBackground"));

      messageTitle.text = TranslationStore.GetTranslation("mailbox.friend_invite_reward_message_title");
      // A missing friend_count is shown as 0.
      messageBody.text = TranslationStore.GetTranslation("mailbox.friend_invite_reward_message_body", message.Data.SafeGetInt("friend_count", 0));

      fullMessageButton.SetAction(() => claimRewardAction(message));

      ShowClaimButton();
    }

    private void SetupPromptForFbConnect(Model.MailboxMessage message) {
      normalBackground.SetActive(true);
      SetMessageIcon(facebookIcon);
      SetMessageTitleBackgroundFromResource(Gilbert.PathCombine("Images", "Mailbox", "mailboxFacebookTitleBackground"));

      messageTitle.text = TranslationStore.GetTranslation("incentivized_fb_connect.connect_prompt_message.title");
      // The body shows the reward quantity offered for connecting.
      messageBody.text = TranslationStore.GetTranslation("incentivized_fb_connect.connect_prompt_message.body", message.CastData<MailboxReward>().Quantity);

      // This is the only setup whose button signs in instead of claiming, and it pairs with the
      // connect button rather than the claim button.
      fullMessageButton.SetAction(() => signInToFacebookAction());

      ShowConnectButton();
    }

    private void SetupFbConnectReward(Model.MailboxMessage message) {
      normalBackground.SetActive(true);
      SetMessageIcon(facebookIcon);
      SetMessageTitleBackgroundFromResource(Gilbert.PathCombine("Images", "Mailbox", "mailboxFacebookTitleBackground"));

      messageTitle.text = TranslationStore.GetTranslation("incentivized_fb_connect.reward_message.title");
      messageBody.text = TranslationStore.GetTranslation("incentivized_fb_connect.reward_message.body");

      fullMessageButton.SetAction(() => claimRewardAction(message));

      ShowClaimButton();
    }
  }
}
