using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wraps exactly one of an Image or a CanvasGroup so that fades can target either. Whenever an
/// Image is set, it takes precedence.
/// </summary>
public class ImageOrCanvasGroup
{
  /// <summary>
  /// Primarily used to fade in/out things through its alpha value, 
  /// but because it is a sprite it is also easy to colorize
  /// using its Color or by the parent of the image color
  /// </summary>
  public readonly Image Image;

  /// <summary>
  /// Primarily used to fade in/out things through its alpha value.
  /// </summary>
  public readonly CanvasGroup CanvasGroup;

  private RectTransform canvasGroupRt;

  public ImageOrCanvasGroup(Image image)
  {
    this.Image = image;
    this.CanvasGroup = null;
    this.canvasGroupRt = null;
  }

  public ImageOrCanvasGroup(CanvasGroup canvasGroup)
  {
    this.Image = null;
    this.CanvasGroup = canvasGroup;
    this.canvasGroupRt = null;
  }

  public GameObject GameObject
  {
    get
    {
      // Uses Unity's bool conversion, so a destroyed Image falls through to the CanvasGroup.
      if (Image)
      {
        return Image.gameObject;
      }

      return CanvasGroup.gameObject;
    }
  }

  public RectTransform RectTransform
  {
    get
    {
      if (Image)
      {
        return Image.rectTransform;
      }

      // Looked up on first use and cached after that.
      if (canvasGroupRt == null)
      {
        canvasGroupRt = CanvasGroup.GetComponent<RectTransform>();
      }

      return canvasGroupRt;
    }
  }

  public void SetAlpha(float alpha)
  {
    if (Image)
    {
      Image.SetAlpha(alpha);
      return;
    }

    CanvasGroup.alpha = alpha;
  }
}
