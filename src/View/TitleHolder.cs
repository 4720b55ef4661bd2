/*
 * Shows a title's name and styles it by tier. Initialize gets the name and tier from TitleHelper
 * and hides the holder when the reference is null or empty. SetActiveTier turns on only the tier
 * object at the given index and picks text and shadow colours by that same index.
 */
using Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace View {
  /// <summary>
  /// Contains the UI component that displays the title name
  /// </summary>
  public class TitleHolder : MonoBehaviour {
    [SerializeField] private JText jTextComponent;
    [SerializeField] private Text titleText;
    [SerializeField] private Shadow textShadow;
    [SerializeField] private GameObject[] tieredTitles;
    [SerializeField] private ColorDictionary enabledTieredTextColors;
    [SerializeField] private ColorDictionary enabledTieredShadowTextColors;

    protected Text TitleText { get { return titleText; } }

    public void SetTitleFontSize(TextType type, bool useBestFit) {
      jTextComponent.Type = type;
      jTextComponent.ToggleBestFit(useBestFit);
    }

    public void Initialize(string titleReference) {
      titleText.text = TitleHelper.GetNameOfTitle(titleReference);
      gameObject.SetActive(!string.IsNullOrEmpty(titleReference));
      // TitleHelper's tier is taken as 1-based; tier 2 activates tieredTitles[1]. An index outside
      // the array leaves every tier object off.
      SetActiveTier(TitleHelper.GetTierOfTitle(titleReference) - 1);
    }

    protected void SetActiveTier(int tierIndex) {
      for (int i = 0; i < tieredTitles.Length; i++) {
        tieredTitles[i].SetActive(tierIndex == i);
      }

      textShadow.effectColor = enabledTieredShadowTextColors.Get(tierIndex);
      titleText.color = enabledTieredTextColors.Get(tierIndex);
    }
  }
}
