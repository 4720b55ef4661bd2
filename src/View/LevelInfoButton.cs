/*
 * Keeps an info bubble showing the user's level and progress to the next level. Update polls the
 * XP and level each frame and rewrites the text only when either one has changed.
 */
namespace View
{
    public class LevelInfoButton : InfoBubbleButton {
      Model.User user;
      long lastXp;
      long lastLevel;

      void Start() {
        user = Valrovan.Instance.User;
        UpdateInfoBubbleText();
      }

      void Update() {
        long xp = user.CumulativeXp;
        int level = user.Level;
        if (xp != lastXp || level != lastLevel) {
          lastXp = xp;
          lastLevel = level;
          UpdateInfoBubbleText();
        }
      }

      void UpdateInfoBubbleText() {
        InfoBubbleHeader.text = TranslationStore.GetTranslation("level_up_info.level", user.Level);
        // This is the XP earned within the current level. For example, with 150 cumulative, 100
        // for this level and 300 for the next, the footer shows 50 of 200.
        long xpRequiredForLevel = user.CumulativeXp - user.XpForCurrentLevel;
        long xpGapBetweenLevels = user.XpForNextLevel - user.XpForCurrentLevel;
        InfoBubbleFooter.text = TranslationStore.GetTranslation("level_up_info.next_level_in", xpRequiredForLevel, xpGapBetweenLevels);
      }
    }
}
