using System;

/// <summary>
/// The List-style ForEach and Find, for arrays.
/// </summary>
public static class ArrayExtensions {
    public static void ForEach<T>(this T[] array, Action<T> action) {
        Array.ForEach(array, action);
    }

    /// <summary>
    /// Returns the first element that matches, or default(T) when none does.
    /// </summary>
    public static T Find<T>(this T[] array, Predicate<T> match) {
        return Array.Find(array, match);
    }
}
