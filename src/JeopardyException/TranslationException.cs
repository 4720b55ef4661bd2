/*
 * Exception whose message names the translation key that was not found and the language that was
 * searched.
 */
using System;

namespace JeopardyException
{
public class TranslationException : Exception {
  public TranslationException(string key, string language) : base(string.Format("Translation key '{0}' not found for language '{1}'.", key, language)) { /* no-op */ }
}
}
