using System.Collections.Generic;
using UnityEngine;

namespace View
{
    /// <summary>
    /// Plays the players' results animation (each player's own animator, set up with its rank)
    /// and tells the parent to go on once every player has finished; at the end it moves the
    /// players off the screen.
    /// </summary>
    public class ResultsPlayersAnimator : MonoBehaviour
    {
        [SerializeField] private CanvasGroup playersGroup;
        [SerializeField] private RectTransform playersContainer;
        [SerializeField] private float leaveTime = 0.5f;
        [SerializeField] private float leaveDistance = 1200f;

        private List<Player> playerViews = new List<Player>();
        private IResultsAnimatorParent parent;
        private int playersStillAnimating;

        public void InitializeForResults(List<Player> playerViews, bool endOfGame)
        {
            this.playerViews = playerViews ?? new List<Player>();
            foreach (Player playerView in this.playerViews)
            {
                playerView.InitializeAnimatorForResults(endOfGame);
            }
        }

        /// <summary>
        /// Each player's animator reports back through FinishedAnimating; with no players the
        /// parent goes on at once.
        /// </summary>
        public void BeginResultsAnimation(IResultsAnimatorParent parent)
        {
            this.parent = parent;
            playersStillAnimating = playerViews.Count;
            if (playersStillAnimating == 0)
            {
                parent.Continue();
                return;
            }

            foreach (Player playerView in playerViews)
            {
                playerView.Animator.BeginResultsAnimation(this);
            }
        }

        /// <summary>
        /// Called by each player's animator when it is done; the last one lets the parent go on.
        /// </summary>
        public void FinishedAnimating()
        {
            if (playersStillAnimating <= 0)
            {
                return;
            }

            playersStillAnimating--;
            if (playersStillAnimating == 0 && parent != null)
            {
                parent.Continue();
            }
        }

        /// <summary>
        /// Slides the players out to the left while they fade, then lets the parent go on.
        /// </summary>
        public void LeaveScreen(IResultsAnimatorParent parent)
        {
            Vector3 offScreen = playersContainer.localPosition - new Vector3(leaveDistance, 0f, 0f);
            LeanTween.moveLocal(playersContainer.gameObject, offScreen, leaveTime)
                .setEase(LeanTweenType.easeInQuad);
            LeanTween.alphaCanvas(playersGroup, 0f, leaveTime)
                .setEase(LeanTweenType.easeInQuad)
                .setOnComplete(() => parent.Continue());
        }
    }
}
