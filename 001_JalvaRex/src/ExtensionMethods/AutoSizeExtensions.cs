/*
 * Turns an AutoSize value into its localized text from the resource strings, covering the
 * automatic, automatic-width and manual modes.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class AutoSizeExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the auto size
        /// </summary>
        public static string Text(this AutoSize autoSize)
        {
            switch (autoSize)
            {
                case AutoSize.Auto:
                    return Resources.AutoSize_Auto;
                case AutoSize.AutoWidth:
                    return Resources.AutoSize_AutoWidth;
                case AutoSize.Manual:
                    return Resources.AutoSize_Manual;
                default:
                    // An unknown value is logged as an error and shown by its enum name rather
                    // than throwing, so the method still returns a string.
                    Log.WriteLine(Log.Level.Error, $"Unknown auto size: {autoSize}", nameof(Text));
                    return autoSize.ToString();
            }
        }

        #endregion
    }
}
