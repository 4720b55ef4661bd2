/*
 * Binds a Model.Answer to a clickable answer on screen. SetContent sets the text and whether the
 * answer can be clicked, and picks the checkbox sprite by correctness ahead of time. It then
 * resets the animator and the glow. A tap goes through ShowCheckboxFromTap to the animator, which
 * plays the selection and checkbox animations.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View {
    /// <summary>
    /// A clickable answer on the game screen
    /// </summary>
    public class Answer : MonoBehaviour {

        #region Inspector ///////////////////////////////

        [SerializeField] 
        private Text text;

        [SerializeField] 
        private JButton button;

        [SerializeField] 
        private Image checkbox;

        [SerializeField] 
        private AnswerAnimator animator;

        [SerializeField]
        private GameObject glow;

        [SerializeField] 
        private Sprite correct;

        [SerializeField] 
        private Sprite wrong;

        [SerializeField]
        private RectTransform rectTransform;

        #endregion

        #region Properties //////////////////////////////

        public Model.Answer AnswerModel { get; private set; }

        public RectTransform RectTransform { get { return rectTransform; } }

        #endregion
        #region Methods ////////////////////////////

        /// <summary>
        /// The checkbox sprite is chosen here, so any later reveal already shows the right mark.
        /// Hidden answers cannot be clicked, and the animator applies their hidden state after its
        /// own delay.
        /// </summary>
        public void SetContent(Model.Answer answer) {
            AnswerModel = answer;
            text.text = answer.Text;
            button.Interactable = !answer.Hidden;

            animator.SetHidden(answer.Hidden);

            checkbox.sprite = AnswerModel.Correct ? correct : wrong;

            animator.Initialize();

            HideGlow();
        }

        /// <summary>
        /// Simply reruns SetContent, so it also resets the checkbox animator and turns the glow
        /// off.
        /// </summary>
        public void UpdateView(Model.Answer answer) {
            SetContent(answer);
        }

        public void OnClick(UnityEngine.Events.UnityAction action) {
            button.SetAction(action);
        }

        /// <summary>
        /// Relies on the model stored by SetContent, so SetContent must run first.
        /// </summary>
        public void ShowCheckboxFromTap() {
            animator.SelectAnswer(AnswerModel.Correct);
        }

        public void AutomaticAnswerReveal() {
            animator.AutomaticAnswerReveal();
        }

        public void ShowGlow() {
            glow.SetActive(true);
        }

        public void HideGlow() {
            glow.SetActive(false);
        }

        public void Enable() {
            button.Interactable = true;
        }

        public void Disable() {
            button.Interactable = false;
        }

        public void FinishedAnimating() {
        }
        #endregion
    }
}
