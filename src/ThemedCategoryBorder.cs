/*
 * Swaps the top border image to a dedicated final-jeopardy sprite when asked, and changes nothing
 * else.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemedCategoryBorder : MonoBehaviour
{
  [SerializeField] private Image topBorder;
  [SerializeField] private Sprite finalJeopardyTopBorderSprite;

  public virtual void AdjustForFinalJeopardy()
  {
    topBorder.sprite = finalJeopardyTopBorderSprite;
  }
}
