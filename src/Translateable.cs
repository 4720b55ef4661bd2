/// <summary>
/// Bundles a translation key with format arguments; a null argument array becomes empty.
/// </summary>
public struct Translateable {
    public readonly string Key;
    public readonly object[] Parameters;

    public Translateable(string k, params object[] p) {
        Key = k;
        Parameters = p ?? new object[0];
    }
}
