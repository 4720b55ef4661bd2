/*
 * Shows a collectible's small icon with its win rate as a percentage, optionally moving the text
 * to the left of the icon.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
  public class SubjectWinRateHolder : MonoBehaviour
  {
    [SerializeField] private Image subjectImage;
    [SerializeField] private Text winRateText;

    public void Initialize(Collectible collectible, float winRate, bool textOnLeftSide)
    {
      subjectImage.sprite = collectible.Icon("Small");
      winRateText.text = TextFormatter.Percent(winRate, true);
      if(textOnLeftSide)
      {
        var position = winRateText.transform.localPosition;
        // Forces x to be negative whatever its sign: 40 becomes -40 and -40 stays -40. Passing
        // false leaves the position unchanged, so the text is not moved back.
        position.x = -Mathf.Abs(position.x);
        winRateText.transform.localPosition = position;
      }
    }
  }
}
