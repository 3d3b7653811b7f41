/*
 * List helpers that share one clock-seeded random generator: an in-place Fisher-Yates shuffle,
 * wrapped indexing, random picking and bracketed printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Assertions;

public static class ListExt {
    private static System.Random _rnd;

    static ListExt () {
        _rnd = new System.Random(DateTime.Now.Millisecond);
    }

    // https://stackoverflow.com/questions/273313/randomize-a-listt
    public static void Shuffle<T>(this IList<T> list) {
        int n = list.Count;
        while (n > 1) {
            n--;
            // k lies in 0..n, so each element, including the one at n, is equally likely to land
            // in slot n.
            int k = _rnd.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static T ElementAtCycled<T>(this IList<T> list, int i) {
        if (list.Count == 0) {
            return default(T);
        }

        if (list.Count == 1) {
            return list[0];
        }

        // Wraps by whole lengths: with three items, i 7 gives 1 and i -1 gives 2.
        while (i >= list.Count) {
            i -= list.Count;
        }
        while (i < 0) {
            i += list.Count;
        }

        return list[i];
    }

    public static T PickElement<T>(this IList<T> list) {
        var count = list.Count;
        if (count > 0) {
            return list[_rnd.Next(count)];
        }
        // An empty list throws rather than returning a default value.
        throw new Exception("Tried to pick a random element from a list without entries");
    }

    public static string ToNiceString<T>(this IList<T> list) {
        return "[" + string.Join(",", list.Select(t => ni(t)).ToArray()) + "]";
    }

    private static string ni<T> (T t) {
        return t != null ? t.ToString() : "null";
    }
}
