/*
 * Shows a character modal built from ValrovanModalData: a pointing arrow, one of two character
 * images, a translated message, a tap hint, a vertical message offset and custom background
 * heights. Initialize stores the data and the close action, and OnOpen reads both. The modal can
 * be dismissed only when the data supplies close buttons. Those buttons are rebound to run the
 * close action; without them, mainButton closes it. OnClose undoes the layout changes, using the
 * heights recorded at open.
 */
using System.Collections.Generic;
using Utilities;


using UnityEngine;

public class NewValrovanModal : MonoBehaviour, IModal
{
  [SerializeField] private PrefabInstantiator arrowPrefabber;

  [SerializeField] private RectTransform topBg;
  [SerializeField] private RectTransform bottomBg;
  [SerializeField] private RectTransform message;
  [SerializeField] private UnityEngine.UI.Text messageText;

  [SerializeField] private GameObject valrovanImageDefaultEmotion;
  [SerializeField] private GameObject valrovanImageOneThumbUp;

  [SerializeField] private UnityEngine.UI.Text tapAnywhereText;
  [SerializeField] private GameObject tapAnIconTextContainer;
  [SerializeField] private UnityEngine.UI.Text tapAnIconTextLeft;
  [SerializeField] private UnityEngine.UI.Text tapAnIconTextRight;
  [SerializeField] private UnityEngine.UI.Image tapAnIconImage;

  [SerializeField] private JButton mainButton;

  private ValrovanModalData data;
  private IModalCloseAction action;
  private FTUEArrow arrow;
  /// <summary>
  /// Heights read in OnOpen before SetSize changes them, so OnClose can put the backgrounds back.
  /// </summary>
  private float originalTopBackgroundHeight;
  private float originalBottomBackgroundHeight;

  public bool HideWhenOtherModalShowsOnTop { get { return false; } }

  public NewDismissability Dismissability { get; private set; }

  public void OnOpen()
  {
    // Dismissable only when data supplies at least one close button; otherwise the player must use
    // mainButton.
    Dismissability = data.CloseButtons.IsDefinedAndHasElements()
      ? NewDismissability.Dismissable : NewDismissability.NotDismissable;

    arrow = arrowPrefabber.Instantiate<FTUEArrow>();
    arrow.Initialize();
    // The arrow is still created when the data holds the default FTUEArrowData, but it is only
    // aimed when the data differs from that default.
    if (data.ArrowData != default(FTUEArrowData))
    {
      arrow.PointAt(data.ArrowData);
    }

    // These reads must come before SetSize below, or the custom heights would be saved as the
    // originals.
    originalTopBackgroundHeight = topBg.rect.height;
    originalBottomBackgroundHeight = bottomBg.rect.height;

    SetValrovanImage(data.Emotion);
    messageText.text = data.Message.Translate();
    SetTapMessage(data.TapMessage);
    SetMessageOffset(data.Dimensions.MessageOffset);
    SetSize(data.Dimensions.TopBackgroundHeight, data.Dimensions.BottomBackgroundHeight);

    if (data.CloseButtons.IsDefinedAndHasElements())
    {
      foreach (var buttonCopy in data.CloseButtons)
      {
        // Copies the loop variable into a local so each closure captures its own button; in C#
        // before version 5, all iterations share one foreach variable.
        var button = buttonCopy;
        if (data.CallCloseButtonOriginalActions)
        {
          // When CallCloseButtonOriginalActions is set, each press runs the close action, then
          // calls ResetAction and invokes the button's action, so the button's own action runs
          // after the modal closes.
          button.SetAction(
            () =>
            {
              action.Invoke();

              button.ResetAction();
              button.InvokeAction();
            });
        }
        else
        {
          // In this branch the button is only reset after the close action runs, and nothing
          // further is invoked.
          button.SetAction(
            () =>
            {
              action.Invoke();

              button.ResetAction();
            });
        }
      }
    }
    else
    {
      // Used only when no close buttons are given; OnClose removes this binding again.
      mainButton.SetAction(action.Invoke);
    }
  }

  public void OnClose()
  {
    // Restores the saved heights and a zero message offset, so the next open starts from the
    // prefab layout.
    RestoreOriginalBackgroundHeights();
    SetMessageOffset(0f);
    arrow.Reset();
    mainButton.RemoveActions();
  }

  public void OnDismiss()
  {
  }

  public void Initialize(ValrovanModalData data, IModalCloseAction action)
  {
    this.data = data;
    this.action = action;
  }

  private void SetValrovanImage(ValrovanEmotion emotion)
  {
    valrovanImageDefaultEmotion.SetActive(false);
    valrovanImageOneThumbUp.SetActive(false);

    switch (emotion)
    {
      case ValrovanEmotion.OneThumbUp:
        valrovanImageOneThumbUp.SetActive(true);
        break;
      default:
        valrovanImageDefaultEmotion.SetActive(true);
        break;
    }
  }

  private void SetTapMessage(ValrovanModalData.TapMessageData tapMessage)
  {
    // A null TapAnywhereText selects the icon layout, which reads the left and right texts through
    // .Value and uses the sprite from the same data.
    if (tapMessage.TapAnywhereText != null)
    {
      tapAnywhereText.gameObject.SetActive(true);
      tapAnIconTextContainer.gameObject.SetActive(false);

      tapAnywhereText.text = tapMessage.TapAnywhereText.Value.Translate();
    }
    else
    {
      tapAnywhereText.gameObject.SetActive(false);
      tapAnIconTextContainer.gameObject.SetActive(true);

      tapAnIconTextLeft.text = tapMessage.TapAnIconTextLeft.Value.Translate();
      tapAnIconTextRight.text = tapMessage.TapAnIconTextRight.Value.Translate();
      tapAnIconImage.sprite = tapMessage.TapAnIconImage;
    }
  }

  private void RestoreOriginalBackgroundHeights()
  {
    SetSize(originalTopBackgroundHeight, originalBottomBackgroundHeight);
  }

  private void SetMessageOffset(float offset)
  {
    // Only the y position changes; x is kept from the current anchoredPosition.
    message.anchoredPosition = new Vector2(message.anchoredPosition.x, offset);
  }

  private void SetSize(float topHeight, float bottomHeight)
  {
    // The sizes are skipped only when both heights are negative. With (-1, 200), both are still
    // applied, and the top height becomes -1.
    if (topHeight < 0 && bottomHeight < 0)
    {
      return;
    }

    topBg.sizeDelta = new Vector2(topBg.sizeDelta.x, topHeight);
    bottomBg.sizeDelta = new Vector2(bottomBg.sizeDelta.x, bottomHeight);
  }
}
