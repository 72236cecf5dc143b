/*
 * Gives the localized display name for each ColorSpace choice (sRGB, Adobe or device), read from
 * the resource strings.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class ColorSpaceExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the color space
        /// </summary>
        public static string Text(this ColorSpace colorSpace)
        {
            switch (colorSpace)
            {
                case ColorSpace.sRGB:
                    return Resources.ColorSpace_sRGB;
                case ColorSpace.Adobe:
                    return Resources.ColorSpace_Adobe;
                case ColorSpace.Device:
                    return Resources.ColorSpace_Device;
                default:
                    // Any other value is logged as an error and falls back to the enum's own name,
                    // so the caller still receives a readable string instead of an exception.
                    Log.WriteLine(Log.Level.Error, $"Unknown color space: {colorSpace}", nameof(Text));
                    return colorSpace.ToString();
            }
        }

        #endregion
    }
}
