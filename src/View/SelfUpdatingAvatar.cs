/*
 * Shows the current user's avatar and name, set once on Start and kept current through static
 * events. If a generic avatar instantiator is assigned, that avatar is built with the user's
 * active title. Otherwise the profile picture and a title holder are used, and saved avatars
 * update the picture. Names are cut to MAX_NAME_LENGTH characters.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace View
{
  public class SelfUpdatingAvatar : MonoBehaviour
  {

    private const int MAX_NAME_LENGTH = 10;

    [SerializeField] private GenericAvatarInstantiator genericAvatarPrefabber;
    [SerializeField] private Text nameText;
    [SerializeField] private Image profilePicture;
    [SerializeField] private PrefabInstantiator titleHolder;
    private GenericAvatar genericAvatar;

    /// <summary>
    /// Depends only on whether the inspector field is assigned. RegisterListeners and
    /// UnregisterListeners therefore see the same value, and handlers are removed exactly as they
    /// were added.
    /// </summary>
    private bool UsingGenericAvatar
    {
      get
      {
        return genericAvatarPrefabber != null;
      }
    }


    #region Lifecycle

    private void Start()
    {
      User user = Valrovan.Instance.User;

      if (UsingGenericAvatar)
      {
        genericAvatar = genericAvatarPrefabber.Instantiate();
        genericAvatar.Initialize(user, user.PlayerIdentifier, TitleHelper.GetActive());
      }
      else
      {
        UpdateProfilePic(user.Avatar.SpriteFromTexture2D());

        titleHolder.Instantiate<TitleHolder>();
      }

      UpdateName(user.Name);

      RegisterListeners();
    }

    private void UpdateName(string name)
    {
      nameText.text = TextFormatter.Truncate(name, MAX_NAME_LENGTH);
    }

    private void UpdateProfilePic(Sprite profilePic)
    {
      profilePicture.sprite = profilePic;
    }


    private void OnDestroy()
    {
      UnregisterListeners();
    }

    #endregion


    #region Listeners

    private void RegisterListeners()
    {
      if (!UsingGenericAvatar)
      {
        AuthenticatedUserSocialDataManager.OnAvatarSaved += UpdateProfilePic;
      }
      AuthenticationStore.OnUserNameUpdate += UpdateName;
    }

    private void UnregisterListeners()
    {
      if (!UsingGenericAvatar)
      {
        AuthenticatedUserSocialDataManager.OnAvatarSaved -= UpdateProfilePic;
      }
      AuthenticationStore.OnUserNameUpdate -= UpdateName;
    }

    #endregion

  }

}
