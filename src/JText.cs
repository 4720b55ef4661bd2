/*
 * Applies a font size and font chosen from a TextType to the Text on the same object, using
 * overrideFont instead when one is set. A dirty flag makes Check, which runs in Start and every
 * Update, reapply only after Type changes, and it always turns raycasting off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[ExecuteInEditMode]
public class JText : MonoBehaviour
{
  [SerializeField]
  private TextType type;

  [SerializeField]
  private bool bestFit;

  [SerializeField]
  private Font overrideFont;

  private Text textComponent;
  private bool dirty = true;

  public TextType Type
  {
    get { return type; }
    set
    {
      type = value;
      dirty = true;
    }
  }

  public Text TextComponent
  {
    set { textComponent = value; }
  }

  void Update()
  {
    Check();
  }

  void Start()
  {
    textComponent = GetComponent<Text>();
    textComponent.raycastTarget = false;

    Check();
  }

  public void Check()
  {
    if (dirty && textComponent != null)
    {
      textComponent.fontSize = TextHelper.GetSize(type);
      textComponent.font = overrideFont == null ? TextHelper.GetFont(type) : overrideFont;

      if (bestFit)
      {
        textComponent.resizeTextForBestFit = true;
        // Best fit can shrink the text but never grow it beyond the size chosen for the type.
        textComponent.resizeTextMaxSize = textComponent.fontSize;
      }
      else
      {
        textComponent.resizeTextForBestFit = false;
      }

      textComponent.raycastTarget = false;

      dirty = false;
    }
  }

  public void ToggleBestFit(bool useBestFit)
  {
    bestFit = useBestFit;
  }
}
