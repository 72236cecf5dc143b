using System;
using System.Collections.Generic;
using System.Linq;

namespace JalvaRex.Interface.DataTypes
{
    /// <summary>
    /// The state information for the <see cref="MessageDialog"/> dialog.
    /// </summary>
    public class MessageStatus : IEquatable<MessageStatus>
    {
        /// <summary>
        /// The enumeration of icon types to display in the message.
        /// </summary>
        public enum IconType
        {
            /// <summary>
            /// The information icon.
            /// </summary>
            Information = 0,

            /// <summary>
            /// The warning icon.
            /// </summary>
            Warning = 1,

            /// <summary>
            /// The error icon.
            /// </summary>
            Error = 2
        }

        /// <summary>
        /// Whether a message is in progress or has completed.
        /// </summary>
        public bool HasMessage { get; set; }

        /// <summary>
        /// The title of the message.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The content text in the message.
        /// </summary>
        public List<string> TextSections { get; set; }

        /// <summary>
        /// The buttons to display in the message.
        /// </summary>
        public List<string> Buttons { get; set; }

        #region Equality Implementation

        /// <summary>
        /// Whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="other">The <see cref="MessageStatus"/> instance to test against this instance.</param>
        /// <returns><c>true</c> if the two are equal instances; otherwise, <c>false</c>.</returns>
        public bool Equals(MessageStatus other)
        {
            // The null test uses 'is null' rather than '==' so it does not call back into the
            // overloaded operator. Strings compare by value and case-sensitively, and two null
            // titles match. Each list clause reads (both null) || (both set and the same items in
            // the same order), so a null and a set list differ, and ["OK", "Cancel"] and
            // ["Cancel", "OK"] count as different.
            return !(other is null) &&
                HasMessage == other.HasMessage &&
                Title == other.Title &&
                (TextSections is null && other.TextSections is null || TextSections != null && other.TextSections != null && TextSections.SequenceEqual(other.TextSections)) &&
                (Buttons is null && other.Buttons is null || Buttons != null && other.Buttons != null && Buttons.SequenceEqual(other.Buttons));
        }

        /// <summary>
        /// Whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">The object to test against this instance.</param>
        /// <returns><c>true</c> if the two are equal instances; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj) => Equals(obj as MessageStatus);

        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns><c>true</c> if the two are the same instance; otherwise, <c>false</c>.</returns>
        public static bool operator ==(MessageStatus left, MessageStatus right)
        {
            // Using 'is null' avoids recursing into this operator, and guarding left keeps
            // left.Equals from being called on a null reference.
            if (left is null)
            {
                // Two nulls are equal; null and an instance are not.
                return right is null;
            }

            // Equals returns false when right is null.
            return left.Equals(right);
        }

        /// <summary>
        /// Not equals operator
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns><c>true</c> if the two are not the same instance; otherwise, <c>false</c>.</returns>
        public static bool operator !=(MessageStatus left, MessageStatus right) => !(left == right);

        #endregion
    }
}
