/*
 * Header of the challenges panel: Initialize wires the info button and creates the invite-friends
 * segment, then PopulatePreAuth or PopulatePostAuth refreshes it. Before login the info button is
 * disabled and invite progress is shown for zero friends; after login the button is enabled and
 * the latest tracked friend count is used.
 */
using UnityEngine;
using Utilities;

namespace View
{
  public class SocialChallengeHeaderSegment : MonoBehaviour
  {
    private const string INVITE_BUTTON_LOG_EVENT_NAME = "challenge_tab_invite_friends_button";

    [SerializeField] private JButton infoButton;
    [SerializeField] private PrefabInstantiator inviteFriendsSegmentPrefabber;

    private InviteFriendsSegment inviteFriendsSegment;

    public void Initialize(UnityEngine.Events.UnityAction infoButtonAction)
    {
      infoButton.SetAction(infoButtonAction);
      inviteFriendsSegment = inviteFriendsSegmentPrefabber.Instantiate<InviteFriendsSegment>();
    }

    public void PopulatePreAuth()
    {
      infoButton.Interactable = false;
      inviteFriendsSegment.Initialize(0, INVITE_BUTTON_LOG_EVENT_NAME);
    }

    public void PopulatePostAuth()
    {
      infoButton.Interactable = true;
      inviteFriendsSegment.Initialize(FriendTracker.LatestFriendCount, INVITE_BUTTON_LOG_EVENT_NAME);
    }
  }
}
