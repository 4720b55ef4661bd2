/*
 * One tab button bound to an ITabContent. A click shows the content, marks the tab selected and
 * raises Selected, which the owning Tabs uses to hide the other tabs. Selection is mirrored into
 * the animator's Selected flag, and the notification bubble follows the content's flag every
 * frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class Tab : MonoBehaviour
    {
        [SerializeField] private Text label;
        [SerializeField] private JButton button;
        [SerializeField] private Animator animator;
        [SerializeField] private GameObject notificationBubble;

        private ITabContent content;
        private bool isSelected;

        public TabSelectedEvent Selected { get; private set; }
        public ScrollRect ScrollRect => content.ScrollRect;

        private bool IsSelected {
            get {
                return isSelected;
            }
            // Every write also drives the animator, which keeps the visuals and the stored flag in
            // step.
            set {
                animator.SetBool("Selected", value);
                isSelected = value;
            }
        }

        public void Initialize(ITabContent content)
        {
            this.content = content;
            label.text = content.Name.Translate();
            // Created here, so Selected is null until Initialize runs and listeners must be added
            // after it.
            Selected = new TabSelectedEvent();
            button.SetAction(Select);
        }

        public void Select()
        {
            content.Show();
            IsSelected = true;
            Selected.Invoke(this);
        }

        public void HideContent()
        {
            content.Hide();
            IsSelected = false;
        }

        public void RemoveOnClick()
        {
            button.RemoveActions();
        }

        private void Update()
        {
            notificationBubble.SetActive(content.HasNotification);
        }

        private void Awake()
        {
            notificationBubble.SetActive(false);
        }

        private void OnEnable()
        {
            // Reapplies the stored flag to the animator when the object is enabled again, so the
            // selected look returns after the tab was inactive.
            IsSelected = isSelected;
        }

        // Events

        public class TabSelectedEvent : UnityEvent<Tab>
        {
        }
    }
}
