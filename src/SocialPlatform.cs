/*
 * Social platform values. Facebook is 0 and is therefore the enum's default.
 */
using UnityEngine;

public enum SocialPlatform
{
	Facebook,
	GooglePlay,
	GameCenter,
	Guest
}
