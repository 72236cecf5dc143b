/*
 * Walks the WPF visual tree below a DependencyObject with VisualTreeHelper, lazily yielding either
 * the direct children or, when recursive is set, all descendants depth-first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace JalvaRex.ExtensionMethods
{
    public static class DependencyObjectExtensions
    {
        #region Methods

        /// <summary>
        ///     Enumerate over the children of the dependency object
        /// </summary>
        public static IEnumerable<DependencyObject> EnumerateChildren(this DependencyObject obj, bool recursive)
        {
            if (obj != null)
            {
                // The child count is read again on each pass, and a null obj yields an empty
                // sequence.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    var child = VisualTreeHelper.GetChild(obj, i);

                    if (child != null && !ReferenceEquals(child, null))
                    {
                        yield return child;
                    }

                    if (recursive)
                    {
                        // Each child is yielded before its own subtree, so a panel holding A (with
                        // child A1) and B gives the order A, A1, B; recursing into a null child
                        // yields nothing.
                        foreach (var grandChild in EnumerateChildren(child, true))
                        {
                            yield return grandChild;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
