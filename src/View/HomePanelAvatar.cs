/*
 * Avatar on the home panel that exposes its profile button so HomePanel can attach an action.
 */
using UnityEngine;

namespace View
{
    public class HomePanelAvatar : SelfUpdatingAvatar {
      [SerializeField] private JButton userProfileButton;

      public JButton UserProfileButton {
        get { return userProfileButton; }
      }
    }
}
