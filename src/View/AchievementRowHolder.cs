/*
 * Builds and drives achievement title plaques. The holder instantiates one button per title. Each
 * button shows an equip toggle when the title is selectable, or an info-bubble button when it is
 * not. Equipping and unequipping go through TitleHelper, and Refresh syncs the selected state from
 * TitleHelper's active title, so PopulateContent must run before the button is used.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Utilities;

namespace View
{
	public class AchievementRowHolder : MonoBehaviour
	{
		[SerializeField]
		private MultiPrefabInstantiator achievementTitleButtonPrefabber;

		public AchievementTitleButton InstantiateAchievementTitle(UnityAction onAchievementSelect, UnityAction showClickAnywhereModal, UnityAction hideClickAnywhereModal)
		{
			AchievementTitleButton newButton = achievementTitleButtonPrefabber.InstantiateOneOfMany<AchievementTitleButton>();
			newButton.Initialize(onAchievementSelect, showClickAnywhereModal, hideClickAnywhereModal);
			return newButton;
		}
	}

	public class AchievementTitleButton : MonoBehaviour
	{
		[SerializeField]
		private JButton achievementSelectButton;
		[SerializeField]
		private InfoBubbleButton disabledButton;
		[SerializeField]
		private GameObject selectedGlow;
		[SerializeField]
		private GameObject selectedCheckmark;
		[SerializeField]
		private Text enabledPlaqueTitle;
		[SerializeField]
		private Text disabledPlaqueTitle;
		[SerializeField]
		private Shadow enabledPlaqueTitleShadow;
		[SerializeField]
		private Image disabledPlaqueImage;
		[SerializeField]
		private Sprite[] disabledTieredPlaques;
		[SerializeField]
		private GameObject[] enabledTieredPlaques;
		[SerializeField]
		private ColorDictionary enabledTieredTextColors;
		[SerializeField]
		private ColorDictionary enabledTieredShadowTextColors;
		[SerializeField]
		private Image infoPlaqueIcon;
		[SerializeField]
		private Sprite[] infoPlaqueTieredIcons;

		public bool IsSelectable { get; set; }
		private bool isSelected;
		private string titleReference;

		public void Initialize(UnityAction onAchievementSelect, UnityAction showClickAnywhereModal, UnityAction hideClickAnywhereModal)
		{
			// The locked plaque logs the click and opens the tap-anywhere modal; the second action
			// is passed on for hiding that modal.
			disabledButton.Initialize(() => {
				JeopardyLogger.UnreceivedRewardClick(titleReference);
				showClickAnywhereModal();
			}, hideClickAnywhereModal);
			achievementSelectButton.SetAction(() => {
				// Selecting an unselected title equips it. Selecting the equipped one clears it,
				// and Refresh then logs the unequip and clears isSelected.
				if (!isSelected) {
					JeopardyLogger.RewardEquip(titleReference);
					isSelected = true;
					TitleHelper.SetActive(titleReference);
				}
				else {
					TitleHelper.ClearActiveTitle();
				}
				Refresh();
				onAchievementSelect();
			});
			infoPlaqueIcon.gameObject.SetActive(Feature.Enabled("title_tiers"));
		}

		public void PopulateContent(string titleReference, bool selectable)
		{
			// Every tier plaque is hidden first so a reused button shows only the one for its
			// current tier.
			foreach (GameObject tieredPlaque in enabledTieredPlaques)
			{
				tieredPlaque.SetActive(false);
			}

			this.titleReference = titleReference;
			IsSelectable = selectable;

			// Tiers are 1-based and the arrays 0-based, so tier 1 uses index 0; each tiered array
			// and color dictionary needs an entry for every tier.
			int tier = TitleHelper.GetTierOfTitle(titleReference) - 1;
			disabledPlaqueImage.sprite = disabledTieredPlaques[tier];
			infoPlaqueIcon.sprite = infoPlaqueTieredIcons[tier];
			enabledTieredPlaques[tier].SetActive(true);

			string titleName = TitleHelper.GetNameOfTitle(this.titleReference);

			enabledPlaqueTitle.text = titleName;
			disabledPlaqueTitle.text = titleName;
			enabledPlaqueTitle.color = enabledTieredTextColors.Get(tier);
			enabledPlaqueTitleShadow.effectColor = enabledTieredShadowTextColors.Get(tier);

			disabledButton.InfoBubbleHeader.text = titleName;
			disabledButton.InfoBubbleBody.text = TitleHelper.GetToolTipOfTitle(this.titleReference);

			Refresh();
		}

		public void HideInfoBubble()
		{
			disabledButton.HideInfoBubble();
		}

		public void Refresh()
		{
			bool titleIsActive = titleReference == TitleHelper.GetActive();
			// An unequip is logged only when this plaque was selected and the active title has
			// moved elsewhere.
			if (!titleIsActive && isSelected) {
				JeopardyLogger.RewardUnequip(titleReference);
			}
			isSelected = titleIsActive;
			disabledButton.gameObject.SetActive(!IsSelectable);
			achievementSelectButton.gameObject.SetActive(IsSelectable);
			// The glow and checkmark show only on a selectable plaque that holds the active title.
			selectedGlow.SetActive(IsSelectable && isSelected);
			selectedCheckmark.SetActive(IsSelectable && isSelected);
		}
	}
}
