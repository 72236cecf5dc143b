/*
 * Maps an AutoNaming value to its localized display text from the resource strings, with one
 * resource per known naming mode.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class AutoNamingExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the given type
        /// </summary>
        public static string Text(this AutoNaming autoNaming)
        {
            switch (autoNaming)
            {
                case AutoNaming.TypeNewName:
                    return Resources.AutoNaming_TypeNewName;
                case AutoNaming.Overwrite:
                    return Resources.AutoNaming_Overwrite;
                case AutoNaming.NumericalSuffix:
                    return Resources.AutoNaming_NumericalSuffix;
                case AutoNaming.TimeStamp:
                    return Resources.AutoNaming_TimeStamp;
                default:
                    // Any other value is logged as an error and returned as its enum name, or as
                    // its number if the value is undefined, so the caller still gets text.
                    Log.WriteLine(Log.Level.Error, $"Unknown auto naming: {autoNaming}", nameof(Text));
                    return autoNaming.ToString();
            }
        }

        #endregion
    }
}
