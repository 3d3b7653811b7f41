/*
 * Lists every value of enum T from Enum.GetValues' untyped array.
 */
using System.Collections.Generic;
using System.Linq;
using System;

public static class EnumExt {
    public static IEnumerable<T> GetValues<T>() {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }
}
