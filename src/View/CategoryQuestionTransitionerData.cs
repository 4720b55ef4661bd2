using UnityEngine;

namespace View
{
    /// <summary>
    /// The chosen board cell and what the cell flying from the board to the clue shows: its
    /// sprite, amount, subject icon, collectible and daily double state.
    /// </summary>
    public class CategoryQuestionTransitionerData
    {
        public IGameTheme Theme { get; internal set; }
        public Model.Stage Stage { get; internal set; }
        public Players Players { get; internal set; }
        public RectTransform QuestionTransform { get; internal set; }
        public Sprite QuestionCellSprite { get; internal set; }
        public int Amount { get; internal set; }
        public QuestionCounterAnimator QuestionCounterAnimator { get; internal set; }
        public bool DailyDouble { get; internal set; }
        public RectTransform SubjectTransform { get; internal set; }
        public int QuestionNumber { get; internal set; }
        public Model.Category Category { get; internal set; }
        public Sprite CollectibleSprite { get; internal set; }

        /// <summary>
        /// The subject icon the board cell shows for this clue, or null when the subject is not
        /// revealed there.
        /// </summary>
        public ImageProperties SubjectImgProperties { get; internal set; }
    }
}
