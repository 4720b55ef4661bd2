using UnityEngine;
using UnityEngine.UI;

namespace View.LeaderboardPanel
{
  /// <summary>
  /// Header of the friends board; the invite segment is only added once the account is authorized.
  /// </summary>
  public class FacebookTopSegment : MonoBehaviour
  {
    [SerializeField] private Utilities.PrefabInstantiator inviteFriendsSegmentPrefabber;
    [SerializeField] private Utilities.PrefabInstantiator entryHeadingsPrefabber;

    const string INVITE_BUTTON_LOG_EVENT_NAME = "leaderboard_fb_invite_friends_button_click";

    private InviteFriendsSegment inviteFriendsSegment;

    /// <summary>
    /// Creates the invite segment on the first call and initializes it again on each later one;
    /// every authorized refresh calls it.
    /// </summary>
    public void AfterAuth()
    {
      inviteFriendsSegment = inviteFriendsSegmentPrefabber.Instantiate<InviteFriendsSegment>();
      inviteFriendsSegment.Initialize(FriendTracker.LatestFriendCount, INVITE_BUTTON_LOG_EVENT_NAME);
    }

    void Start()
    {
      entryHeadingsPrefabber.Instantiate<GameObject>();
    }
  }
}
