using System.Windows.Controls;

namespace JalvaRex.ExtensionMethods
{
    /// <summary>
    /// Label display helpers.
    /// </summary>
    public static class LabelExtensions
    {
        #region Methods

        /// <summary>
        ///     Force the label content to display its first character capitalized
        /// </summary>
        public static void ContentToFirstUpperCase(this Label label)
        {
            if (label == null)
            {
                return;
            }

            // Content must not be null here; only the label itself is checked.
            label.Content = label.Content.ToString().ToFirstUpperCase();
        }

        #endregion
    }
}
