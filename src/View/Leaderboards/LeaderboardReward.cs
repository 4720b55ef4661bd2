/*
 * Shows a leaderboard reward tier. The rank icon and the reward image come from the tier's minimum
 * rank, and the currency icon and quantity come from the first reward in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Model;

namespace View.Leaderboards
{
  public class LeaderboardReward : MonoBehaviour
  {
    [SerializeField] private Image rewardImage;
    [SerializeField] private Image rewardTypeIcon;
    [SerializeField] private Image rankImage;
    [SerializeField] private Text rewardQuantity;

    [SerializeField] private SpriteDictionary currencyIcons;
    [SerializeField] private Sparkles sparkles;

    [SerializeField] private PositionedSprite[] softCurrencySprites;
    [SerializeField] private PositionedSprite[] hardCurrencySprites;

    public void Initialize(LeaderboardRewardHelper rewardHelper, Model.RewardTier rewardTier, List<StageLeaderboardReward> rewards)
    {
      // Only the first reward in the list is displayed.
      var reward = rewards.First();

      var leaderboardType = reward.LeaderboardType;
      var itemReference = reward.RewardReference;

      rewardTypeIcon.sprite = currencyIcons.Get(itemReference);
      rankImage.sprite = Gilbert.LeaderboardRankIcon((int)rewardTier.Min.Value, leaderboardType);

      SetRewardImage(itemReference, (int)rewardTier.Min.Value);

      rewardQuantity.text = TextFormatter.Cash(rewardHelper.GetRewardQuantity(reward));

      sparkles.Sparkle();
    }

    private void SetRewardImage(string itemReference, int rank)
    {
      var positionedSprites = softCurrencySprites;

      if (itemReference == "hard_currency")
      {
        positionedSprites = hardCurrencySprites;
      }

      // The rank maps to a sprite slot, clamped to the array's range. Rank 1 uses slot 0, a rank
      // past the end uses the last slot, and rank 0 or below uses slot 0. Only "hard_currency"
      // picks the hard-currency set; every other reference uses the soft set.
      var index = Mathf.Clamp(rank - 1, 0, positionedSprites.Length - 1);
      var positionedSprite = positionedSprites[index];

      rewardImage.SetPositionedSprite(positionedSprite);
    }
  }
}
