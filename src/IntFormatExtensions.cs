/// <summary>
/// The TextFormatter number formats called on int values: an extension on long does not take an
/// int receiver.
/// </summary>
public static class IntFormatExtensions {
    public static string Commas(this int amount) {
        return TextFormatter.Commas(amount);
    }

    public static string Cash(this int cash) {
        return TextFormatter.Cash(cash);
    }
}
