/*
 * Collects the values for a CategoryQuestionTransitionerData through chained setters, each storing
 * one value in a private staging instance and returning the builder. Build copies the staged
 * values into a fresh object, so setter calls made afterwards do not alter data already built.
 * Build also works out the subject image properties itself, from whatever the subject transform's
 * Image shows at that moment. There is no setter for those properties; they come only from Build.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class CategoryQuestionTransitionerDataBuilder
    {
        /// <summary>
        /// Staging instance only; its SubjectImgProperties is never set here, since Build computes
        /// that value directly.
        /// </summary>
        private readonly CategoryQuestionTransitionerData data = new CategoryQuestionTransitionerData();

        public CategoryQuestionTransitionerDataBuilder()
        {
        }

        public CategoryQuestionTransitionerDataBuilder Theme(IGameTheme theme)
        {
            data.Theme = theme;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder Stage(Model.Stage stage)
        {
            data.Stage = stage;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder Players(Players players)
        {
            data.Players = players;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder QuestionTransform(RectTransform questionTransform)
        {
            data.QuestionTransform = questionTransform;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder QuestionCellSprite(Sprite sprite)
        {
            data.QuestionCellSprite = sprite;
            return this;
        }

        /// <summary>
        /// Left unset, Amount and QuestionNumber stay 0 and DailyDouble stays false in the built
        /// data.
        /// </summary>
        public CategoryQuestionTransitionerDataBuilder Amount(int amount)
        {
            data.Amount = amount;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder QuestionCounterAnimator(QuestionCounterAnimator animator)
        {
            data.QuestionCounterAnimator = animator;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder DailyDouble(bool dailyDouble)
        {
            data.DailyDouble = dailyDouble;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder SubjectTransform(RectTransform subjectTransform)
        {
            data.SubjectTransform = subjectTransform;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder QuestionNumber(int questionNumber)
        {
            data.QuestionNumber = questionNumber;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder Category(Model.Category category)
        {
            data.Category = category;
            return this;
        }

        public CategoryQuestionTransitionerDataBuilder CollectibleSprite(Sprite sprite)
        {
            data.CollectibleSprite = sprite;
            return this;
        }

        public CategoryQuestionTransitionerData Build()
        {
            // A new object per call: two Build calls give distinct instances, and the second
            // reflects any setter called between them.
            return new CategoryQuestionTransitionerData
            {
                Theme = data.Theme,
                Stage = data.Stage,
                Players = data.Players,
                QuestionTransform = data.QuestionTransform,
                QuestionCellSprite = data.QuestionCellSprite,
                Amount = data.Amount,
                QuestionCounterAnimator = data.QuestionCounterAnimator,
                DailyDouble = data.DailyDouble,
                SubjectTransform = data.SubjectTransform,
                QuestionNumber = data.QuestionNumber,
                Category = data.Category,
                CollectibleSprite = data.CollectibleSprite,
                SubjectImgProperties = SubjectImageOf(data.SubjectTransform)
            };
        }

        /// <summary>
        /// The board cell's reveal image is given the subject icon when the subject is revealed, so
        /// the flying cell copies what it was given.
        /// </summary>
        private static ImageProperties SubjectImageOf(RectTransform subjectTransform)
        {
            // No subject transform, as when SubjectTransform was never set, means there is no icon
            // to copy.
            if (subjectTransform == null)
            {
                return null;
            }

            // A transform with no Image, or an Image whose sprite is null, gives null, so the
            // flying cell shows no subject icon rather than an empty image.
            Image image = subjectTransform.GetComponent<Image>();
            if (image == null || image.sprite == null)
            {
                return null;
            }

            // Only the sprite and material are carried over; the Image's color, size and other
            // settings are not.
            return new ImagePropertiesBuilder()
                .Sprite(image.sprite)
                .Material(image.material)
                .Build();
        }
    }
}
