/*
 * Drives one navigation cell's look: its icons, label, background width, notification badge and an
 * optional info bubble. Initialize must run before Select, Deselect or the badge methods, because
 * it caches the badge's RectTransform and its starting position. Select and Deselect swap the
 * icons, show or hide the label, resize the cell to its background sprite and move the badge
 * between a fixed spot and the cached one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Utilities;
using View;

public class NavBarCell : MonoBehaviour {
  [SerializeField] private Sprite smallBg;
  [SerializeField] private Sprite largeBg;

  [SerializeField] private LayoutElement layoutElement;
  [SerializeField] private Image background;
  [SerializeField] private Image unselectedIcon;
  [SerializeField] private Image selectedIcon;
  [SerializeField] private Text text;
  [SerializeField] private JButton button;
  [SerializeField] private Text notificationText;
  [SerializeField] private Image notificationBackground;
  [SerializeField] private Animator animator;
  [SerializeField] private PrefabInstantiator infoBubblePrefabber;

  private RectTransform notificationBubbleRect;
  private Vector2 originalNotificationBubblePosition;
  private ExpandableTextBubble infoBubble;
  /// <summary>
  /// Used only to decide which way the info bubble faces.
  /// </summary>
  private int totalCells;

  public LobbyPanelName Name { get; private set; }
  public JButton Button { get { return button; } }
  public int ParentIndex { get; private set; }

  public bool IsSelected { get; private set; }

  public void Initialize(int parentIndex, int totalCells, Sprite unselectedIcon, Sprite selectedIcon, LobbyPanelName panelName, UnityAction onClick) {
    var panelNameStr = panelName.ToString();
    ParentIndex = parentIndex;
    this.totalCells = totalCells;
    this.unselectedIcon.sprite = unselectedIcon;
    this.selectedIcon.sprite = selectedIcon;
    Name = panelName;
    text.text = TranslationStore.GetTranslation(panelNameStr);
    // Renames the GameObject to the panel name, so the hierarchy shows e.g. the enum text instead
    // of the prefab clone name.
    name = panelNameStr;
    button.SetAction(onClick);

    notificationBubbleRect = notificationBackground.GetComponent<RectTransform>();
    // Captured here so Deselect can restore it after Select moves the badge to a fixed position.
    originalNotificationBubblePosition = notificationBubbleRect.anchoredPosition;
    this.selectedIcon.gameObject.SetActive(false);
    this.unselectedIcon.gameObject.SetActive(true);
    this.notificationText.gameObject.SetActive(false);
    this.notificationBackground.gameObject.SetActive(false);
  }

  public void Select() {
    IsSelected = true;
    // Only selection fires an animator trigger; Deselect changes state directly without one.
    animator.SetTrigger("Select");
    ScaleLayoutElementToImageSize(largeBg);
    selectedIcon.gameObject.SetActive(true);
    unselectedIcon.gameObject.SetActive(false);
    notificationBubbleRect.anchoredPosition = new Vector2(37f, 40f);
    text.gameObject.SetActive(true);
  }

  public void Deselect() {
    IsSelected = false;
    selectedIcon.gameObject.SetActive(false);
    unselectedIcon.gameObject.SetActive(true);
    notificationBubbleRect.anchoredPosition = originalNotificationBubblePosition;
    ScaleLayoutElementToImageSize(smallBg);
    text.gameObject.SetActive(false);
  }

  public void HideNotificationBubble() {
    notificationBackground.gameObject.SetActive(false);
    notificationText.gameObject.SetActive(false);
  }

  public void SetNotificationBubble(string text) {
    notificationBackground.gameObject.SetActive(true);
    notificationText.gameObject.SetActive(true);
    notificationText.text = text;
  }

  public void ShowInfoBubble(string text) {
    // The bubble is created once and reused, so the flip is decided only on the first call; later
    // calls only set new text.
    if (infoBubble == null) {
      infoBubble = infoBubblePrefabber.Instantiate<ExpandableTextBubble>();
      // Integer division: with 5 cells, 5 / 2 = 2, so cells at indices 0 and 1 flip and index 2
      // onward does not.
      if (ParentIndex < totalCells / 2) {
        infoBubble.Flip();
      }
    }
    infoBubble.Initialize(text, null);
  }

  private void ScaleLayoutElementToImageSize(Sprite sprite) {
    background.sprite = sprite;
    // Minimum width follows the sprite's pixel width, e.g. a 353-pixel-wide sprite gives 353 /
    // 1.765 = 200.
    layoutElement.minWidth = background.sprite.rect.width / 1.765f;
  }
}
