/*
 * Converts a ColorSpaceIntent into its localized display text; only the adjusted and absolute
 * white point intents have resource strings.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class ColorSpaceIntentExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the intent
        /// </summary>
        public static string Text(this ColorSpaceIntent intent)
        {
            switch (intent)
            {
                case ColorSpaceIntent.AdjustedWhitePoint:
                    return Resources.ColorSpaceIntent_AdjustedWhitePoint;
                case ColorSpaceIntent.AbsoluteWhitePoint:
                    return Resources.ColorSpaceIntent_AbsoluteWhitePoint;
                default:
                    // Other values are logged as errors and shown by their enum name, which for an
                    // undefined value is its number.
                    Log.WriteLine(Log.Level.Error, $"Unknown intent: {intent}", nameof(Text));
                    return intent.ToString();
            }
        }

        #endregion
    }
}
