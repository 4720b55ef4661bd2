/*
 * Formats numbers, money, durations, counts and points into display strings, mostly as small pure
 * functions. Cash is the core abbreviator. It scans the descending suffix table built by the
 * static constructor and scales the value by the first threshold it reaches. WouldTruncateCash,
 * CashMultiplier, CashFraction, CollectibleFraction, AbbreviatedCount and PointsFormattedLikeCash
 * all build on Cash. Translated text comes from TranslationStore, and point labels take their
 * rich-text size from TextHelper.GetSize.
 */
using System;
using System.Collections.Generic;
using static Game.Logic;
using Utilities;

public static class TextFormatter {
    private const long ONE_K = 1000L;
    private const long ONE_MIL = 1000000L;
    private const long ONE_BIL = 1000000000L;
    private const long ONE_TRIL = 1000000000000L;
    private const long ONE_QUAD = 1000000000000000L;
    private const long ONE_QUIN = 1000000000000000000L;

    /// <summary>
    /// Thresholds paired with suffixes, largest first. Cash relies on this order because it stops
    /// at the first threshold the value reaches; ascending order would turn every value of a
    /// thousand or more into K.
    /// </summary>
    static List<Pair<long, string>> loads;

    /// <summary>
    /// Runs once before the class is first used, filling the table from quintillion (E) down to
    /// thousand (K).
    /// </summary>
    static TextFormatter() {
        loads = new List<Pair<long, string>>();
        loads.Add(Pair.Create<long, string>(ONE_QUIN, "E"));
        loads.Add(Pair.Create<long, string>(ONE_QUAD, "Q"));
        loads.Add(Pair.Create<long, string>(ONE_TRIL, "T"));
        loads.Add(Pair.Create<long, string>(ONE_BIL, "B"));
        loads.Add(Pair.Create<long, string>(ONE_MIL, "M"));
        loads.Add(Pair.Create<long, string>(ONE_K, "K"));
    }

    /// <summary>
    /// Groups digits with the current culture's separator and shows no decimals, e.g. 1234567
    /// becomes 1,234,567 under an English culture.
    /// </summary>
    public static string Commas(this long amount) {
        return string.Format("{0:n0}", amount);
    }

    public static string Parenthesize(string thing) {
        return "("+thing+")";
    }

    public static string TrailingParen(string thing) {
        return thing+")";
    }

    public static string LeadingParen(string thing) {
        return "("+thing;
    }

    public static string Colour(string textToColorize, UnityEngine.Color colour) {
        return string.Format("<color={0}>{1}</color>", colour.ToHex(), textToColorize);
    }

    public static string Dashes(string thingToDashify) {
        return "- "+thingToDashify+" -";
    }

    public static string LeadingDash(string thingToDashify) {
        return "-"+thingToDashify;
    }

    public static string TrailingMult(string thingToAddMultTo) {
        return thingToAddMultTo + "x";
    }

    public static string LeadingPlus(this string thingToAddPlusTo) {
        return "+"+thingToAddPlusTo;
    }

    public static string TrailingPlus(string thingToAddPlusTo) {
        return thingToAddPlusTo + "+";
    }

    /// <summary>
    /// Abbreviates a magnitude of a thousand or more to a scaled figure plus suffix, truncating
    /// rather than rounding to at most maxDecimalPlaces digits. Smaller magnitudes come back as the
    /// plain integer with no separators.
    /// </summary>
    public static string Cash(long cash, int maxDecimalPlaces = 2) {
        string text = cash.ToString();
        // Two places builds {0:0.##}{1}, so trailing zeros are dropped: 1,500,000 shows as 1.5M
        // and 2,000,000 as 2M.
        string format = "{0:0." + new string('#', Math.Max(0, maxDecimalPlaces)) + "}{1}";

        foreach (Pair<long, string> load in loads) {
            // Compares the magnitude so negatives get a suffix too; Math.Truncate moves toward
            // zero, so -1,234,567 gives -1.23M.
            if (Math.Abs(cash) >= load.First) {
                decimal divisor = Convert.ToDecimal(Math.Pow(10, maxDecimalPlaces));
                // Worked case: 1,234,567 with two places matches M, so 1234567/1000000 = 1.234567,
                // times 100 is 123.4567, truncated to 123, divided back to 1.23, shown as 1.23M.
                decimal amount = Math.Truncate(cash/Convert.ToDecimal(load.First) * divisor) / divisor;
                text = string.Format(format, amount, load.Second);
                break;
            }
        }

        return text;
    }

    /// <summary>
    /// True when Cash shortens the full figure: 999 gives 999 both ways, while 1000 gives 1K
    /// against 1,000 under a comma-grouping culture.
    /// </summary>
    public static bool WouldTruncateCash(long cash) {
        return Cash(cash) != Commas(cash);
    }

    public static string Signed(int positiveOrNegativeNumber) {
        // Zero counts as non-negative, so it shows as +0.
        return (positiveOrNegativeNumber < 0 ? "-" : "+") + Math.Abs(positiveOrNegativeNumber);
    }

    public static string CashMultiplier(int cash, int multiplier) {
        return Cash(cash) + " x " + multiplier;
    }

    public static string CashMultiplier(int cash, string multiplier) {
        return Cash(cash) + " x " + multiplier;
    }

    public static string CashFraction(long numerator, long denominator) {
        return Cash(numerator) + " / " + Cash(denominator);
    }

    public static string CollectibleFraction(int numerator, int denominator) {
        // The numerator is abbreviated to one decimal and the denominator kept raw, so 1,250 of
        // 2000 gives 1.2K/2000.
        return Cash(numerator, 1) + "/" + denominator;
    }

    /// <summary>
    /// Treats cost as cents: 199 gives $1.99, and D2 pads the remainder so 5 gives $0.05.
    /// </summary>
    public static string Iap(this int cost) {
        return "$" + cost / 100 + "." + (cost % 100).ToString("D2");
    }

    public static string Fraction(int numerator, int denominator) {
        return numerator + "/" + denominator;
    }

    public static string Count(long number, bool space = true) {
        return space ? "x " + number : "x" + number;
    }

    public static string CappedNumber(long number, long cap) {
        // A value equal to the cap shows as is; only larger ones collapse, e.g. 150 with cap 99
        // gives 99+.
        return number > cap ? TextFormatter.TrailingPlus(cap.ToString()) : number.ToString();
    }

    public static string LeadingCount(long number, bool space = true) {
        // Counts of 0 or 1, and negatives, render nothing, so a single item shows no multiplier.
        if (number < 2) {
            return string.Empty;
        }

        return space ? number + " x" : number + "x";
    }

    public static string AbbreviatedCount(long number, bool space = true) {
        // Uses the truncating Cash with one decimal, so 1,250 shows as x 1.2K.
        return space ? "x " + Cash(number, 1) : "x" + Cash(number, 1);
    }

    public static string Minutes(int minutes) {
        // Splits a minute count with integer division and remainder: 135 gives 2h 15m.
        return (minutes / 60 + "h " + minutes % 60 + "m");
    }

    public static string Percent(this float percentage, bool floor = true) {
        float amount = percentage * 100;
        // Expects a fraction: 0.456 becomes 45.6, floored to 45%. With floor off, the raw float is
        // printed.
        return (floor ? Math.Floor(amount) : amount) + "%";
    }

    public static string CeilingPercent(this float percentage) {
        float amount = percentage * 100;
        // Rounds up instead, so 0.451 gives 46%.
        return Math.Ceiling(amount) + "%";
    }

    public static string Truncate(string stringToTruncate, int length) {
        if (string.IsNullOrEmpty(stringToTruncate)) {
            return string.Empty;
        }

        if (stringToTruncate.Length <= length) {
            return stringToTruncate;
        }

        // The ellipsis is added after the cut, so the result is length plus three characters long.
        return stringToTruncate.Substring(0, length) + "...";
    }

    public static string LongDuration(TimeSpan duration) {
        // Only spans of strictly more than one day switch to a day count. Math.Round rounds halves
        // to even by default, so 1.5 days shows as 2 days and 2.5 days also as 2 days.
        if (duration.TotalDays > 1) {
            int days = (int)Math.Round(duration.TotalDays);
            return days > 1 ? days + " days" : days + " day";
        } else {
            return TextFormatter.DurationHHMMSS(duration);
        }
    }

    public static string DurationHHMMSS(TimeSpan duration) {
        // The hh specifier is the hours component of the span, so whole days are not part of this
        // text.
        string text = string.Format("{0:hh\\:mm\\:ss}", duration);
        return text.Split('.')[0];
    }

    public static string JeopardyResult(RoundType roundType) {
        // The key is the enum name lower-cased plus _result.
        return TranslationStore.GetTranslation(roundType.ToString().ToLower()+"_result");
    }

    public static string Duration(TimeSpan duration) {
        // Shows only the largest non-zero unit, choosing a singular or plural key. A span of 2 h
        // 30 min gives the time.hours text with 2; a zero span falls through to time.seconds with
        // 0.
        if (duration.Days > 0) {
            return TranslationStore.GetTranslation(duration.Days == 1 ? "time.day" : "time.days", duration.Days);
        } else if (duration.Hours > 0) {
            return TranslationStore.GetTranslation(duration.Hours == 1 ? "time.hour" : "time.hours", duration.Hours);
        } else if (duration.Minutes > 0) {
            return TranslationStore.GetTranslation(duration.Minutes == 1 ? "time.minute" : "time.minutes", duration.Minutes);
        } else {
            return TranslationStore.GetTranslation(duration.Seconds == 1 ? "time.second" : "time.seconds", duration.Seconds);
        }
    }

    public static string LeaderboardPlace(int place) {
        // Values whose last two digits are 11 to 19 take th before the last-digit rules apply, so
        // 112 is 112th while 21 is 21st and 102 is 102nd.
        if (place % 100 < 20 && place % 100 > 10)
            return place+"th";
        else if (place % 10 == 1)
            return place+"st";
        else if (place % 10 == 2)
            return place+"nd";
        else if (place % 10 == 3)
            return place+"rd";

        return place+"th";
    }

    public static string FirstWordOnly(string fullName) {
        // Keeps the text before the first space; a name without spaces comes back whole.
        return fullName.Split(' ')[0];
    }

    public static string FirstNameLastInitial(string firstName, string lastName) {
        if (string.IsNullOrEmpty(firstName)) {
            return string.Empty;
        } else if (string.IsNullOrEmpty(lastName)) {
            return firstName;
        }

        // Appends only the first character of the surname, with no period: Ann and Lee give Ann L.
        return string.Format("{0} {1}", firstName, lastName[0]);
    }

    public static string ReverseLines(string str) {
        // Accepts both CRLF and LF endings but rejoins with LF only, e.g. lines a, b, c come back
        // as c, b, a.
        string[] lines = str.Split(new[] { "\r\n", "\n" },
                        StringSplitOptions.None);
        Array.Reverse(lines);
        return string.Join("\n", lines);
    }

    public static string Rank(int rank) {
        // Ranks below 1 count as unranked and show the na translation.
        return rank < 1 ? TranslationStore.GetTranslation("na") : rank.ToString();
    }

    public static string EndsIn(Translateable name) {
        return name.Translate() + " " + TranslationStore.GetTranslation("ends_in");
    }

    public static string ReplaceIfEmpty(string str, string ifEmpty) {
        if (string.IsNullOrEmpty(str)) {
            return ifEmpty;
        }

        return str;
    }

    public static string PointsFormattedWithCommas(long points, TextType? size = null) {
        return Points(points, size, Commas);
    }

    public static string PointsFormattedLikeCash(long points, TextType? size = null) {
        // Uses two-decimal truncating abbreviation, e.g. 12,345 gives 12.34K pts.
        return Points(points, size, (long amount) => Cash(amount, 2));
    }

    public static string BytesToString(long bytes) {
        string[] terms = new string[] {"B", "KB", "MB", "GB"};
        // Picks the unit from the base-1024 logarithm, capped at GB; zero and negative sizes skip
        // the logarithm and stay in bytes. Example: 1536 has a logarithm of about 1.06, floored to
        // 1, so KB.
        int index = bytes > 0 ? Math.Min(System.Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024))), terms.Length - 1) : 0;
        // Scales and rounds to one decimal: 1536 / 1024 = 1.5, giving 1.5 KB.
        double value = Math.Round(bytes / Math.Pow(1024, index), 1);

        return string.Format("{0} {1}", value, terms[index]);
    }

    /// <summary>
    /// Without a size the label is plain pts. With one, the label is wrapped in a rich-text size
    /// tag whose value comes from TextHelper.GetSize, e.g. H6 gives size 23.
    /// </summary>
    private static string Points(long points, TextType? size, Func<long, string> formatter) {
        if (!size.HasValue) {
            return formatter(points) + " pts";
        }

        return formatter(points) + " <size=" + TextHelper.GetSize(size.Value) + ">pts</size>";
    }
}
