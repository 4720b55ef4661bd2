/*
 * Shows progress toward the next friend-invite reward. Initialize labels and wires the invite
 * button, looks up the next and previous rewards for the given count, and fills the count labels,
 * slider and reward display from them. When there is no next reward, the labels show the "na" and
 * all-granted translations, the slider sits full and the icon is hidden. The header calls
 * Initialize again for each pre-auth and post-auth refresh, and every call overwrites all values.
 */
using System.Linq;

using Model;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
  public class InviteFriendsSegment : MonoBehaviour
  {
    [SerializeField] private JButton inviteButton;
    [SerializeField] private  Slider friendCountSlider;
    [SerializeField] private Text currentFriendCount;
    [SerializeField] private Text friendCountForNextReward;
    [SerializeField] private Text overallFriendRewardProgressLabel;

    [SerializeField] private Image rewardIcon;
    [SerializeField] private Text rewardAmount;

    public void Initialize(int currentFriendCount, string inviteButtonUiEventName)
    {
      inviteButton.UIEventName = inviteButtonUiEventName;
      FacebookHelper.SetUpInviteFriendsButton(inviteButton);

      InviteReward nextReward = InviteRewardStore.GetNext(currentFriendCount);
      InviteReward previousReward = InviteRewardStore.GetPrevious(currentFriendCount);

      // The slider spans from the previous threshold (0 if none) to the next: previous at 5
      // friends, next at 10 and 7 friends give a 5 to 10 slider at 7.
      int minValue = (previousReward == null) ? 0 : previousReward.Friends;

      SetUpFriendCountLabels(currentFriendCount, nextReward);
      SetUpFriendCountSlider(currentFriendCount, minValue, nextReward);
      SetUpReward(nextReward);
    }

    /// <summary>
    /// Only the four text labels change colour; the slider and icon keep their own.
    /// </summary>
    public void SetFontColor(Color color)
    {
      this.currentFriendCount.color = color;
      this.rewardAmount.color = color;
      this.friendCountForNextReward.color = color;
      this.overallFriendRewardProgressLabel.color = color;
    }

    private void SetUpFriendCountLabels(int currentFriendCount, InviteReward nextReward)
    {
      this.currentFriendCount.text = currentFriendCount.ToString();
      

      if (nextReward == null)
      {
        friendCountForNextReward.text = TranslationStore.GetTranslation("na");
        overallFriendRewardProgressLabel.text = TranslationStore.GetTranslation("invite_friend_reward.all_rewards_granted");
      } 
      else
      {
        friendCountForNextReward.text = nextReward.Friends.ToString();
        overallFriendRewardProgressLabel.text = TranslationStore.GetTranslation("invite_friend_reward.progress", currentFriendCount, nextReward.Friends);
      }
    }

    private void SetUpFriendCountSlider(int currentFriendCount, int minValue, InviteReward nextReward)
    {
      friendCountSlider.minValue = minValue;
      // With no next reward the maximum equals the current count, so the slider shows full.
      friendCountSlider.maxValue = (nextReward == null) ? currentFriendCount : nextReward.Friends;
      friendCountSlider.value = currentFriendCount;
    }

    private void SetUpReward(InviteReward nextReward)
    {
      if (nextReward == null)
      {
        rewardIcon.gameObject.SetActive(false);
        rewardAmount.text = TranslationStore.GetTranslation("na");
      }
      else
      {
        rewardIcon.gameObject.SetActive(true);
        // Only the first reward's quantity is shown, and First throws if the Rewards list is
        // empty.
        rewardAmount.text = TextFormatter.Cash(nextReward.Rewards.First().Quantity, 2);
      }
    }

  }

}
