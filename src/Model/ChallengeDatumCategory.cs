/*
 * Pairs a category reference with the references of the questions used from it in a challenge
 * game.
 */
using RaltaRa.LitJson;

namespace Model {
  public class ChallengeDatumCategory {
    [JsonAlias("category_reference", false)]
    public readonly string CategoryReference;

    [JsonAlias("question_references", false)]
    public readonly string[] QuestionReferences;

    public ChallengeDatumCategory() { /* Needed for deserialization */ }
    public ChallengeDatumCategory(string categoryReference, string[] questionReferences) {
      this.CategoryReference = categoryReference;
      // The array is stored as given, not copied, so later changes to it by the caller show
      // through this object.
      this.QuestionReferences = questionReferences;
    }
  }
}
