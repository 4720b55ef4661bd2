/*
 * Advances an enumerator once and returns its current item; the MoveNext result is not checked.
 */
using System.Collections.Generic;

public static class IEnumeratorExtensions {
    public static T First<T>(this IEnumerator<T> enumerator) {
        enumerator.MoveNext();
        return enumerator.Current;
    }
}
