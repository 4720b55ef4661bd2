using UnityEngine;
using UnityEngine.Events;

public class TroubleshootingButton : MonoBehaviour {
    [SerializeField] private JButton button;
    [SerializeField] private Canvas canvas;

    public void Initialize(UnityAction onClick) {
        button.SetAction(onClick);
        SetSortOrderOnTop(true);
    }

    /// <summary>
    /// Sets whether or not to sort this button over all others.
    /// NOTE: to change order of other buttons relative to each other, modify sibling order.
    /// </summary>
    public void SetSortOrderOnTop(bool onTop) {
        // The canvas override sorting is what lifts this button above all the others.
        canvas.overrideSorting = onTop;
    }

    public void SetActive(bool active) {
        button.gameObject.SetActive(active);
    }
}
