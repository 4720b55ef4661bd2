using System.Collections.Generic;
using RaltaRa.LitJson;
using Newtonsoft.Json;

namespace Model
{
    [SQLiteTableName("categories")]
    public class Category
    {
        public int MaxQuestionDifficulty { get; set; }

        [SQLiteColumnName("reference")]
        [JsonAlias("reference", false)]
        public string Reference { get; set; }

        /// <summary>
        /// The localized category name.
        /// </summary>
        [SQLiteColumnName("name")]
        [JsonAlias("name", false)]
        public string Name { get; set; }

        /// <summary>
        /// The questions belonging to this category.
        /// </summary>
        [JsonAlias("questions", false)]
        public List<Question> Questions { get; set; }

        /// <summary>
        /// Set from the pack, not read from the category JSON.
        /// </summary>
        [SQLiteColumnName("pack_reference")]
        /// <summary>
        /// Pack to which this category belongs.
        /// </summary>
        public string PackReference { get; set; }

        /// <summary>
        /// Whether or not the category should count towards player's history.
        /// </summary>
        [SQLiteColumnName("used")]
        public bool Used { get; set; }

        /// <summary>
        /// Most recent player rate of success on category questions.
        /// </summary>
        [JsonAlias("correct_rate", false)]
        [SQLiteColumnName("correct_rate")]
        public float CorrectRate { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Category()
        {
        }

        /// <summary>
        /// Constructor for indicating a category's top-level-category.
        /// </summary>
        public Category(string reference, string name, List<Question> questions, string packReference)
        {
            Reference = reference;
            Name = name;
            Questions = questions;
            PackReference = packReference;
        }

        /// <summary>
        /// Shortcut method for determining whether this category pertains to a set/stage.
        /// </summary>
        /// <returns><c>true</c>, if themed was set, <c>false</c> otherwise.</returns>
        /// <param name="themedPack">Themed pack reference.</param>
        public bool IsThemed(string themedPack)
        {
            return PackReference == themedPack;
        }

        /// <summary>
        /// Locates question of highest difficulty.
        /// </summary>
        /// <returns>The highest difficulty question.</returns>
        public Question HighestDifficultyQuestion()
        {
            // Questions must hold at least one question; on a tie the earlier question is kept.
            Question best = Questions.First();
            for (int i = 1; i < Questions.Count; ++i)
            {
                if (Questions[i].Difficulty > best.Difficulty)
                {
                    best = Questions[i];
                }
            }
            return best;
        }
    }
}
