/*
 * Keeps a local database of quiz packs, categories and questions, and picks categories for a game
 * from it. Load first loads the stores it relies on, then reads the bundled categories JSON and
 * imports each pack whose version is newer than the one PackStore records. Selection runs from
 * GetCategories or GetCategoriesWithAllTheirQuestionsRemaining into FetchCategories, which builds
 * a randomized SQL query from exclusion fragments, and then into GetCategoriesWithQuestions, which
 * attaches questions to each category. The per-question seen flag is the shared state: selection
 * prefers categories and questions not yet seen, and calls ResetCategoriesAndQuestions when too
 * few usable categories remain.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using Utilities;
using Model;
using RaltaRa.LitJson;

public static class CategoryAndQuestionStore {

  /// <summary>
  /// Set only at the end of a successful Load, so a Load that throws is retried on the next call;
  /// Unload clears it so the next Load runs in full again.
  /// </summary>
  private static bool loaded;

  public static void Unload() {
    loaded = false;
  }

  public static void Load(bool force = false) {
    if (loaded && !force) { return; }

    // These stores load first because ImportPacks reads PackStore.PacksInfo and the selection code
    // reads SettingsStore and UserDataStore.
    Database.Load(false);
    PackStore.Load(force);
    SettingsStore.Load(force);
    UserDataStore.Load(force);

    // Questions

    TextAsset packsJson = Resources.Load("Data/categories") as TextAsset;

    if (packsJson == null) {
      throw new JeopardyException.DataLoadException("Couldn't load categories");
    }

    Pack[] packs = JsonMapper.ToObject<Pack[]>(packsJson.text);

    ImportPacks(packs);

    loaded = true;
  }

  public static bool CategoryExists(string reference) {
    return Database.Exists<Category>("reference", reference);
  }

  public static void ImportPacks(Pack[] packs) {
    if (packs == null) { return; }

    var packInfo = PackStore.PacksInfo;

    // For example, with version 3 stored, an incoming version 4 is imported and an incoming
    // version 3 or 2 is skipped.
    foreach (var pack in packs) {
      // Remote version is newer. Update locally stored content
      if (!packInfo.ContainsKey(pack.Reference) ||
          packInfo[pack.Reference] < pack.Version) {
        AddPack(pack);
        AddCategories(pack.Categories, pack.Reference);
        AddQuestions(pack.Categories);
      }
    }
  }

  public static void AddPack(Pack pack) {
    Database.Save(pack);
    PackStore.AddOrUpdatePackInfo(pack);
  }

  /// <summary>
  /// Keying by Reference leaves one category per reference, and the last one in the list wins. Each
  /// category is stamped with its pack reference before the save, which is keyed on the reference
  /// column.
  /// </summary>
  public static void AddCategories(List<Category> packCategories, string packReference) {
    var categories = new Dictionary<string, Category>();

    foreach (var c in packCategories) {
      c.PackReference = packReference;
      categories[c.Reference] = c;
    }

    Database.SaveAll(new List<Category>(categories.Values), "reference");
  }

  public static void AddQuestions(List<Category> packCategories) {
    // Each question is stamped with its owning category and deduplicated by Reference, and the
    // last one wins.
    var questions = new Dictionary<string, Question>();

    foreach (var c in packCategories) {
      foreach (var q in c.Questions) {
        q.CategoryReference = c.Reference;
        q.Seen = false;
        questions[q.Reference] = q;
      }
    }

    // Don't overwrite seen status here
    var columnsToOmit = new HashSet<string> { "seen" };

    Database.SaveAll(new List<Question>(questions.Values), "reference", columnsToOmit);
  }

  public static void SetQuestionSeen(Question question) {
    // An already-seen question returns early, so no database write is made.
    if (question.Seen) { return; }

    question.Seen = true;
    Database.Save(question);
  }

  /// <summary>
  /// Follows the same flow as GetCategories, but it uses the max_questions_for_category setting as
  /// the minimum unseen count, and its difficulty fallback runs for any pack, not only global
  /// content. The questions attached afterwards still number minimum_questions_for_category_use.
  /// </summary>
  public static List<Category> GetCategoriesWithAllTheirQuestionsRemaining(
    int count,
    string packReference = "",
    Category[] excludedCategories = null,
    ContentDifficultyFilter difficulty = ContentDifficultyFilter.None
  ) {
    // This check counts usable categories against minimum_questions_for_category_use, not the
    // threshold used below, so the fetch can still come up short.
    ResetCategoriesAndQuestionsIfNecessary(count, packReference);

    List<Category> categories;

    int minQuestions =
      SettingsStore.GetInt("max_questions_for_category");

    categories = FetchCategories(packReference, minQuestions, count, excludedCategories, difficulty);

    // Get easy/hard categories from standard categories if necessary
    if (categories.Count < count && difficulty != ContentDifficultyFilter.None) {
      var remaining = count - categories.Count;
      categories.AddRange(FetchCategories(packReference, minQuestions, remaining, categories.Concat(excludedCategories ?? new Category[0]).ToArray()));
    }

    // If the result is still short, seen flags are reset and a fresh fetch runs without the
    // difficulty filter. Earlier results are discarded, and excludedCategories still applies.
    if (categories.Count < count) {
      ResetCategoriesAndQuestions();
      categories = FetchCategories(packReference, minQuestions, count, excludedCategories);
    }

    return categories;
  }

  public static List<Category> GetAllCategoriesForPack(string packReference) {
    return Database.Where<Category>("pack_reference", packReference, "=");
  }

  /// <summary>
  /// Returns up to count categories with questions attached. It prefers categories with enough
  /// unseen questions that match the difficulty filter.
  /// </summary>
  public static List<Category> GetCategories(
    int count,
    string packReference = "",
    Category[] excludedCategories = null,
    ContentDifficultyFilter difficulty = ContentDifficultyFilter.None
  ) {

    ResetCategoriesAndQuestionsIfNecessary(count, packReference);

    List<Category> categories;

    int questionsRemaining =
      SettingsStore.GetInt("minimum_questions_for_category_use");
    categories = FetchCategories(packReference, questionsRemaining, count, excludedCategories, difficulty);

    // Get easy/hard categories from standard categories if necessary
    if (categories.Count < count && difficulty != ContentDifficultyFilter.None && string.IsNullOrEmpty(packReference)) {
      var remaining = count - categories.Count;
      // The earlier results are excluded too, so no category is returned twice.
      categories.AddRange(FetchCategories(packReference, questionsRemaining, remaining, categories.Concat(excludedCategories ?? new Category[0]).ToArray()));
    }

    // The final fallback resets seen flags and replaces the list with an unfiltered fetch.
    if (categories.Count < count) {
      ResetCategoriesAndQuestions();
      categories = FetchCategories(packReference, questionsRemaining, count, excludedCategories);
    }

    return categories;
  }

  /// <summary>
  /// Gets the count of categories which have
  /// at least the minimum number of questions remaining,
  /// in their contained questions.
  /// </summary>
  /// <returns>The count of categories with enough unseen questions.</returns>
  public static int UseableCategoriesLeft(string packReference = "") {
    // Both queries group by category reference and keep groups with at least the minimum unseen
    // questions, then count distinct names, so categories sharing a name count once. Example: with
    // a minimum of 5, a category with 4 unseen questions is not counted. An empty reference limits
    // the count to packs flagged global_content.
    if (String.IsNullOrEmpty(packReference)) {
      return Database.CountQuery(@"SELECT COUNT(*) FROM (SELECT DISTINCT categories.name FROM categories
            INNER JOIN packs ON packs.reference = categories.pack_reference
            INNER JOIN questions on questions.category_reference = categories.reference
            WHERE packs.global_content = 1
            AND questions.seen = 0
            GROUP BY categories.reference
            HAVING COUNT(*) >= @0)", SettingsStore.GetInt("minimum_questions_for_category_use"));
    }

    return Database.CountQuery(@"SELECT COUNT(*) FROM (SELECT DISTINCT categories.name FROM categories
          INNER JOIN questions on questions.category_reference = categories.reference
          AND questions.seen = 0
          AND categories.pack_reference = @0
          GROUP BY categories.reference
          HAVING COUNT(*) >= @1)",
      packReference, SettingsStore.GetInt("minimum_questions_for_category_use"));
  }

  /// <summary>
  /// Sets seen to 0 for each question in this pack's categories; questions of other packs are
  /// untouched.
  /// </summary>
  public static void ResetCategoriesAndQuestionsForPack(string packReference) {
    Database.NonQuery(@"UPDATE questions SET seen = @0
          WHERE category_reference IN (
            SELECT reference FROM categories WHERE pack_reference = @1
          );", 0, packReference);
  }

  public static Category FetchSpecificCategory(string cat) {
    // First throws InvalidOperationException when no category has that reference.
    return FetchSpecificCategories(new string[] {cat}).First();
  }

  public static List<Category> FetchSpecificCategories(string[] cats) {
    var categories =
      Database.WhereIn<Category>("reference", cats);

    // The attached questions are a fresh random selection from the category, not a fixed set.
    return GetCategoriesWithQuestions(categories);
  }

  public static List<Category> FetchSpecificCategoriesAndQuestions(List<Pair<string, string[]>> catsAndQuestions) {
    var categories = Database.WhereIn<Category>("reference",
      catsAndQuestions.Map(c => c.First).ToArray());
    for (int i = 0; i < categories.Count; i++) {
      // Matches the pair whose First is this category's reference, and questions load by exactly
      // the references in its Second.
      string[] questionRefs = catsAndQuestions.Find((Pair<string, string[]> c) => {
        return c.First == categories[i].Reference;
      }).Second;
      categories[i].Questions = Database.WhereIn<Question>("reference", questionRefs);

      // Sorted by ascending difficulty, so the last entry holds the highest difficulty and becomes
      // MaxQuestionDifficulty.
      categories[i].Questions.Sort((Question q1, Question q2) => {
        return q1.Difficulty.CompareTo(q2.Difficulty);
      });
      categories[i].MaxQuestionDifficulty = categories[i].Questions[categories[i].Questions.Count-1].Difficulty;
    }
    return categories;
  }

  static List<Category> FetchCategories(
    string packReference,
    int questionsRemaining,
    int count,
    Category[] excludedCategories,
    ContentDifficultyFilter filter = ContentDifficultyFilter.None
  ) {

    // An empty or null packReference means global content across packs; otherwise only the named
    // pack is searched.
    var categories = String.IsNullOrEmpty(packReference) ? 
      FetchGlobalCategories(questionsRemaining, count, excludedCategories, filter) : 
      FetchCategoriesFromPack(packReference, questionsRemaining, count, excludedCategories, filter);
    return GetCategoriesWithQuestions(categories);
  }

  /// <summary>
  /// Fetch categories from a given pack, using the similar category exclusion and low content exclusion.
  /// </summary>
  /// <returns>The categories from pack.</returns>
  /// <param name="packReference">Pack reference.</param>
  /// <param name="questionsRemaining">Questions remaining.</param>
  /// <param name="count">Count.</param>
  /// <param name="excludedCategories">Excluded categories.</param>
  static List<Category> FetchCategoriesFromPack(string packReference, int questionsRemaining, int count, Category[] excludedCategories, ContentDifficultyFilter difficulty) {
    // Bound parameters are @0 for the pack reference and @1 for count, so excluded names start at
    // @2. The queryParams below must follow that order. Example: two excluded categories give NOT
    // IN (@2, @3) with params [packRef, count, name0, name1].
    string similarCategoryExclusion = CreateSimilarCategoryExclusion(2, excludedCategories);
    string contentDifficultyExclusion = CreateContentDifficultyExclusion(difficulty);
    string lowContentExclusion = CreateLowContentExclusion(questionsRemaining);
    // GROUP BY name returns at most one row per category name, ORDER BY RANDOM() shuffles the
    // rows, and LIMIT caps them at count.
    string sql = 
      @"SELECT * FROM categories
        WHERE pack_reference = @0 " 
        + similarCategoryExclusion
        + contentDifficultyExclusion 
        + lowContentExclusion
        +
      @"GROUP BY name
        ORDER BY RANDOM()
        LIMIT @1;";
    
    object[] queryParams;
    
    if (excludedCategories != null && excludedCategories.Length > 0) {
      queryParams = new object[2 + excludedCategories.Length];
      queryParams[0] = packReference;
      queryParams[1] = count;
      
      for (int i = 0; i < excludedCategories.Length; i++) {
        queryParams[i + 2] = excludedCategories[i].Name;
      }
    } else {
      queryParams = new object[2];
      queryParams[0] = packReference;
      queryParams[1] = count;
    }

    var categories = Database.Query<Category>(sql, queryParams);
    return categories;
  }

 static List<Category> FetchGlobalCategories(int questionsRemaining, int count, Category[] excludedCategories, ContentDifficultyFilter difficulty) {
    // Here @0 is count, so the excluded names start at @1.
    string similarCategoryExclusion = CreateSimilarCategoryExclusion(1, excludedCategories);
    string contentDifficultyExclusion = CreateContentDifficultyExclusion(difficulty);
    string lowContentExclusion = CreateLowContentExclusion(questionsRemaining);
    string sql = 
      @"SELECT * FROM categories
        JOIN packs on packs.reference = categories.pack_reference
        WHERE packs.global_content = 1 " 
        + similarCategoryExclusion
        + contentDifficultyExclusion 
        + lowContentExclusion
        +
      @"GROUP BY name
        ORDER BY RANDOM()
        LIMIT @0;";
    
    object[] queryParams;
    
    if (excludedCategories != null && excludedCategories.Length > 0) {
      queryParams = new object[1 + excludedCategories.Length];
      queryParams[0] = count;
      
      for (int i = 0; i < excludedCategories.Length; i++) {
        queryParams[i + 1] = excludedCategories[i].Name;
      }
    } else {
      queryParams = new object[1];
      queryParams[0] = count;
    }

    var categories = Database.Query<Category>(sql, queryParams);
    return categories;
  }

  /// <summary>
  /// The integer is concatenated into the SQL rather than bound.
  /// </summary>
  static string CreateLowContentExclusion(int minimumUnseenQuestions) {
    // The subquery counts unseen questions per category reference, and only categories with at
    // least the minimum stay. Example: with a minimum of 5, a category with 6 unseen questions
    // passes and one with 4 does not.
    return @" AND categories.reference IN
             (SELECT categories.reference FROM categories
              INNER JOIN questions on questions.category_reference = categories.reference
              WHERE questions.seen = 0
              GROUP BY categories.reference
              HAVING count(*) >= " + minimumUnseenQuestions + ")";
  }

  /// <summary>
  /// Emits one placeholder per excluded category, numbered from startParameterIndex to line up with
  /// the caller's parameter array. Names are compared, not references, so any category sharing an
  /// excluded name is dropped too. Returns empty when nothing is excluded.
  /// </summary>
  static string CreateSimilarCategoryExclusion(int startParameterIndex, Category[] excludedCategories) {
    if (excludedCategories != null && excludedCategories.Length > 0) {
      string[] questionParams = new string[excludedCategories.Length];
      for (int i = 0; i < excludedCategories.Length; i++) {
        questionParams[i] = ("@" + (i + startParameterIndex));
      }
      string parameterList = string.Join(", ", questionParams);
      return " AND categories.name NOT IN (" + parameterList + ") ";
    }
    
    return String.Empty;
  }

  static string CreateContentDifficultyExclusion(ContentDifficultyFilter difficulty) {
    switch (difficulty) {
    case ContentDifficultyFilter.Easy:
      // InvariantCulture keeps a period as the decimal separator whatever the device locale, so
      // the number stays valid SQL.
      return " AND categories.correct_rate > " + SettingsStore.GetFloat("curated_content_easy_min_correct_rate").ToString(CultureInfo.InvariantCulture);
    case ContentDifficultyFilter.Medium:
      // SQL BETWEEN is inclusive and takes the low bound first, so this matches only when the hard
      // maximum is at most the easy minimum.
      return " AND categories.correct_rate BETWEEN " + SettingsStore.GetFloat("curated_content_hard_max_correct_rate").ToString(CultureInfo.InvariantCulture)
        + " AND " + SettingsStore.GetFloat("curated_content_easy_min_correct_rate").ToString(CultureInfo.InvariantCulture);
    case ContentDifficultyFilter.Hard:
      return " AND categories.correct_rate < " + SettingsStore.GetFloat("curated_content_hard_max_correct_rate").ToString(CultureInfo.InvariantCulture);
    default:
      return String.Empty;
    }
  }

  static void ResetCategoriesAndQuestionsIfNecessary(int requiredCategories, string packReference = "") {
    // Example: 6 categories required with 4 usable left triggers a reset; with 6 or more left,
    // nothing happens.
    if (UseableCategoriesLeft(packReference) >= requiredCategories) {
      return;
    }

    ResetCategoriesAndQuestions();
  }

  static void ResetCategoriesAndQuestions() {
    // This update has no pack filter, so it reaches questions of every pack, unlike
    // ResetCategoriesAndQuestionsForPack.
    Database.UpdateAll<Question>("seen", new object[] { 1 }, "seen", 0);
  }

  static List<Category> GetCategoriesWithQuestions(List<Category> categories) {
    
    foreach (var c in categories) {
      // Every category gets minimum_questions_for_category_use questions, whichever threshold
      // selected it.
      c.Questions = GetRandomQuestionsForCategory(c, SettingsStore.GetInt("minimum_questions_for_category_use"));
    }

    return categories;
  }

  /// <summary>
  /// Builds two pools. allQuestions is the preferred pool, and unseenQuestions is a fallback
  /// holding questions too hard for beginners plus questions already seen. The preferred pool is
  /// drawn first, and the fallback fills any gap. Example: count 5 with 3 preferred and 10 fallback
  /// gives all 3 preferred plus 2 from the fallback. The result is sorted by ascending difficulty,
  /// and its last entry sets the category's MaxQuestionDifficulty.
  /// </summary>
  static List<Question> GetRandomQuestionsForCategory(Category category, int count) {
    var allQuestions = Database.Where<Question>("category_reference", category.Reference, "=");
    var unseenQuestions = new List<Question>();
    var selectedQuestions = new List<Question>();
    // For players at or below beginner_player_max_level, questions above
    // max_question_difficulty_for_beginners move to the fallback pool.
    if (UserDataStore.Level <= SettingsStore.GetInt("beginner_player_max_level")) {
      List<Question> beginnerUnappropriateQuestions = allQuestions.FindAll((Question question) => {
        return (question.Difficulty > SettingsStore.GetInt("max_question_difficulty_for_beginners"));
      });
      allQuestions.RemoveAll(beginnerUnappropriateQuestions.Contains);
      unseenQuestions.AddRange(beginnerUnappropriateQuestions);
    }
    // This runs after the beginner filter, so a seen question that is too hard is already in the
    // fallback and isn't added twice.
    List<Question> seenQuestions = allQuestions.FindAll((Question question) => {
      return (question.Seen);
    });
    allQuestions.RemoveAll(seenQuestions.Contains);
    unseenQuestions.AddRange(seenQuestions);

    while (selectedQuestions.Count < count && allQuestions.Count > 0) {
      Question q = allQuestions.PickOne();
      q.Shuffle();
      selectedQuestions.Add(q);
      // Removing each picked question keeps it from being chosen twice.
      allQuestions.Remove(q);
    }

    while (selectedQuestions.Count < count && unseenQuestions.Count > 0) {
      Question q = unseenQuestions.PickOne();
      q.Shuffle();
      selectedQuestions.Add(q);
      unseenQuestions.Remove(q);
    }

    selectedQuestions.Sort((Question q1, Question q2) => {
      return q1.Difficulty.CompareTo(q2.Difficulty);
    });
    category.MaxQuestionDifficulty = selectedQuestions[selectedQuestions.Count-1].Difficulty;
    return selectedQuestions;
  }
}
