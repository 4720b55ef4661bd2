/// <summary>
/// Maps a social platform to a translated display name and to a credential type string. Any
/// platform outside the three listed gets null from both.
/// </summary>
public static class SocialPlatformExtensions {
    public static string Name(this SocialPlatform platform) {
        switch (platform) {
            case (SocialPlatform.Facebook):
                return TranslationStore.GetTranslation("facebook");
            case (SocialPlatform.GameCenter):
                return TranslationStore.GetTranslation("game_center");
            case (SocialPlatform.GooglePlay):
                return TranslationStore.GetTranslation("google_play");
        }
        return null;
    }

    public static string CredentialType(this SocialPlatform platform) {
        switch (platform) {
            case (SocialPlatform.Facebook):
                return "facebook";
            case (SocialPlatform.GameCenter):
                return "game_center";
            case (SocialPlatform.GooglePlay):
                // Differs from the google_play key that Name uses for translation.
                return "play_games";
        }
        return null;
    }
}
