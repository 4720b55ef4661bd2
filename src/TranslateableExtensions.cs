/// <summary>
/// Looks a Translateable up in the TranslationStore, formatted with its own parameters followed by
/// any given here.
/// </summary>
public static class TranslateableExtensions {
    public static string Translate(this Translateable translateable, params object[] extraParameters) {
        // A text left unset (default(Translateable), as ModalData keeps it) is no text.
        if (translateable.Key == null) {
            return string.Empty;
        }
        if (extraParameters.Length == 0) {
            return TranslationStore.GetTranslation(translateable.Key, translateable.Parameters);
        }
        var own = translateable.Parameters ?? new object[0];
        var parameters = new object[own.Length + extraParameters.Length];
        own.CopyTo(parameters, 0);
        extraParameters.CopyTo(parameters, own.Length);
        return TranslationStore.GetTranslation(translateable.Key, parameters);
    }
}
