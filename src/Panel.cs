/*
 * Base for lobby panels: supplies the icons and name a navigation cell is built from, offers empty
 * focus hooks for subclasses to override, and toggles the panel's content object. NavCell must be
 * assigned before SetNotificationBubble is used.
 */
using UnityEngine;
using View;

public abstract class Panel : MonoBehaviour {
  [SerializeField] private Sprite unselectedIcon;
  [SerializeField] private Sprite selectedIcon;
  [SerializeField] private LobbyPanelName panelName;
  [SerializeField] private GameObject panelContent;

  public Sprite UnselectedIcon { get { return unselectedIcon; } }
  public Sprite SelectedIcon { get { return selectedIcon; } }
  public NavBarCell NavCell { get; set; }
  public bool IsFocused { get; set; }

  public virtual void FocusIn() { }
  public virtual void FocusOut() { }
  public virtual void PreFocusIn() { }
  public virtual void PreFocusOut() { }

  public LobbyPanelName GetName() {
    return panelName;
  }

  public void TogglePanelContentVisibility(bool isVisible) {
    panelContent.SetActive(isVisible);
  }

  protected void SetNotificationBubble(int count, int maxLength) {
    // Zero or negative counts hide the badge instead of showing a number; positive counts are
    // formatted through CappedNumber with maxLength.
    if (count <= 0) {
        NavCell.HideNotificationBubble();
        return;
    }
    NavCell.SetNotificationBubble(TextFormatter.CappedNumber(count, maxLength));
  }
}
