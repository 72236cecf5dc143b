using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    /// <summary>
    /// Localised texts for boolean settings.
    /// </summary>
    public static class BoolExtensions
    {
        #region Methods

        /// <summary>
        ///     Get a text representation of the boolean, either 'off' or 'on'
        /// </summary>
        public static string OnOffText(this bool value)
        {
            return value ? Resources.Bool_On : Resources.Bool_Off;
        }

        /// <summary>
        ///     Get a text representation of the boolean, either 'no' or 'yes'
        /// </summary>
        public static string YesNoText(this bool value)
        {
            return value ? Resources.Bool_Yes : Resources.Bool_No;
        }

        #endregion
    }
}
