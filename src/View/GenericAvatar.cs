/*
 * Shows an avatar built from a player identifier and keeps its title and picture current when that
 * identifier belongs to the signed-in user. Initialize builds the data through a builder and uses
 * the player background and local avatar sprite only for the user's own id. While enabled and
 * linked to the local player, the component listens for title changes and saved avatars. On each
 * event it copies the current data into a new builder, changes one field, rebuilds it and
 * re-initializes the view. Subscription happens only in OnEnable, so a component already enabled
 * when Initialize runs subscribes only after it is next disabled and enabled.
 */
using Model;
using UnityEngine;
using Utilities;

namespace View {
  // This is meant to be a more generic avatar used in places where the information
  // we have isn't enough to instantiate a full Opponent object.
  public class GenericAvatar : MonoBehaviour {
    [SerializeField] private AvatarView avatar;
    [SerializeField] private Sprite playerAvatarBackgroundSprite;
    [SerializeField] private Sprite otherAvatarBackgroundSprite;

    private User actualUser;
    private AvatarData data;
    private bool registeredEvents;

    public void Initialize(User actualUser, PlayerIdentifier identifier, string titleReference = null) {
      this.actualUser = actualUser;

      AvatarDataBuilder builder = new AvatarDataBuilder();
      Sprite backgroundSprite = otherAvatarBackgroundSprite;
      // The user's own id gets the player background and the user's avatar sprite; any other id
      // gets the other background and no sprite from here.
      if (identifier.MatchesId(this.actualUser.Id)) {
        backgroundSprite = playerAvatarBackgroundSprite;
        builder.AvatarSprite(actualUser.Avatar.SpriteFromTexture2D());
      }

      data = builder.PlayerIdentifier(identifier).BackgroundSprite(backgroundSprite).TitleReference(titleReference)
          .Build();

      avatar.Initialize(data);
    }

    public void InitializeViewProperties(bool showTitle, TextType titleTextSize, bool titleBestFit, bool clickable) {
      avatar.InitializeViewProperties(showTitle, titleTextSize, titleBestFit, clickable);
    }

    public void LoadAvatar() {
      avatar.LoadAvatarIfNeeded();
    }

    private void UpdateTitle(string titleReference) {
      // Only the four fields copied in CopyCurrentData carry over into the rebuilt data.
      data = CopyCurrentData().TitleReference(titleReference).Build();

      avatar.Initialize(data);
    }

    private void UpdateProfilePic(Sprite profilePic) {
      data = CopyCurrentData().AvatarSprite(profilePic).Build();

      avatar.Initialize(data);
    }

    private void UpdateDataForLocalPlayer() {
      UpdateTitle(TitleHelper.GetActive());
      UpdateProfilePic(actualUser.Avatar.SpriteFromTexture2D());
    }

    private AvatarDataBuilder CopyCurrentData() {
      return new AvatarDataBuilder()
          .AvatarSprite(data.AvatarSprite)
          .BackgroundSprite(data.BackgroundSprite)
          .PlayerIdentifier(data.Identifier)
          .TitleReference(data.TitleReference);
    }

    private void OnEnable() {
      RegisterPlayerEvents();
    }

    private void OnDisable() {
      UnregisterPlayerEvents();
    }

    private void RegisterPlayerEvents() {
      if (registeredEvents) {
        return;
      }

      // Uses the partial-identifier match rather than the MatchesId test in Initialize; avatars of
      // other players return here and never subscribe.
      if (actualUser == null || !data.Identifier.MatchesPartOfPlayerIdentifier(actualUser.PlayerIdentifier)) {
        return;
      }

      registeredEvents = true;
      // Refreshes first, so changes made while the component was disabled show before it starts
      // listening.
      UpdateDataForLocalPlayer();

      // These are static events, so the matching removal in OnDisable keeps them from calling this
      // component after it is disabled.
      TitleHelper.OnChange += UpdateTitle;
      AuthenticatedUserSocialDataManager.OnAvatarSaved += UpdateProfilePic;
    }

    private void UnregisterPlayerEvents() {
      if (!registeredEvents) {
        return;
      }

      TitleHelper.OnChange -= UpdateTitle;
      AuthenticatedUserSocialDataManager.OnAvatarSaved -= UpdateProfilePic;

      registeredEvents = false;
    }
  }
}
