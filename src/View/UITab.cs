/*
 * A tab whose button reports tabName to the select handler passed in, which in UITabs is
 * SelectTab. Select and Deselect recolour both images and run the optional callbacks. With
 * shrinking on, Deselect raises the bottom edge by DISABLED_TAB_OFFSET and Select puts it back.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View {
  public class UITab : MonoBehaviour {
    private const float DISABLED_TAB_OFFSET = 3f;
    [SerializeField] private string tabName;
    [SerializeField] private FlexibleImage lower;
    [SerializeField] private FlexibleImage upper;
    [SerializeField] private Color lowerDisabledColor;
    [SerializeField] private Color upperDisabledColor;
    [SerializeField] private Color lowerEnabledColor;
    [SerializeField] private Color upperEnabledColor;
    [SerializeField] private JButton button;

    private UnityAction selectAction;
    private UnityAction deselectAction;

    public string Reference { get { return tabName; } }

    private RectTransform rt;
    private RectTransform RT {
      get { return transform as RectTransform; }
    }

    private bool shrinkOnDisable;
    public void Initialize(UnityAction<string> selectTabAction, UnityAction selectAction = null, UnityAction deselectAction = null, bool shrinkOnDisable = false) {
      // The tab does not select itself on click; the handler decides and calls Select or Deselect.
      button.SetAction(()=>selectTabAction(tabName));
      this.selectAction = selectAction;
      this.deselectAction = deselectAction;
      this.shrinkOnDisable = shrinkOnDisable;
    }

    public void Select() {
      lower.color = lowerEnabledColor;
      upper.color = upperEnabledColor;
      selectAction.SafeInvoke();

      if (shrinkOnDisable) {
        // A bottom offset of 0 puts the lower edge back on its anchor; Deselect moves it up by 3.
        RT.offsetMin = new Vector2(RT.offsetMin.x, 0);
      }
    }

    public void Deselect(bool forceShrink = false) {
      lower.color = lowerDisabledColor;
      upper.color = upperDisabledColor;
      deselectAction.SafeInvoke();

      // forceShrink lets PopulateTabDict shrink tabs before Initialize has set shrinkOnDisable.
      if (forceShrink || shrinkOnDisable) {
        RT.offsetMin = new Vector2(RT.offsetMin.x, DISABLED_TAB_OFFSET);
      }
    }
  }
}
