/*
 * Shows one friend as a selectable profile tile for a challenge. Initialize fetches the name and
 * picture by Facebook id, sets whether the tile can be picked and whether it shows a crown, then
 * resets it to unselected. A click flips the selection through ToggleSelection, which updates the
 * backgrounds and marker, reports the new state to the caller's callback and plays a sound when
 * selecting. ToggleSelectability gates all of this and dims the tile when it is off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class ChallengeFriendProfile : MonoBehaviour
{
    /// <summary>
    /// Display names are cut to this many characters after being reduced to first name plus last
    /// initial.
    /// </summary>
    const int MAX_NAME_LENGTH = 7;

    [SerializeField] private Image profilePic;
    [SerializeField] private CanvasGroup profilePicBackgroundNormal;
    [SerializeField] private CanvasGroup profilePicBackgroundSelected;
    /// <summary>
    /// Alpha given to the name, the picture and both backgrounds while the tile is not selectable;
    /// selectable tiles use 1.
    /// </summary>
    [SerializeField] private float greyOutAlpha;
    [SerializeField] private GameObject selectedContainer;
    [SerializeField] private Text profileName;
    [SerializeField] private JButton selectProfileButton;
    [SerializeField] private GameObject crown;

    private UnityAction<bool> onSelectCallback;
    private bool selectable;

    public bool IsSelected { get; set; }

    public void Initialize(string fbId, UnityAction<bool> onSelectCallback, bool selectable, bool rematchable)
    {
        // The name arrives in this callback, so the label can change after Initialize has
        // returned.
        AuthenticatedUserSocialDataManager.FetchFbUserNameUsingBestAuthToken(fbId, (string firstName, string lastName) => {
            profileName.text = TextFormatter.Truncate(TextFormatter.FirstNameLastInitial(firstName, lastName), MAX_NAME_LENGTH);
        });
        this.FetchAndPopulateAvatarFromFacebook(fbId, profilePic);

        this.onSelectCallback = onSelectCallback;
        // This must run before the unselect below, because ToggleSelection returns early unless
        // selectable is already set. A tile created unselectable therefore skips that reset and
        // never calls the callback.
        ToggleSelectability(selectable);
        crown.SetActive(rematchable);

        // Always initialize as unselected
        ToggleSelection(false);

        // The click reads IsSelected at the moment of the click, so each press inverts the current
        // state.
        selectProfileButton.SetAction(() => ToggleSelection(!IsSelected));
    }

    public void ToggleSelection(bool isSelected)
    {
        if (!selectable) {
            return;
        }

        IsSelected = isSelected;

        profilePicBackgroundNormal.gameObject.SetActive(!IsSelected);
        profilePicBackgroundSelected.gameObject.SetActive(IsSelected);
        selectedContainer.SetActive(IsSelected);
        // This is called on every accepted toggle, including the false from Initialize, so the
        // caller gets one unselect per selectable tile at setup.
        onSelectCallback(IsSelected);
        if(isSelected)
        {
            MasterAudio.FireCustomEvent("selectFriend", Vector3.zero, true);
        }
    }

    public void ToggleSelectability(bool selectable)
    {
        this.selectable = selectable;
        selectProfileButton.Interactable = this.selectable;
        float alpha = this.selectable ? 1f : greyOutAlpha;
        profileName.SetAlpha(alpha);
        profilePicBackgroundNormal.alpha = alpha;
        profilePicBackgroundSelected.alpha = alpha;
        profilePic.SetAlpha(alpha);
    }
}
