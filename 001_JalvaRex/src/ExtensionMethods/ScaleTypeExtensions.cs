/*
 * Supplies the localized label for each ScaleType (percentage or size) from the resource strings;
 * an unknown value is logged as an error and returned as its enum name.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class ScaleTypeExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the given type
        /// </summary>
        public static string Text(this ScaleType scale)
        {
            switch (scale)
            {
                case ScaleType.Percentage:
                    return Resources.ScaleType_Percentage;
                case ScaleType.Size:
                    return Resources.ScaleType_Size;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown scale: {scale}", nameof(Text));
                    return scale.ToString();
            }
        }

        #endregion
    }
}
