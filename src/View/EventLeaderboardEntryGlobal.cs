/*
 * Adds a reward amount to a leaderboard row. The ranked overload delegates to the base initializer
 * and then writes the amount, while the user overload writes zero.
 */
namespace View {
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using Model;
	
	public class EventLeaderboardEntryGlobal : EventLeaderboardEntry {
		[SerializeField] private Text rewardAmount;


		public void Initialize(Model.LeaderboardEntry entryModel, Sprite background, Sprite pointsIcon, int rewardAmount, string leaderboardTypeForRankIcon, User localUser)
		{
			// This call resolves to the base overload, which has no reward argument.
			Initialize (entryModel, background, pointsIcon, leaderboardTypeForRankIcon, localUser);
			this.rewardAmount.text = TextFormatter.Cash (rewardAmount);
		}


		public override void Initialize(User user, Sprite background, Sprite pointsIcon)
		{
			base.Initialize (user, background, pointsIcon);
			rewardAmount.text = TextFormatter.Cash (0);
		}
	}
}
