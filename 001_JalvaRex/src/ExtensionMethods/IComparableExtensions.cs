/*
 * Clamps any comparable value into min..max, checking min first; for example, 5.Clamp(0, 3) gives
 * 3.
 */
using System;

namespace JalvaRex.ExtensionMethods
{
    public static class IComparableExtensions
    {
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }
    }
}
