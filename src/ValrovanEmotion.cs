/// <summary>
/// Named Valrovan emotions. None is 0, so an unset field reads as None.
/// </summary>
public enum ValrovanEmotion
{
	None,
	Accuse,
	Disappointed,
	OhWell,
	Preaching,
	TwoThumbsUp,
	WelcomingSmile,
	ArmsUp,
	Inviting,
	MailboxHead,
	PointingBlueTie,
	TwoOpenHands,
	PointingBothHands,
	OneThumbUp,
	PointingUp,
	WoahThere,
	OneOpenHand,
	PointingRedTie,
	CueCard,
	SplashScreen,
}
