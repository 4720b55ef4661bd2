/// <summary>
/// Feature flags, read from the settings of the reference data: a feature is on when its key
/// "ab_test." + name holds 1 (the same keys SettingsStore.AllFeatures lists). A feature with no
/// setting, or any other value, is off. SettingsStore must be loaded.
/// </summary>
public static class Feature
{
    private const string SETTINGS_KEY_PREFIX = "ab_test.";

    public static bool Enabled(string name)
    {
        return SettingsStore.GetBool(SETTINGS_KEY_PREFIX + name);
    }

    public static bool Disabled(string name)
    {
        return !Enabled(name);
    }
}
