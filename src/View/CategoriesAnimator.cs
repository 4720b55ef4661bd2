/*
 * Animates the clue-board pieces in a random order, with an optional stage intro trigger. Play
 * shuffles the pieces and staggers each one's appearance, returning when the last one starts.
 * SetAllActive switches them all at once with no animation.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace View {
    public class CategoriesAnimator : MonoBehaviour {

        #region Static /////////////////////////////

        private const float CATEGORY_SHOW_TIME = .08F;

        private const float CATEGORY_POP_IN_TIME = .16F;

        #endregion

        #region Inspector //////////////////////////

        [SerializeField]
        private Animator stageAnimator;

        [SerializeField]
        private List<GameObject> clueBoardPieces;

        #endregion

        #region Fields /////////////////////////////

        /// <summary>
        /// Hashed once so PlayIntro does not look the name up on every call.
        /// </summary>
        private int introTriggerId = Animator.StringToHash("IntroTrigger");

        #endregion

        #region Methods ////////////////////////////

        /// <summary>
        /// The sound plays only when showing. Each piece starts at i times 0.08 s, so with 10
        /// pieces the last starts at 0.72 s. That is the value returned, and it does not include
        /// the 0.16 s pop-in.
        /// </summary>
        public float Play(bool show = true) {
            if (show) {
                MasterAudio.FireCustomEvent("clueBoardIntro", Vector3.zero);
            }

            // Shuffling the list itself changes the stored order, so each call starts from the
            // previous call's order.
            clueBoardPieces.Shuffle();

            for (var i = 0; i < clueBoardPieces.Count; i++) {
                var piece = clueBoardPieces[i];
                this.Schedule(i*CATEGORY_SHOW_TIME, () => {
                    piece.SetActive(show);
                    LeanTweenHelper.PopIn(piece, 1.1f, CATEGORY_POP_IN_TIME);
                });
            }

            return (clueBoardPieces.Count - 1) * CATEGORY_SHOW_TIME;
        }

        public void SetAllActive(bool active) {
            for (var i = 0; i < clueBoardPieces.Count; i++) {
                clueBoardPieces[i].SetActive(active);
            }
        }

        /// <summary>
        /// The stage animator is optional; without one, PlayIntro does nothing.
        /// </summary>
        public void PlayIntro() {
            if (stageAnimator) {
                stageAnimator.SetTrigger(introTriggerId);
            }
        }

        #endregion
    }
}
