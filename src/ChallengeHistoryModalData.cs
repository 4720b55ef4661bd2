/*
 * Carries the opponent's Facebook id, equipped title and challenged friends list to the history
 * modal. The fields are readonly, but whoever holds the list can still change its contents.
 */
using System.Collections.Generic;

public struct ChallengeHistoryModalData
{
    public readonly string OpponentFbId;
    public readonly string OpponentEquippedTitle;
    public readonly List<string> ChallengedFacebookFriends;

    public ChallengeHistoryModalData(string opponentFbId, string opponentEquippedTitle, List<string> challengedFacebookFriends)
    {
        OpponentFbId = opponentFbId;
        OpponentEquippedTitle = opponentEquippedTitle;
        ChallengedFacebookFriends = challengedFacebookFriends;
    }
}
