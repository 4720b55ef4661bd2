using System;
using System.Collections.Generic;
using System.Linq;

public static class ListExtensions {
    public static bool IsEmpty<T>(this List<T> list) {
        return list.Count == 0;
    }

    public static bool IsDefinedAndHasElements<T>(this List<T> list) {
        return (list != null) && (list.Count != 0);
    }

    /// <summary>
    /// Throws on an empty list; otherwise every index is equally likely.
    /// </summary>
    public static T PickOne<T>(this List<T> thingsToPickFrom) {
        if (thingsToPickFrom.Count == 0) {
            throw new JeopardyException.InvalidValueException("Tried to pick an element from an empty list.");
        }

        var random = Gilbert.GetRand();
        return thingsToPickFrom[random.Next(0, thingsToPickFrom.Count)];
    }

    /// <summary>
    /// When the list has no more items than asked for, the same list instance is returned, not a
    /// copy.
    /// </summary>
    public static List<T> Pick<T>(this List<T> thingsToPickFrom, int quantity) {
        if (thingsToPickFrom.Count <= quantity) { return thingsToPickFrom; }

        List<T> pickedList = new List<T>();

        var random = Gilbert.GetRand();
        var numberToPick = quantity;
        // Selection sampling from the back: each item is taken with chance remaining/(index+1), so
        // exactly quantity items are picked, in reverse order.
        for (var indexToCheck = thingsToPickFrom.Count - 1; indexToCheck >= 0; indexToCheck--) {
            // Divides by 2^31, keeping the fraction in [0, 1).
            var randomFraction = random.Next() / ((double)Int32.MaxValue + 1);
            if (randomFraction < (numberToPick / (indexToCheck + 1f))) {
                numberToPick--;
                pickedList.Add(thingsToPickFrom[indexToCheck]);
                if (numberToPick == 0) {
                    break;
                }
            }
        }

        return pickedList;
    }

    /// <summary>
    /// Returns default(T) on an empty list instead of throwing.
    /// </summary>
    public static T First<T>(this List<T> list) {
        if (list.IsEmpty()) return default(T);

        return list[0];
    }

    /// <summary>
    /// Throws on an empty list.
    /// </summary>
    public static T Last<T>(this List<T> list) {
        return list[list.Count - 1];
    }

    /// <summary>
    /// Swaps each index with a random index in place, changing the caller's list.
    /// </summary>
    public static void Shuffle<T>(this List<T> list) {
        System.Random rng = Gilbert.GetRand();

        for (int i = 0; i < list.Count; i++) {
            int j = rng.Next(i, list.Count);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    // Map is a higher order function that returns a new List where each element is the result of invoking the passed in function on this List's elements.
    public static List<TResult> Map<T, TResult>(this List<T> list, Func<T, TResult> fn) {
        var newList = new List<TResult>(list.Count);

        foreach (T entry in list) {
            newList.Add(fn(entry));
        }

        return newList;
    }

    // Reduce takes a list of Ts and a fn(T r[esult], T e[element]) that should return a T. If a initial value exists, it is used as the accumulator (seed) to the reduction. Otherwise the first element will be used as the initial accumulator value and the list will be enumerated from the second element. The result is the result of the final call to the passed in fn.
    public static T Reduce<T>(this List<T> list, Func<T, T, T> fn, T initialValue = default(T)) {
        // Handle best case first
        if (list.Count == 0) {
            return initialValue;
        }

        T accum = initialValue;
        var start = 0;

        // An initial value equal to default(T), such as 0 or null, is treated as absent: the first
        // element seeds the result.
        if (EqualityComparer<T>.Default.Equals(initialValue, default(T))) {
            accum = list[0];
            start = 1;
        }

        for (var i = start; i < list.Count; i++) {
            accum = fn(accum, list[i]);
        }

        return accum;
    }

    // Filter takes an fn(T v[alue]) that returns a Boolean for each value and returns a new List of only the values that "passed" (returned true) for a given fn run.
    public static List<T> Filter<T>(this List<T> list, Func<T, Boolean> fn) {
        var results = new List<T>();

        foreach (T entry in list) {
            if (fn(entry)) {
                results.Add(entry);
            }
        }
        return results;
    }

    public static List<T> Flatten<T>(this List<List<T>> list) {
        // A fresh list seeds the reduction; sublists are appended in order and the inputs are not
        // modified.
        return list.Reduce((List<T> newLst, List<T> subLst) => {
            subLst.ForEach((T item) => {
                newLst.Add(item);
            });
            return newLst;
        }, new List<T>());
    }

    /// <summary>
    /// Keeps the first occurrence of each value; for example, [3,1,3,2] gives [3,1,2].
    /// </summary>
    public static List<T> DistinctPreservingOrder<T>(this List<T> list) {
        HashSet<T> alreadySeenElements = new HashSet<T>();
        List<T> newList = new List<T>();

        foreach (T element in list) {
            if (alreadySeenElements.Contains(element)) continue;

            newList.Add(element);
            alreadySeenElements.Add(element);
        }

        return newList;
    }

    /// <summary>
    /// Compares sets, so duplicates and order are ignored.
    /// </summary>
    public static bool IsSubsetOf<T>(this List<T> ourList, List<T> otherList) {
        HashSet<T> ourSet = new HashSet<T>(ourList);
        HashSet<T> otherSet = new HashSet<T>(otherList);

        return ourSet.IsSubsetOf(otherSet);
    }

    /// <summary>
    /// Compares as multisets: [1,1,2] and [1,2,2] differ, while [1,2,1] and [1,1,2] match.
    /// </summary>
    public static bool HasSameElementsAs<T>(this List<T> ourList, List<T> otherList) {
        // If only one of the lists is null, return false
        if (ourList == null ^ otherList == null) return false;
        // Both lists are null, consider them the same
        if (ourList == null && otherList == null) return true;

        // Rationale: counts should work where sets won't
        // ie. {1, 1, 2}.IsSubsetOf({1, 2}) would return true
        var ourElementsCount = ElementsInListByCount(ourList);
        // Keys that are null make the counting dictionary throw.
        var otherElementsCount = ElementsInListByCount(otherList);

        // If the key counts differ, the containers do not contain the same elements
        if (ourElementsCount.Keys.Count != otherElementsCount.Keys.Count) return false;

        foreach (KeyValuePair<T, int> key in ourElementsCount) {
            // If the the key doesn't exist, the containers do not contain the same elements
            if (!otherElementsCount.ContainsKey(key.Key)) return false;
            if (otherElementsCount[key.Key] != key.Value) return false;
        }

        return true;
    }

    /// <summary>
    /// Copies the list to an array first; an empty list gives true.
    /// </summary>
    public static bool All<T>(this List<T> list, Predicate<T> pred) {
        return Array.TrueForAll<T>(list.ToArray(), pred);
    }

    /// <summary>
    /// Uses the first matching index.
    /// </summary>
    public static bool HasElementAfter<T>(this List<T> list, T element) {
        return (list.IndexOf(element) < list.Count - 1);
    }

    public static bool HasElementBefore<T>(this List<T> list, T element) {
        return (list.IndexOf(element) > 0);
    }

    /// <summary>
    /// Throws when the element is the last item.
    /// </summary>
    public static T ElementAfter<T>(this List<T> list, T element) {
        return list[list.IndexOf(element) + 1];
    }

    /// <summary>
    /// Throws when the element is the first item.
    /// </summary>
    public static T ElementBefore<T>(this List<T> list, T element) {
        return list[list.IndexOf(element) - 1];
    }

    private static Dictionary<T, int> ElementsInListByCount<T>(List<T> list) {
        var dict = new Dictionary<T, int>();

        foreach (T element in list) {
            if (dict.ContainsKey(element)) {
                ++dict[element];
            } else {
                dict[element] = 1;
            }
        }

        return dict;
    }
}
