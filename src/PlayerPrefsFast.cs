/// <summary>
/// Maker-library name of the PlayerPrefs front. Valrovan.cs and UpdateEnforcer.cs name it only in
/// a using alias that nothing reads, so it carries no members; the game reads and writes its
/// preferences through PlayerPrefs and JPlayerPrefs.
/// </summary>
public static class PlayerPrefsFast
{
}
