/*
 * Fills one leaderboard row from either a ranked entry or a bare user. It sets a trophy or rank
 * text, a truncated name, formatted points, the sprites and a newly instantiated avatar. Both
 * Initialize overloads share the same rank, name and avatar helpers. The user overload is virtual
 * so that a subclass can add fields.
 */
namespace View {
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using Model;
	
	public class EventLeaderboardEntry : MonoBehaviour {
		[SerializeField] private Utilities.GenericAvatarInstantiator avatarPrefabber;
		[SerializeField] private Text rank;
		[SerializeField] private Image trophy;
		[SerializeField] private Text playerName;
		[SerializeField] private Image pointsIcon;
		[SerializeField] private Text points;
		[SerializeField] private Image background;
		[SerializeField] private int maxLength;
		private GenericAvatar avatar;


		public virtual void Initialize(User user, Sprite background, Sprite pointsIcon)
		{
			// A rank of -1 fails the trophy test, so the text rank is shown with whatever
			// TextFormatter.Rank produces for -1.
			SetRank (-1, string.Empty);
			SetName (user.Name);
			points.text = TextFormatter.Cash (0);
			this.pointsIcon.sprite = pointsIcon;
			this.background.sprite = background;
			SetUpAvatar (user, user.PlayerIdentifier);
		}


		public void Initialize(Model.LeaderboardEntry entryModel, Sprite background, Sprite pointsIcon, string leaderboardTypeForRankIcon, User localUser)
		{
			SetRank (entryModel.Rank, leaderboardTypeForRankIcon);
			SetName (entryModel.Name);
			points.text = TextFormatter.Cash (entryModel.Score);
			this.pointsIcon.sprite = pointsIcon;
			this.background.sprite = background;
			SetUpAvatar (localUser, new PlayerIdentifier (entryModel.UserId, entryModel.FacebookId));
		}


		private void SetUpAvatar(User localUser, PlayerIdentifier identifier)
		{
			// Each Initialize call instantiates a fresh avatar, and the field keeps only the
			// latest one.
			avatar = avatarPrefabber.Instantiate ();
			avatar.Initialize (localUser, identifier);
			avatar.LoadAvatar ();
		}


		private void SetName(string name)
		{
			// An empty name is replaced by the translated placeholder before the result is cut to
			// maxLength.
			playerName.text = TextFormatter.Truncate (TextFormatter.ReplaceIfEmpty (name, TranslationStore.GetTranslation ("leaderboard_no_name")), maxLength);
		}


		private void SetRank(int rank, string leaderboardTypeForRankIcon)
		{
			// Ranks 1 to 3 show a trophy icon picked by rank and the type key. For example, rank 3
			// gets a trophy, while rank 4, 0 or -1 gets text.
			bool useTrophy = rank > 0 && rank < 4;
			trophy.gameObject.SetActive (useTrophy);
			this.rank.gameObject.SetActive (!useTrophy);
			if (useTrophy) {
				trophy.sprite = Gilbert.LeaderboardRankIcon (rank, leaderboardTypeForRankIcon);
			} else {
				this.rank.text = TextFormatter.Rank (rank);
			}
		}
	}
}
