using System;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Case conversions between the data's snake_case references and the code's PascalCase enum
/// names, and the rich-text colour tag.
/// </summary>
public static class StringExtensions {
    /// <summary>
    /// "ExtraTime" gives "extra_time"; a run of capitals stays one word, so "FTUEShown"
    /// gives "ftue_shown".
    /// </summary>
    public static string Underscore(this string str) {
        var words = Regex.Replace(str, "([A-Z]+)([A-Z][a-z])", "$1_$2");
        words = Regex.Replace(words, "([a-z0-9])([A-Z])", "$1_$2");
        return words.Replace('-', '_').ToLowerInvariant();
    }

    /// <summary>
    /// "bonus_soft_currency" gives "BonusSoftCurrency": each underscore-separated word starts
    /// with a capital and the underscores are dropped.
    /// </summary>
    public static string Camelize(this string str) {
        var result = new StringBuilder(str.Length);
        foreach (var word in str.Split('_')) {
            result.Append(word.Capitalize());
        }
        return result.ToString();
    }

    /// <summary>
    /// Upper-cases the first character and leaves the rest as it is.
    /// </summary>
    public static string Capitalize(this string str) {
        if (string.IsNullOrEmpty(str)) {
            return str;
        }
        return char.ToUpperInvariant(str[0]) + str.Substring(1);
    }

    /// <summary>
    /// Wraps the text in a rich-text colour tag, e.g. "<color=yellow>text</color>".
    /// </summary>
    public static string Color(this string str, string colour) {
        return string.Format("<color={0}>{1}</color>", colour, str);
    }

    /// <summary>
    /// Parses the enum member name, ignoring case ("BonusCollectibleArtsliterature" gives
    /// BonusCollectibleArtsLiterature); an unknown name throws like Enum.Parse.
    /// </summary>
    public static T ParseEnum<T>(this string str) where T : struct {
        return (T)Enum.Parse(typeof(T), str, true);
    }
}
