/*
 * Builds the content of a level-up reward popup from a player level and shows it without any way
 * to dismiss it. LevelUpData picks the reward currency and assembles a multi-line message from
 * stage lookups. LevelUpModal copies those fields into its texts and icons, and hands the reward
 * amount to its animator. SetTopBar must be called before the animator plays, because the animator
 * tweens into the top bar.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Model;
using System.Collections.Generic;
using View;
using Utilities;
using Stage = Model.Stage;

public struct LevelUpData
{
	public readonly PlayerLevel PlayerLevel;
	public readonly int Winnings;
	public readonly string ItemReference;
	public readonly string Message;
	public readonly bool UnlockedStage;

	public LevelUpData(PlayerLevel level)
	{
		PlayerLevel = level;

		// Hard currency wins whenever it is positive; otherwise the soft amount is used even if it
		// is zero. For example, hard 0 and soft 500 gives 500 with soft_currency.
		if (level.HardCurrencyReward > 0)
		{
			Winnings = level.HardCurrencyReward;
			ItemReference = "hard_currency";
		}
		else
		{
			Winnings = level.SoftCurrencyReward;
			ItemReference = "soft_currency";
		}

		Message = string.Empty;

		Stage firstPowerupEnabledStage = StageStore.FirstPowerupEnabledStage();
		// These two checks compare the user's current level, not the PlayerLevel passed in, with
		// each feature's stage requirement; each match appends one line.
		if (firstPowerupEnabledStage != null && Valrovan.Instance.User.Level == firstPowerupEnabledStage.LevelRequirement)
		{
			Message += TranslationStore.GetTranslation("lobby.powerups_unlocked") + "\n";
		}

		Stage firstCollectibleDroppingStage = StageStore.FirstCollectibleDroppingStage();
		if (firstCollectibleDroppingStage != null && Valrovan.Instance.User.Level == firstCollectibleDroppingStage.LevelRequirement)
		{
			Message += TranslationStore.GetTranslation("lobby.collectibles_unlocked") + "\n";
		}

		// A stage unlocked at exactly this level takes precedence. Only when there is none does
		// the message point to the next stage and its required level.
		Stage unlockedStage = StageStore.NonSpecialStageWithLevelRequirement(PlayerLevel.Level);
		UnlockedStage = unlockedStage != null;
		if (unlockedStage != null)
		{
			Message += TranslationStore.GetTranslation("valrovan.final_jeopardy.stage_unlock", TranslationStore.GetTranslation(unlockedStage.LangKey));
		}
		else
		{
			Stage nextStage = StageStore.NextStageForPlayerLevel(PlayerLevel.Level);
			if (nextStage != null)
			{
				Message += TranslationStore.GetTranslation("valrovan.level_up_without_stage_unlock", nextStage.LevelRequirement, TranslationStore.GetTranslation(nextStage.LangKey));
			}
		}
	}
}

public class LevelUpModal : Modal<LevelUpData>
{
    [SerializeField] private Text level;
    [SerializeField] private Text winnings;
    [SerializeField] private Text nextLevelText;
    [SerializeField] private GameObject softCurrencyIcon;
    [SerializeField] private GameObject hardCurrencyIcon;
    [SerializeField] private GameObject valrovanImageNewStage;
    [SerializeField] private GameObject valrovanImageDefault;
    [SerializeField] private LevelUpModalAnimator levelUpModalAnimator;

    public override void Show(LevelUpData obj, Dictionary<ModalAction, UnityAction> actions)
    {
        // The popup can only be left through the submit button, so actions must contain a Submit
        // entry or this lookup throws.
        Dismissability = DismissabilityType.NotDismissable;
        level.text = obj.PlayerLevel.Level.ToString();
        winnings.text = TextFormatter.Cash(obj.Winnings);
        nextLevelText.text = obj.Message;
        ActionButton.SetAction(actions[ModalAction.Submit]);

        softCurrencyIcon.SetActive(obj.ItemReference == "soft_currency");
        hardCurrencyIcon.SetActive(obj.ItemReference == "hard_currency");
        valrovanImageDefault.SetActive(!obj.UnlockedStage);
        valrovanImageNewStage.SetActive(obj.UnlockedStage);
        levelUpModalAnimator.Initialize(obj.Winnings);
        gameObject.SetActive(true);
    }

	public void SetTopBar(TopBar topBar)
	{
		levelUpModalAnimator.SetTopBar(topBar);
	}
}
