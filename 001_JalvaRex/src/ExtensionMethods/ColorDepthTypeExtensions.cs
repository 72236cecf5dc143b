/*
 * Converts an image-transfer color depth into the application's ColorMode. Several depths share
 * one mode: 8-bit bitmap and grayscale both become Grayscale, and 24-bit and RGB color both become
 * Color.
 */
using JalvaRex.DataTypes;

namespace JalvaRex.ExtensionMethods
{
    public static class ColorDepthTypeExtensions
    {
        public static ColorMode Convert(this GS.Logic.TaskWrapper.ImageTransfer.ColorDepthType colorDepth)
        {
            switch (colorDepth)
            {
                case GS.Logic.TaskWrapper.ImageTransfer.ColorDepthType.Bitmap_1bit: return ColorMode.BwThreshold;
                case GS.Logic.TaskWrapper.ImageTransfer.ColorDepthType.Bitmap_8bit:
                case GS.Logic.TaskWrapper.ImageTransfer.ColorDepthType.Grayscale: return ColorMode.Grayscale;
                case GS.Logic.TaskWrapper.ImageTransfer.ColorDepthType.Color_Indexed: return ColorMode.ColorIndexed;
                case GS.Logic.TaskWrapper.ImageTransfer.ColorDepthType.Color_24bit:
                case GS.Logic.TaskWrapper.ImageTransfer.ColorDepthType.Color_RGB: return ColorMode.Color;
            }

            // A depth the switch does not handle is logged and then treated as full Color instead
            // of throwing.
            CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, $"Unknown color depth: {colorDepth}");
            return ColorMode.Color;
        }
    }
}
