/*
 * Default returns the nullable's value, or def when it has none.
 */
using System;
using System.Collections.Generic;

namespace JalvaRex.ExtensionMethods
{
    public static class NullableExtensions
    {
        public static T Default<T>(this Nullable<T> val, T def) where T:struct => val.GetValueOrDefault(def);
    }
}
