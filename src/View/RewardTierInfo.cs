/*
 * Info row in a rewards list that shows either a translated count of players ahead or a tier's
 * description over an alternating background.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

namespace View
{
    public class RewardTierInfo : MonoBehaviour
    {
        [SerializeField] private Text text;
        [SerializeField] private Image background;

        public void Initialize(int index, int numAhead)
        {
            text.text = TranslationStore.GetTranslation("num_players_ahead", numAhead);
            SetBackground(index);
        }

        public void Initialize(int index, Model.RewardTier tier)
        {
            text.text = tier.Description;
            SetBackground(index);
        }

        private void SetBackground(int index)
        {
            // Even indexes use NormalBg1 and odd ones NormalBg2; in C# -1 % 2 is -1, so a negative
            // odd index also gets NormalBg2.
            var name = index % 2 == 0 ? "NormalBg1" : "NormalBg2";
            // The sprite is loaded from Resources on every call.
            background.sprite = Resources.Load<Sprite>("Images/Leaderboards/" + name);
        }
    }
}
