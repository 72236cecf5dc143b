/*
 * Returns the localized label for a MediaSelectionMethod; only Source and Media have resource
 * strings.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class MediaSelectionMethodExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the selection method
        /// </summary>
        public static string Text(this MediaSelectionMethod method)
        {
            switch (method)
            {
                case MediaSelectionMethod.Source:
                    return Resources.MediaSelectionMethod_Source;
                case MediaSelectionMethod.Media:
                    return Resources.MediaSelectionMethod_Media;
                // None has no resource string and is returned by its enum name, but unlike an
                // unknown value it is expected and is not logged as an error.
                case MediaSelectionMethod.None:
                    return method.ToString();
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown method: {method}", nameof(Text));
                    return method.ToString();
            }
        }

        #endregion
    }
}
