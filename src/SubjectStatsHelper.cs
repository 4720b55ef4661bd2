/*
 * Keeps per-subject counts of questions answered and questions answered correctly in
 * UserDataStore. Each key is a template with "@" replaced by the subject.
 * UpdateSubjectAnsweredStats increments the counts, and GetCorrectRateForSubject divides the
 * correct count by the answered count.
 */
using System;

public static class SubjectStatsHelper {
    /// <summary>
    /// For the subject "history", this key becomes "number_of_history_questions_answered".
    /// </summary>
    private const string SUBJECT_QUESTIONS_ANSWERED_KEY = "number_of_@_questions_answered";
    private const string SUBJECT_QUESTIONS_ANSWERED_CORRECTLY_KEY = "number_of_@_questions_answered_correctly";

    public static void UpdateSubjectAnsweredStats(string subject, bool answerCorrect) {
      string subjectQuestionsAnsweredKey = GetSubjectQuestionsAnsweredKey(subject);
      string subjectQuestionsAnsweredCorrectlyKey = GetSubjectQuestionsAnsweredCorrectlyKey(subject);

      UserDataStore.Set(subjectQuestionsAnsweredKey, UserDataStore.GetInt(subjectQuestionsAnsweredKey, 0) + 1);
      if (answerCorrect) {
        UserDataStore.Set(subjectQuestionsAnsweredCorrectlyKey, UserDataStore.GetInt(subjectQuestionsAnsweredCorrectlyKey, 0) + 1);
        }
    }

    public static float GetCorrectRateForSubject(string subject) {
      string subjectQuestionsAnsweredKey = GetSubjectQuestionsAnsweredKey(subject);
      string subjectQuestionsAnsweredCorrectlyKey = GetSubjectQuestionsAnsweredCorrectlyKey(subject);

      // The correct counter is created only on the first correct answer, so a subject with no
      // correct answers, or no answers at all, returns 0. With 2 correct answers out of 3, the
      // result is 2/3 ≈ 0.667.
      if (!UserDataStore.Exists(subjectQuestionsAnsweredKey) || !UserDataStore.Exists(subjectQuestionsAnsweredCorrectlyKey)) {
        return 0;
      }
      return (float)UserDataStore.GetInt(subjectQuestionsAnsweredCorrectlyKey) / (float)UserDataStore.GetInt(subjectQuestionsAnsweredKey);
    }

    public static string GetSubjectQuestionsAnsweredKey(string subject) {
      return SUBJECT_QUESTIONS_ANSWERED_KEY.Replace("@", subject);
    }

    public static string GetSubjectQuestionsAnsweredCorrectlyKey(string subject) {
      return SUBJECT_QUESTIONS_ANSWERED_CORRECTLY_KEY.Replace("@", subject);
    }
}
