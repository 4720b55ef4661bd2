/*
 * Animates the player's own leaderboard row from an old standing to a new one. SetBeforeEntry or
 * InitializeWithNoBeforeEntry fills the row. SetAfterEntryAndRankIncrease then stores the target
 * entry and shows the rank change. GoTo moves the row onto another rect while score, rank and
 * level text tween from the before values to the after values. With no before entry, all three
 * tweens are skipped and the rank change text is empty. PopIn plays the flash, scale and particle
 * effect, and Reset restores the pivot, arrow and particles for reuse.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace View {
	/// <summary>
	/// Makes Unity add a LeaderboardEntry wherever this component is added.
	/// </summary>
	[RequireComponent(typeof(LeaderboardEntry))]
	public class AnimatingPlayerEntry : MonoBehaviour {
		[SerializeField] private LeaderboardEntry entry;
		[SerializeField] private RectTransform rectTransform;
		[SerializeField] private float moveTime;
		[SerializeField] private float popInTime;
		[SerializeField] private float shrunkScale;
		[SerializeField] private ParticleSystem[] particles;
		[SerializeField] private Image flash;
		[SerializeField] private CanvasGroup greenArrow;
		[SerializeField] private Text rankIncrease;
		[SerializeField] private Text score;
		[SerializeField] private Text rank;
		[SerializeField] private Text level;


		/// <summary>
		/// Nullable so the pivot is captured once, on the first Reset, and that same value is
		/// restored on every later Reset.
		/// </summary>
		private Vector2? originalPivot;
		
		private Model.LeaderboardEntry beforeEntry;
		private Model.LeaderboardEntry afterEntry;

		/// <summary>
		/// needed to create an exception for certain dollar counts on the leaderboard. 
		/// </summary>
		private string leaderboardType;

		public bool Initialized { get { return entry.Initialized; } }

		public void InitializeWithNoBeforeEntry(LeaderboardEntry.LeaderboardContext leaderboardContext, User user) {
			leaderboardType = leaderboardContext.LeaderboardType;
			beforeEntry = null;
			entry.InitializeWithUser(leaderboardContext, -1, user);
			entry.LoadAvatar();
		}
		
		public void SetBeforeEntry(LeaderboardEntry.LeaderboardContext leaderboardContext, User user, Model.LeaderboardEntry entry) {
			leaderboardType = leaderboardContext.LeaderboardType;
			beforeEntry = entry;
			this.entry.InitializeWithEntryModel(leaderboardContext, -1, user, entry, true, true);
			this.entry.LoadAvatar();
		}

		public string SetAfterEntryAndRankIncrease(Model.LeaderboardEntry afterEntry) {
			this.afterEntry = afterEntry;

			// Lower rank numbers are better, so before minus after counts places gained; going
			// from rank 12 to 8 gives 4, which LeadingPlus formats.
			string rankIncrease = beforeEntry == null ? string.Empty : (beforeEntry.Rank - this.afterEntry.Rank).ToString().LeadingPlus();
			this.rankIncrease.text = rankIncrease;

			return rankIncrease;
		}
    
		public void SetPosition(RectTransform otherRect) {
			// The position copy is deferred to the end of the frame through OnFrameEnd, not
			// applied at once.
			this.OnFrameEnd(()=>transform.position=otherRect.position);
		}

		public LTDescr GoTo(RectTransform otherRect) {
			TweenScore();
			TweenRank();
			TweenLevel();

			// The move tween is returned so the caller can chain completion or timing onto it; the
			// text tweens use the same moveTime.
			return LeanTween.move(gameObject, otherRect.position, moveTime).setEase(LeanTweenType.easeOutQuart);
		}

		public LTDescr PopIn() {
			// The pivot is centred so the scale tween grows and shrinks about the middle, and the
			// row is shifted down by half its height at the same time.
			rectTransform.pivot = new Vector2(0.5f, 0.5f);
			rectTransform.anchoredPosition -= new Vector2(0, 0.5f * rectTransform.rect.height);
			// Flash alpha goes to 0.4 and back once, over popInTime each way.
			LeanTweenHelper.ImageAlpha(flash, 0.4f, popInTime, 0).setEase(LeanTweenType.linear).setLoopPingPong(1);
			// Particles start three quarters of the way into the first half of the pop.
			this.Schedule(popInTime * 0.75f, PlayParticles);
			// Scales to shrunkScale and back once, with easeOutBack overshoot.
			return LeanTween.scale(gameObject, shrunkScale * Vector3.one, popInTime).setLoopPingPong(1).setEase(LeanTweenType.easeOutBack);
		}

		public void Enable() {
			gameObject.SetActive(true);
		}

		public void Disable() {
			gameObject.SetActive(false);
		}

		public void Reset() {
			greenArrow.alpha = 1f;
			originalPivot = originalPivot ?? rectTransform.pivot;
			rectTransform.pivot = originalPivot.Value;
			foreach (ParticleSystem particle in particles) {
				particle.gameObject.SetActive(false);
			}

			flash.color.SetAlpha(0);
		}

		private void PlayParticles() {
			foreach (ParticleSystem particle in particles) {
				particle.gameObject.SetActive(true);
			}
		}

		private void TweenScore() {
			if (beforeEntry == null) {
				return;
			}

			var from = beforeEntry.Score;
			// Once the cash tween ends, SetDollarCount writes the final score, formatted for the
			// stored leaderboardType.
			LeanTweenHelper.TweenCash(score, from, afterEntry.Score, moveTime)
				.setOnComplete(() => entry.SetDollarCount(leaderboardType, afterEntry.Score));
		}

		private void TweenRank() {
			if (beforeEntry == null) {
				return;
			}

			var from = beforeEntry.Rank;
			LeanTweenHelper.TweenCount(rank, from, afterEntry.Rank, moveTime, val=>val.ToString());
		}

		private void TweenLevel() {
			if (beforeEntry == null) {
				return;
			}

			var from = beforeEntry.Level;
			// The level text is only tweened when the level changed.
			if (from != afterEntry.Level) {
				LeanTweenHelper.TweenCount(level, from, afterEntry.Level, moveTime, val=>TranslationStore.GetTranslation("level_interpolate", val.ToString()));
			}
		}
	}
}
