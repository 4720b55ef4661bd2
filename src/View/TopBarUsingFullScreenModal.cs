/*
 * Adapts a full-screen modal so the game's top bar is hidden while it is open and shown again once
 * it closes. The dismissal settings and OnDismiss are forwarded unchanged to a composed inner
 * modal.
 */
using UnityEngine;

namespace View
{

    public class TopBarUsingFullScreenModal : IModal
    {
        private readonly IModal modal;
        private readonly TopBar topBar;

        public TopBarUsingFullScreenModal(IModal modalImpl, MonoBehaviour modalObj, PanelView panelView, TopBar topBar)
        {
            this.topBar = topBar;

            // Inner chain: SimpleModal wraps the component, PanelTogglingModal adds the panel
            // view, and ObjectShowingModal adds the top bar's own game object.
            modal = new ObjectShowingModal(modalObj, new PanelTogglingModal(new SimpleModal(modalObj, modalImpl), panelView), new ModalShowableObject(topBar.gameObject, true));
        }

        public bool HideWhenOtherModalShowsOnTop
        {
            get { return modal.HideWhenOtherModalShowsOnTop; }
        }

        public NewDismissability Dismissability
        {
            get { return modal.Dismissability; }
        }

        public void OnOpen()
        {
            // The top bar hide is queued and animated before the inner modal opens; OnClose
            // mirrors this with a show.
            topBar.QueueHide();
            topBar.Animate();
            modal.OnOpen();
        }

        public void OnClose()
        {
            topBar.QueueShow();
            topBar.Animate();
            modal.OnClose();
        }

        public void OnDismiss()
        {
            modal.OnDismiss();
        }
    }
}
