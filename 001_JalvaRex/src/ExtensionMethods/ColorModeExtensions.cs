/*
 * Extension methods on ColorMode give a localized display name and sort each mode into the color,
 * black-and-white, threshold and adaptive groups that the image-settings code uses to choose
 * scanner and filter options. Each method is a switch over the seven known modes. An unknown value
 * is logged as an error and gets a fallback: its enum name as text, true for the color group, and
 * false for every other group.
 */
using CtxLog;
using JalvaRex.DataTypes;
using Properties = JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class ColorModeExtensions
    {
        /// <summary>
        /// Returns the resource string for the mode; a value outside the seven cases is logged and
        /// falls back to ToString(), which for an undefined enum value prints its number.
        /// </summary>
        public static string Text(this ColorMode colorMode)
        {
            switch (colorMode)
            {
                case ColorMode.Color:
                    return Properties.Resources.ColorMode_Color;
                case ColorMode.ColorIndexed:
                    return Properties.Resources.ColorMode_ColorIndexed;
                case ColorMode.Grayscale:
                    return Properties.Resources.ColorMode_Grayscale;
                case ColorMode.BwAdaptive2006:
                    return Properties.Resources.ColorMode_BwAdaptive2006;
                case ColorMode.BwAdaptive2012:
                    return Properties.Resources.ColorMode_BwAdaptive2012;
                case ColorMode.BwErrorDiffused:
                    return Properties.Resources.ColorMode_BwErrorDiffused;
                case ColorMode.BwThreshold:
                    return Properties.Resources.ColorMode_BwThreshold;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown color mode: {0}", colorMode));
                    return colorMode.ToString();
            }
        }

        /// <summary>
        /// Only Color and ColorIndexed count as color; Grayscale is in neither the color nor the
        /// black-and-white group.
        /// </summary>
        public static bool IsColorGroup(this ColorMode colorMode)
        {
            switch (colorMode)
            {
                case ColorMode.Color:
                case ColorMode.ColorIndexed:
                    return true;
                case ColorMode.Grayscale:
                case ColorMode.BwAdaptive2006:
                case ColorMode.BwAdaptive2012:
                case ColorMode.BwErrorDiffused:
                case ColorMode.BwThreshold:
                    return false;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown color mode: {0}", colorMode));
                    // An unknown mode is treated as color, so FillSourceOptions picks the 32-bit
                    // BGR depth for it rather than 8-bit gray.
                    return true;
            }
        }

        /// <summary>
        /// The four one-bit modes make up this group, which is exactly the union of the threshold
        /// group and the adaptive group below.
        /// </summary>
        public static bool IsBwGroup(this ColorMode colorMode)
        {
            switch (colorMode)
            {
                case ColorMode.Color:
                case ColorMode.ColorIndexed:
                case ColorMode.Grayscale:
                    return false;
                case ColorMode.BwAdaptive2006:
                case ColorMode.BwAdaptive2012:
                case ColorMode.BwErrorDiffused:
                case ColorMode.BwThreshold:
                    return true;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown color mode: {0}", colorMode));
                    return false;
            }
        }

        /// <summary>
        /// Error-diffused and plain threshold both binarize by the fixed BwThreshold value, so they
        /// share this group; FillLutOptions skips black point, white point and gamma for them.
        /// </summary>
        public static bool IsBwThresholdGroup(this ColorMode colorMode)
        {
            switch (colorMode)
            {
                case ColorMode.Color:
                case ColorMode.ColorIndexed:
                case ColorMode.Grayscale:
                case ColorMode.BwAdaptive2006:
                case ColorMode.BwAdaptive2012:
                    return false;
                case ColorMode.BwErrorDiffused:
                case ColorMode.BwThreshold:
                    return true;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown color mode: {0}", colorMode));
                    return false;
            }
        }

        /// <summary>
        /// The two adaptive versions, each of which reads its own level setting in
        /// FillColorDepthOptions.
        /// </summary>
        public static bool IsBwAdaptiveGroup(this ColorMode colorMode)
        {
            switch (colorMode)
            {
                case ColorMode.Color:
                case ColorMode.ColorIndexed:
                case ColorMode.Grayscale:
                case ColorMode.BwErrorDiffused:
                case ColorMode.BwThreshold:
                    return false;
                case ColorMode.BwAdaptive2006:
                case ColorMode.BwAdaptive2012:
                    return true;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown color mode: {0}", colorMode));
                    return false;
            }
        }
    }
}
