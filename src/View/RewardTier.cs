/*
 * One row of a reward table. Initialize takes the row index, a reward helper, the tier and its
 * rewards, and builds an alternating background, the tier's rank icon or text, and the scaled
 * reward amount with a currency picture. Only the first reward in the list drives the row.
 * ToggleHighlight later lights the background when the player's tier matches this one by
 * reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace View
{
    public class RewardTier : MonoBehaviour
    {
        [SerializeField] private Text rankDescription;
        [SerializeField] private Image rankImage;
        [SerializeField] private Text quantity;
        [SerializeField] private PrefabInstantiator backgroundPrefabber;
        [SerializeField] private Image rewardImage;
        [SerializeField] private PositionedSprite[] hardCurrencySprites;
        [SerializeField] private PositionedSprite[] softCurrencySprites;

        private RewardRowBackground background;
        private Model.RewardTier rewardTier;

        public void Initialize(int index, LeaderboardRewardHelper rewardHelper, Model.RewardTier tier, List<Model.StageLeaderboardReward> rewards)
        {
            // The rest of the list is not read; this first entry also supplies the leaderboard
            // type used for the rank icon.
            var reward = rewards.First();
            rewardTier = tier;
            InitializeBackground(index);
            InitializeTierDescription(tier, reward.LeaderboardType);
            InitializeRewardDescription(index, rewardHelper, reward);
        }

        public void ToggleHighlight(Model.RewardTier playerTier)
        {
            // Needs Initialize first, since rewardTier is set there.
            background.ToggleHighlight(rewardTier.Reference == playerTier.Reference);
        }

        private void InitializeBackground(int index)
        {
            background = backgroundPrefabber.Instantiate<RewardRowBackground>();
            background.InitializeWithoutHighlight(index);
        }

        private void InitializeTierDescription(Model.RewardTier tier, string leaderboardType)
        {
            // Reading tier.Min.Value requires the tier to have a minimum, because Nullable.Value
            // throws otherwise.
            rankImage.sprite = Gilbert.LeaderboardRankIcon((int)tier.Min.Value, leaderboardType);
            // The icon and the text exclude each other: a found icon hides the description, and a
            // null icon shows it.
            rankImage.gameObject.SetActive(rankImage.sprite != null);
            rankDescription.gameObject.SetActive(rankImage.sprite == null);
            rankDescription.text = tier.Description;
        }

        private void InitializeRewardDescription(int index, LeaderboardRewardHelper rewardHelper, Model.StageLeaderboardReward reward)
        {
            // The amount goes through the helper, so a tournament board shows it scaled by stage
            // cost and multiplier.
            quantity.text = TextFormatter.Cash(rewardHelper.GetRewardQuantity(reward));
            PositionedSprite sprite = FindSpriteForTier(reward, index);
            if (sprite == null) {
                rewardImage.sprite = null;
                return;
            }
            rewardImage.SetPositionedSprite(sprite);
        }

        private PositionedSprite FindSpriteForTier(Model.StageLeaderboardReward reward, int index)
        {
            // Soft currency uses its own sprite list; every other reward reference uses the hard
            // currency list.
            PositionedSprite[] sprites = reward.RewardReference == "soft_currency" ? softCurrencySprites : hardCurrencySprites;
            if (sprites.Length == 0) {
                return null;
            }
            // Clamps to the last sprite: with 3 sprites, index 1 gives sprites[1] and index 5
            // gives sprites[2].
            return sprites[Mathf.Min(sprites.Length - 1, index)];
        }
    }
}
