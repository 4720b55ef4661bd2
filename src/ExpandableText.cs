/*
 * Shows a short text and, when a longer form has been set, opens a bubble with that longer form
 * when the button is clicked. SetText stores both strings and Start wires the button. The bubble
 * is created on the first click and parented to this object; later clicks reuse it and initialize
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Text))]
public class ExpandableText : MonoBehaviour {
    [SerializeField] JButton expandableTextButton;
    [SerializeField] View.ExpandableTextBubble expandableTextBubblePrefab;
    Text text;
    ScrollRect parentScrollRect;
    View.ExpandableTextBubble expandableTextBubble;
    string expandedAmount;

    /// <summary>
    /// A null expanded string makes clicks do nothing.
    /// </summary>
    public bool HasExpandedAmount { get { return expandedAmount != null; } }
    public string ExpandedAmount { get { return expandedAmount; } }
    public Text TextComponent {
        get {
            // Looked up on first use, so SetText works even when it is called before Start.
            if (text == null) {
                text = GetComponent<Text>();
            }

            return text;
        }
    }

    public void Start() {
        expandableTextButton.SetAction(InstantiateTextBubble);
    }

    public void SetText(string displayAmount, string expandedAmount = null) {
        this.expandedAmount = expandedAmount;
        TextComponent.text = displayAmount;
    }

    public void SetParentScrollRect(ScrollRect scrollRect) {
        parentScrollRect = scrollRect;
    }

    void InstantiateTextBubble() {
        if (!HasExpandedAmount) return;

        if (expandableTextBubble == null) {
            expandableTextBubble = Instantiate(expandableTextBubblePrefab);
            expandableTextBubble.transform.SetParent(transform);
            // Zero local position puts the bubble at this object's origin.
            expandableTextBubble.transform.localPosition = Vector3.zero;
        }

        // Runs on every click with the current expanded text and scroll rect, so a SetText made
        // after the bubble exists is picked up.
        expandableTextBubble.Initialize(expandedAmount, parentScrollRect);
    }
}
