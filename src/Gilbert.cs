using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Maker library: the game's shared helpers for coroutines, random choices, dates, resource paths
/// and common sprites. Talrerix is the same class under a second name.
/// </summary>
public static class Gilbert
{
    private static readonly System.Random rand = new System.Random();

    /// <summary>
    /// One shared generator for quick draws. Not for use from other threads.
    /// </summary>
    public static System.Random Rand {
        get { return rand; }
    }

    /// <summary>
    /// A new generator for a caller that keeps its own. Its seed is drawn from the shared one, so
    /// generators made at the same instant still differ.
    /// </summary>
    public static System.Random GetRand()
    {
        return new System.Random(rand.Next());
    }

    /// <summary>
    /// 1970-01-01 00:00 UTC, the start of Unix time.
    /// </summary>
    public static DateTime Epoch {
        get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); }
    }

    #region Paths

    /// <summary>
    /// Joins the parts with '/', the separator of Resources paths, without doubling a separator
    /// where one part ends or the next begins with it: ("Images", "Items", "soft_currency") gives
    /// "Images/Items/soft_currency", and (dataPath, "/user_avatar.png") stays under dataPath.
    /// Null and empty parts are skipped.
    /// </summary>
    public static string PathCombine(params string[] parts)
    {
        string path = string.Empty;
        foreach (string part in parts)
        {
            if (string.IsNullOrEmpty(part)) continue;

            if (path.Length == 0)
            {
                path = part;
                continue;
            }

            path = path.TrimEnd('/', '\\') + "/" + part.TrimStart('/', '\\');
        }
        return path;
    }

    #endregion

    #region Coroutines

    /// <summary>
    /// Runs the action after the given seconds of game time. Start it with StartCoroutine.
    /// </summary>
    public static IEnumerator Wait(float seconds, UnityAction action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    /// <summary>
    /// Runs the action once the given number of frames has ended, one by default, so objects
    /// activated this frame have finished setting up.
    /// </summary>
    public static IEnumerator OnFrameEnd(UnityAction action, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        action();
    }

    /// <summary>
    /// Runs the action on the next update step, after the calls of the current frame.
    /// </summary>
    public static IEnumerator OnFixedUpdate(UnityAction action)
    {
        yield return null;
        action();
    }

    /// <summary>
    /// Runs the action now and then every interval seconds, for as long as the behaviour that
    /// runs the coroutine exists.
    /// </summary>
    public static IEnumerator InvokeRepeating(MonoBehaviour mono, UnityAction action, float interval)
    {
        while (mono != null)
        {
            action();
            yield return new WaitForSeconds(interval);
        }
    }

    #endregion

    #region Random choices

    /// <summary>
    /// Picks a key with a chance in proportion to its weight. Keys with a weight of zero or less
    /// are never picked; when no key has a positive weight the result is default(T).
    /// </summary>
    public static T ChooseByWeight<T>(Dictionary<T, float> weights)
    {
        double total = 0;
        foreach (var pair in weights)
        {
            if (pair.Value > 0) total += pair.Value;
        }
        if (total <= 0) return default(T);

        double roll = rand.NextDouble() * total;
        double cumulative = 0;
        T last = default(T);
        foreach (var pair in weights)
        {
            if (pair.Value <= 0) continue;

            cumulative += pair.Value;
            last = pair.Key;
            if (roll < cumulative) return pair.Key;
        }
        // Rounding can leave the roll at the very top of the range.
        return last;
    }

    /// <summary>
    /// Picks a random element of the list other than the excluded one; default(T) when the list
    /// holds nothing else.
    /// </summary>
    public static T ChooseFromListWhileExcluding<T>(T excluded, List<T> list)
    {
        var comparer = EqualityComparer<T>.Default;
        var candidates = list.FindAll(item => !comparer.Equals(item, excluded));
        if (candidates.Count == 0) return default(T);

        return candidates[rand.Next(0, candidates.Count)];
    }

    #endregion

    #region Dates

    /// <summary>
    /// Parses a date as written by StringFromDate, or in any invariant-culture form such as
    /// "2017-03-01", "2017-03-01 12:00:00" or "2017-03-01T12:00:00Z". A date without an offset is
    /// taken as UTC; the result is UTC, like SystemTime.Now. Null or empty gives DateTime.MinValue.
    /// </summary>
    public static DateTime DateFromString(string date)
    {
        if (string.IsNullOrEmpty(date)) return DateTime.MinValue;

        return DateTime.Parse(date, CultureInfo.InvariantCulture,
                              DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }

    /// <summary>
    /// Writes a date as UTC in ISO 8601 with fractions of a second, for example
    /// "2017-03-01T12:00:00.0000000Z", so DateFromString gives the same instant back. A local
    /// date is converted; any other date is taken as UTC.
    /// </summary>
    public static string StringFromDate(DateTime date)
    {
        if (date.Kind == DateTimeKind.Local)
        {
            date = date.ToUniversalTime();
        }
        return date.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);
    }

    #endregion

    #region Numbers

    public static bool ApproximatelyWithinRange(float a, float b, float range)
    {
        return Math.Abs(a - b) <= range;
    }

    /// <summary>
    /// b to the power e, for e of zero or more.
    /// </summary>
    public static long Pow(int b, int e)
    {
        long result = 1;
        for (int i = 0; i < e; i++)
        {
            result *= b;
        }
        return result;
    }

    /// <summary>
    /// The value t of the way from a to b, rounded to the nearest whole number. With clamp, t is
    /// held between 0 and 1.
    /// </summary>
    public static long LerpLong(long a, long b, float t, bool clamp)
    {
        if (clamp)
        {
            t = Math.Max(0f, Math.Min(1f, t));
        }
        return a + (long)Math.Round((b - a) * (double)t);
    }

    /// <summary>
    /// The whole number halfway between a and b, rounded toward a.
    /// </summary>
    public static int IntegerMidpoint(int a, int b)
    {
        return a + (b - a) / 2;
    }

    #endregion

    #region Collections and text

    public static List<T> GetValues<T>()
    {
        return new List<T>((T[])Enum.GetValues(typeof(T)));
    }

    public static string Join<T>(string separator, IEnumerable<T> items)
    {
        return string.Join(separator, items);
    }

    #endregion

    #region Sprites and layout

    /// <summary>
    /// A sprite covering the whole texture, pivoted at its centre; null for no texture.
    /// </summary>
    public static Sprite SpriteFromTexture2D(this Texture2D texture)
    {
        if (texture == null) return null;

        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// False for no texture, an empty one, or the 8x8 placeholder a texture holds when its image
    /// data could not be read.
    /// </summary>
    public static bool TextureIsValid(Texture2D texture)
    {
        if (texture == null) return false;
        if (texture.width <= 0 || texture.height <= 0) return false;

        return !(texture.width == 8 && texture.height == 8);
    }

    /// <summary>
    /// The centre of target, as a local position for local: a point in the space of local's
    /// parent, to be assigned to local.localPosition.
    /// </summary>
    public static Vector3 ConvertCenterOfRectToLocalPoint(this RectTransform target, RectTransform local)
    {
        Vector3 worldCenter = target.TransformPoint(target.rect.center);
        Transform space = local.parent;

        return space == null ? worldCenter : space.InverseTransformPoint(worldCenter);
    }

    /// <summary>
    /// The trophy for ranks 1 to 3 of a leaderboard: Images/Leaderboards/&lt;type&gt;/Trophy&lt;rank&gt;,
    /// or the common Images/Leaderboards/Trophy&lt;rank&gt; when the board type has none of its own.
    /// </summary>
    public static Sprite LeaderboardRankIcon(int rank, string leaderboardType)
    {
        string fileName = "Trophy" + rank;
        Sprite icon = null;
        if (!string.IsNullOrEmpty(leaderboardType))
        {
            icon = Resources.Load<Sprite>(PathCombine("Images", "Leaderboards", leaderboardType, fileName));
        }
        return icon != null ? icon : Resources.Load<Sprite>(PathCombine("Images", "Leaderboards", fileName));
    }

    /// <summary>
    /// The icon of a player's place within a game: Images/Player/Rank&lt;rank&gt;.
    /// </summary>
    public static Sprite GameRankIcon(int rank)
    {
        return Resources.Load<Sprite>(PathCombine("Images", "Player", "Rank" + rank));
    }

    /// <summary>
    /// The icon of a subject, named like collectible icons (spaces removed, lower case):
    /// Images/Subjects/&lt;subject&gt;. A themed stage's own icon, under the folder of its asset
    /// bundle's name, is taken first when a bundle name is given. The material is left null, the
    /// image's default.
    /// </summary>
    public static ImageProperties GetSubjectIconImageProperties(string subject, string bundleName = null)
    {
        string fileName = subject.Replace(" ", string.Empty).ToLower();
        Sprite icon = null;
        if (!string.IsNullOrEmpty(bundleName))
        {
            icon = Resources.Load<Sprite>(PathCombine("Images", "Subjects", bundleName, fileName));
        }
        if (icon == null)
        {
            icon = Resources.Load<Sprite>(PathCombine("Images", "Subjects", fileName));
        }

        return new ImagePropertiesBuilder().Sprite(icon).Build();
    }

    #endregion

    #region Local data

    /// <summary>
    /// Wipes what the game keeps on the device: the database, every other file and folder under
    /// Application.persistentDataPath (saved reference and event data, the avatar) and all
    /// PlayerPrefs. The folder itself stays.
    /// </summary>
    public static void DeleteAllLocalData()
    {
        // Closes the open database first, so the next Database.Load creates a new file instead of
        // going on with the deleted one.
        Database.Delete();

        var directory = new DirectoryInfo(Application.persistentDataPath);
        if (directory.Exists)
        {
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo subdirectory in directory.GetDirectories())
            {
                subdirectory.Delete(true);
            }
        }

        PlayerPrefs.DeleteAll();
    }

    #endregion
}
