/*
 * A button that opens an info bubble with header, body and footer text and closes it after
 * secondsToHideInfoBubbleAfter. Initialize stores the callbacks that show and hide a
 * click-anywhere modal and binds the press to ShowInfoBubble. infoBubbleShowing stops a repeat
 * show or hide. Showing starts a coroutine that later hides the modal and then the bubble;
 * HideInfoBubble stops coroutines, so an early hide cancels that timer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    /// <summary>
    /// Initialize fetches the JButton with GetComponent, so it has to exist.
    /// </summary>
    [RequireComponent(typeof(JButton))]
    public class InfoBubbleButton : MonoBehaviour
    {
        [SerializeField]
        private Text infoBubbleHeader;
        [SerializeField]
        private Text infoBubbleBody;
        [SerializeField]
        private Text infoBubbleFooter;
        
        [SerializeField]
        private InfoBubbleAnimator infoBubbleAnimator;

        [SerializeField]
        private float secondsToHideInfoBubbleAfter;
        
        /// <summary>
        /// ShowInfoBubble invokes both callbacks directly, so Initialize must have supplied them
        /// before the first press.
        /// </summary>
        private UnityAction showClickAnywhereModal;
        private UnityAction hideClickAnywhereModal;
        
        private bool infoBubbleShowing;

        public Text InfoBubbleHeader
        {
	        get
	        {
		        return infoBubbleHeader;
	        }
	        set
	        {
		        infoBubbleHeader = value;
	        }
        }
        
        public Text InfoBubbleBody
        {
	        get
	        {
		        return infoBubbleBody;
	        }
	        set
	        {
		        infoBubbleBody = value;
	        }
        }
        
        public Text InfoBubbleFooter
        {
	        get
	        {
		        return infoBubbleFooter;
	        }
	        set
	        {
		        infoBubbleFooter = value;
	        }
        }

        protected InfoBubbleAnimator InfoBubbleAnimator
        {
        	get
	        {
	        	return infoBubbleAnimator;
	        }
        }
        
        protected float SecondsToHideInfoBubbleAfter
        {
        	get
	        {
	        	return secondsToHideInfoBubbleAfter;
	        }
        }

        protected UnityAction ShowClickAnywhereModal
        {
	        get
	        {
		        return showClickAnywhereModal;
	        }
	        set
	        {
		        showClickAnywhereModal = value;
	        }
        }

        protected UnityAction HideClickAnywhereModal
        {
	        get
	        {
		        return hideClickAnywhereModal;
	        }
	        set
	        {
		        hideClickAnywhereModal = value;
	        }
        }
        
        public void Initialize(UnityAction showClickAnywhereModal, UnityAction hideClickAnywhereModal)
        {
            ShowClickAnywhereModal = showClickAnywhereModal;
            HideClickAnywhereModal = hideClickAnywhereModal;
            
            GetComponent<JButton>().SetAction(ShowInfoBubble);
        }

        /// <summary>
        /// This path does not call the modal hide callback; only the timed close does.
        /// </summary>
        public void HideInfoBubble()
        {
            if (!infoBubbleShowing)
            {
                return;
            }
            infoBubbleShowing = false;

            InfoBubbleAnimator.Hide();
            // Stopping all coroutines cancels the pending timed close, along with any other
            // coroutine running on this component.
            StopAllCoroutines();
        }

        protected void ShowInfoBubble()
        {
            // A press while the bubble is open is ignored, so the close timer is not restarted.
            if (infoBubbleShowing)
            {
                return;
            }
            infoBubbleShowing = true;
            
            InfoBubbleAnimator.Show();
            
            ShowClickAnywhereModal();
            
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("showInfoBubble", Vector3.zero);
            
            // The timer hides the modal first and then the bubble.
            StartCoroutine(Gilbert.Wait(SecondsToHideInfoBubbleAfter, () =>
            {
                HideClickAnywhereModal();
                HideInfoBubble();
            }));
        }
    }
}
