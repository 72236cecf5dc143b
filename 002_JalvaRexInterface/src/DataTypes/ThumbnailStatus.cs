using System;
using System.Collections.Generic;
using System.Linq;

namespace JalvaRex.Interface.DataTypes
{
    /// <summary>
    /// The thumbnails of the pages in the desktop's working folder.
    /// </summary>
    public class ThumbnailStatus : IEquatable<ThumbnailStatus>
    {
        /// <summary>
        /// The desktop's working folder that the thumbnails are read from.
        /// </summary>
        public string Session { get; set; }

        /// <summary>
        /// One entry per thumbnail file.
        /// </summary>
        public List<ThumbnailInfo> Items { get; set; }

        #region Equality Implementation

        /// <summary>
        /// Whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="other">The <see cref="ThumbnailStatus"/> instance to test against this instance.</param>
        /// <returns><c>true</c> if the two are equal instances; otherwise, <c>false</c>.</returns>
        public bool Equals(ThumbnailStatus other)
        {
            // Session must match exactly, including case. Items are compared in order with the
            // default equality comparer for ThumbnailInfo, so the result follows whatever equality
            // that type defines, and the same cells in a different order count as a change. Both
            // lists being null also counts as equal; a null and a set list differ.
            return !(other is null) &&
                Session == other.Session &&
                (Items is null && other.Items is null || Items != null && other.Items != null && Items.SequenceEqual(other.Items));
        }

        /// <summary>
        /// Whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">The object to test against this instance.</param>
        /// <returns><c>true</c> if the two are equal instances; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj) => Equals(obj as ThumbnailStatus);

        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns><c>true</c> if the two are the same instance; otherwise, <c>false</c>.</returns>
        public static bool operator ==(ThumbnailStatus left, ThumbnailStatus right)
        {
            // Using 'is null' keeps this check from re-entering the operator and stops left.Equals
            // being called on null; two nulls are equal.
            if (left is null)
            {
                return right is null;
            }

            // A null right makes this false.
            return left.Equals(right);
        }

        /// <summary>
        /// Not equals operator
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns><c>true</c> if the two are not the same instance; otherwise, <c>false</c>.</returns>
        public static bool operator !=(ThumbnailStatus left, ThumbnailStatus right) => !(left == right);

        #endregion
    }
}
