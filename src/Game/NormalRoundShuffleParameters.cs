/*
 * Category-shuffle settings for normal rounds: a cost read from settings on every access, plus
 * fixed achievement keys.
 */
namespace Game
{
    public class NormalRoundShuffleParameters : IShuffleParameters
    {
        public int BaseCost { get { return SettingsStore.GetInt("category_shuffle_cost"); } }
        public string FtueAchievementType { get { return "category_shuffle_used"; } }
        public string AchievementAction { get { return "shuffle_categories"; } }
    }
}
