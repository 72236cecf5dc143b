/*
 * Extends LINQ's Zip to three and four sequences. Each overload walks all its inputs in lockstep,
 * passes the current elements to the selector, and stops as soon as any input runs out. Both are
 * iterator methods, so nothing runs until the result is first enumerated, including the argument
 * checks.
 */
using System;
using System.Collections.Generic;

namespace JalvaRex.ExtensionMethods
{
    public static class IEnumerableExtensions
    {
        #region Methods

        /// <summary>
        ///     Merges this and the other IEnumerable's together into a new sequence
        /// </summary>
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TThird, TResult>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second, IEnumerable<TThird> third, Func<TFirst, TSecond, TThird, TResult> resultSelector)
        {
            // Because of the yield below, these null checks throw on the first MoveNext of the
            // result, not at the call itself.
            if (first == null)
            {
                throw new ArgumentNullException(nameof(first));
            }

            if (second == null)
            {
                throw new ArgumentNullException(nameof(second));
            }

            if (third == null)
            {
                throw new ArgumentNullException(nameof(third));
            }

            if (resultSelector == null)
            {
                throw new ArgumentNullException(nameof(resultSelector));
            }

            // The using blocks dispose all three enumerators, in reverse order, when enumeration
            // ends or the consumer stops early.
            using (var enum1 = first.GetEnumerator())
            using (var enum2 = second.GetEnumerator())
            using (var enum3 = third.GetEnumerator())
            {
                // The && short-circuits, so once one enumerator ends the later ones are not
                // advanced. With lengths 3, 5 and 2 the result has 2 items: on the third pass the
                // first two enumerators move a third time before the third one's MoveNext returns
                // false.
                while (enum1.MoveNext() && enum2.MoveNext() && enum3.MoveNext())
                {
                    yield return resultSelector(enum1.Current, enum2.Current, enum3.Current);
                }
            }
        }

        /// <summary>
        ///     Merges this and the other IEnumerable's together into a new sequence
        /// </summary>
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TThird, TFourth, TResult>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second, IEnumerable<TThird> third, IEnumerable<TFourth> fourth, Func<TFirst, TSecond, TThird, TFourth, TResult> resultSelector)
        {
            if (first == null)
            {
                throw new ArgumentNullException(nameof(first));
            }

            if (second == null)
            {
                throw new ArgumentNullException(nameof(second));
            }

            if (third == null)
            {
                throw new ArgumentNullException(nameof(third));
            }

            if (fourth == null)
            {
                throw new ArgumentNullException(nameof(fourth));
            }

            if (resultSelector == null)
            {
                throw new ArgumentNullException(nameof(resultSelector));
            }

            using (var enum1 = first.GetEnumerator())
            using (var enum2 = second.GetEnumerator())
            using (var enum3 = third.GetEnumerator())
            using (var enum4 = fourth.GetEnumerator())
            {
                // The same rule holds for four inputs: the result is as long as the shortest one,
                // and an empty input gives an empty result.
                while (enum1.MoveNext() && enum2.MoveNext() && enum3.MoveNext() && enum4.MoveNext())
                {
                    yield return resultSelector(enum1.Current, enum2.Current, enum3.Current, enum4.Current);
                }
            }
        }

        #endregion
    }
}
