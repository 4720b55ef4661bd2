/*
 * Renders a player's avatar, background and optional title from AvatarData, and reports clicks
 * with the player's identifier to PlayerProfileManager. InitializeViewProperties sets title
 * visibility, title font and clickability, and it must run before Initialize for the title to
 * appear, since Initialize reads showTitle. LoadAvatarIfNeeded replaces the default picture with
 * the Facebook picture.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace View
{
    public class AvatarView : MonoBehaviour
    {
        [SerializeField] private TitleHolderInstantiator titlePrefabber;
        [SerializeField] private Image avatar;
        [SerializeField] private Image avatarBackground;
        [SerializeField] private JButton button;
        [SerializeField] private Sprite defaultAvatarSprite;

        private AvatarData data;
        TitleHolder title;
        private bool showTitle;

        public void Initialize(AvatarData data)
        {
            this.data = data;
            if (showTitle) {
                title = titlePrefabber.Instantiate<TitleHolder>();
                title.Initialize(data.TitleReference);
            }
            // Unity's object check treats a missing or destroyed sprite as absent, which falls
            // back to the default picture.
            if (data.AvatarSprite)
            {
                avatar.sprite = data.AvatarSprite;
            }
            else
            {
                avatar.sprite = defaultAvatarSprite;
            }
            avatarBackground.sprite = data.BackgroundSprite;
        }

        public void InitializeViewProperties(bool showTitle, TextType titleTextSize, bool titleBestFit, bool clickable)
        {
            SetButtonClickable(clickable);
            this.showTitle = showTitle;
            if (!this.showTitle) {
                return;
            }
            SetTitleFontProperties(titleTextSize, titleBestFit);
        }

        public void LoadAvatarIfNeeded()
        {
            // Returns when a real sprite is already set or the player has no Facebook id, so a
            // fetch only replaces the default picture.
            if (avatar.sprite != defaultAvatarSprite || !data.Identifier.HasFacebookId()) {
                return;
            }
            this.FetchAndPopulateAvatarFromFacebook(data.Identifier.FacebookId, avatar);
        }

        private void SetTitleFontProperties(TextType textSize, bool bestFit)
        {
            // This is always true when reached from InitializeViewProperties, which returns first
            // when showTitle is off.
            if (showTitle) {
                // This creates the title holder, which Initialize reuses while showTitle is on.
                title = titlePrefabber.Instantiate<TitleHolder>();
                title.SetTitleFontSize(textSize, bestFit);
            }
        }

        private void SetButtonClickable(bool clickable)
        {
            UpdateButtonAction(clickable);
        }

        private void UpdateButtonAction(bool clickable)
        {
            if (clickable) {
                // The click sends the identifier held from the last Initialize call.
                button.SetAction(OnButtonClicked);
            } else {
                button.RemoveActions();
            }
        }

        void OnButtonClicked()
        {
            PlayerProfileManager.InvokeOnAvatarClickedEvent(data.Identifier);
        }
    }
}
