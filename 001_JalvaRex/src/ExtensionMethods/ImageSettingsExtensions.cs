/*
 * Extension methods on ImageSettings turn the user's image settings into the option structs taken
 * by the scanner, the memory reader and the filter collection, and update the crop and alignment
 * from marks drawn on the shown image. The Fill methods write into structs passed by ref and set
 * only the fields the current settings own, leaving the rest as the caller had them. A null
 * settings or temporary-settings argument is logged and leaves the struct untouched. CropToFrame
 * reuses FillMemoryOptions to undo the same mirror and turn the reader applies, and
 * FillScaleOptions reads the crop that CropToFrame sets.
 */
using System;
using System.Drawing;
using System.Linq;
using CtxLog;
using GS.Logic.OS;
using GS.Logic.TaskWrapper.Filter;
using GS.Logic.TaskWrapper.Memory;
using GS.Logic.TaskWrapper.Scanner;
using GS.Logic.TaskWrapper.ImageTransfer;
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using JalvaRex.Settings;

namespace JalvaRex.ExtensionMethods
{
    public static class ImageSettingsExtensions
    {
        public static void FillSourceOptions(this ImageSettings settings, ref ScannerOptions options)
        {
            if (settings == null) { Log.WriteLine(Log.Level.Error, "settings == null"); return; }

            // Color modes are scanned at 32-bit BGR and all others at 8-bit gray; for the
            // black-and-white modes, the one-bit depth is set later by FillColorDepthOptions.
            options.colorDepth = settings.ColorMode.IsColorGroup() ? ColorDepthType.Bgr32 : ColorDepthType.Gray8;
        }

        public static void FillMemoryOptions(this ImageSettings settings, ref MemoryReaderOptions options)
        {
            if (settings == null) { Log.WriteLine(Log.Level.Error, "settings == null"); return; }

            options.horizontalFlip = settings.Mirror;
            // The rotation's integer value is taken as degrees and the free alignment angle is
            // added, e.g. a rotation of 90 with an alignment of -1.5 gives 88.5.
            options.RotateInDegrees = (int)settings.Rotation + settings.Alignment;
            // The crop is in pixels of the image before mirroring and turning, as CropToFrame
            // computes it.
            options.Area = settings.Crop;
        }

        /// <summary>
        /// Sets the crop from a frame drawn on the image as the memory reader gives it without a
        /// crop (mirrored, then turned by the rotation and the alignment). The crop is in pixels of
        /// the image in memory, kept inside it; false, and no change, when the frame holds none of
        /// the image.
        /// </summary>
        public static bool CropToFrame(this ImageSettings settings, RectangleF frame, Size imageSize)
        {
            // A fresh struct is filled so the frame is mapped back with exactly the mirror and
            // angle the reader would use; the crop it also copies plays no part here.
            var options = new MemoryReaderOptions();
            settings.FillMemoryOptions(ref options);
            // The bounds of the frame's four corners hold all that was framed at any angle.
            var corners = new[] { new PointF(frame.Left, frame.Top), new PointF(frame.Right, frame.Top), new PointF(frame.Left, frame.Bottom), new PointF(frame.Right, frame.Bottom) }
                .Select(corner => RotationHelper.FromRotatedCoordinates(corner, options.RotateInDegrees, options.horizontalFlip, imageSize)).ToList();
            // The extremes are rounded to whole pixels, e.g. corners spanning x from 10.4 to 99.6
            // give a crop from 10 to 100.
            var crop = RectangleF.FromLTRB(MathF.Round(corners.Min(c => c.X)), MathF.Round(corners.Min(c => c.Y)), MathF.Round(corners.Max(c => c.X)), MathF.Round(corners.Max(c => c.Y)));
            // Intersect clips the crop to the image; a frame wholly outside the image leaves an
            // empty rectangle, which the size check then rejects.
            crop.Intersect(new RectangleF(PointF.Empty, imageSize));
            // Anything under one pixel wide or high counts as nothing framed, so the previous crop
            // stays.
            if (crop.Width < 1 || crop.Height < 1)
                return false;

            settings.Crop = crop;
            return true;
        }

        /// <summary>
        /// Changes the alignment by the angle that makes a line drawn along an edge level, or upright
        /// when it is nearer upright. The memory reader turns positive angles clockwise.
        /// </summary>
        public static void AlignToLine(this ImageSettings settings, PointF start, PointF end)
        {
            var degrees = Math.Atan2(end.Y - start.Y, end.X - start.X) * 180 / Math.PI;
            // Subtracting the nearest multiple of 90 leaves the tilt from level or upright, in
            // -45..45. For example, a line at 3 degrees lowers the alignment by 3, and one at 92
            // lowers it by 2. The direction of drawing does not matter: the same line drawn
            // backward, at -177, also gives 3.
            settings.Alignment -= (float)(degrees - 90 * Math.Round(degrees / 90));
        }

        public static void FillFilterOptions(this ImageSettings settings, TemporarySettings tempSettings, ref FilterCollectionOptions options)
        {
            //-- Check arguments ---
            if (settings == null) { Log.WriteLine(Log.Level.Error, "settings == null"); return; }
            if (tempSettings == null) { Log.WriteLine(Log.Level.Error, "tempSettings == null"); return; }

            // LUT, sharpening and smoothing options are filled for every mode, and the color-depth
            // step then picks the mode's output depth.
            FillLutOptions(settings, ref options.lutOptions);
            FillSharpenOptions(settings, ref options.sharpenOptions);
            FillBilateralOptions(settings, ref options.bilateralOptions);
            FillColorDepthOptions(settings, tempSettings, ref options.colorDepthOptions);

            // Despeckle and hole-fill sizes are set only for black-and-white modes; for the other
            // modes they keep whatever the caller's struct held.
            if (settings.ColorMode.IsBwGroup())
            {
                options.despeckleOptions.size = settings.Despeckle;
                options.holefillOptions.size = settings.Holefill;
            }
        }

        //-- Helpers for FillFilterOptions() ------------------------------------
        private static void FillLutOptions(this ImageSettings settings, ref FilterLutOptions options)
        {
            // Threshold modes skip black point, white point and gamma, so those fields stay as the
            // struct had them.
            if (!settings.ColorMode.IsBwThresholdGroup())
            {
                options.blackPoint = settings.BlackPoint;
                options.whitePoint = settings.WhitePoint;
                options.gamma = (float)settings.Gamma;
            }

            // Inversion applies in every color mode.
            options.negative = settings.Invert;

            // Brightness, contrast and per-channel balance apply only to color modes; each channel
            // balance becomes a gamma through Balance2Gamma.
            if (settings.ColorMode.IsColorGroup())
            {
                options.brightness = settings.Brightness;
                options.contrast = settings.Contrast;
                options.red = Balance2Gamma(settings.Red);
                options.green = Balance2Gamma(settings.Green);
                options.blue = Balance2Gamma(settings.Blue);
            }
        }

        private static void FillSharpenOptions(this ImageSettings settings, ref FilterSharpOptions options)
        {
            options.radius = settings.SharpenRadius;
            options.intensity = settings.SharpenAmount;
            options.threshold = settings.SharpenThreshold;
        }

        private static void FillBilateralOptions(this ImageSettings settings, ref FilterBilateralOptions options)
        {
            options.Radius = settings.SmoothenRadius;
            options.Intensity = settings.SmoothenAmount;
        }

        private static void FillColorDepthOptions(this ImageSettings settings, TemporarySettings tempSettings, ref FilterColorDepthOptions options)
        {
            switch (settings.ColorMode)
            {
                case ColorMode.Color:
                    options.colorDepth = ColorDepthType.Bgr32;
                    break;
                case ColorMode.ColorIndexed:
                    // Without a palette, the indexed mode falls back to plain 32-bit color.
                    if (tempSettings.Palette == null) goto case ColorMode.Color;
                    options.colorDepth = ColorDepthType.Indexed32;
                    // The palette is copied into both the input and output tables entry by entry,
                    // so each palette color maps to itself.
                    options.indexedColorOptions.size = tempSettings.Palette.Count;
                    for (int i = 0; i < tempSettings.Palette.Count; ++i)
                    {
                        options.indexedColorOptions.input[i].rgbRed = tempSettings.Palette[i].R;
                        options.indexedColorOptions.input[i].rgbGreen = tempSettings.Palette[i].G;
                        options.indexedColorOptions.input[i].rgbBlue = tempSettings.Palette[i].B;
                        options.indexedColorOptions.output[i].rgbRed = tempSettings.Palette[i].R;
                        options.indexedColorOptions.output[i].rgbGreen = tempSettings.Palette[i].G;
                        options.indexedColorOptions.output[i].rgbBlue = tempSettings.Palette[i].B;
                    }
                    break;
                case ColorMode.Grayscale:
                    options.colorDepth = ColorDepthType.Gray8;
                    break;
                case ColorMode.BwAdaptive2006:
                    options.colorDepth = ColorDepthType.Bw1;
                    options.bwType = BwType.Adaptive;
                    options.bwAdaptiveOptions.version = BwaVersion.V2006;
                    // Each adaptive version reads its own level setting.
                    options.bwAdaptiveOptions.bwa2006Options.level = settings.BwAdaptiveLevel2006;
                    break;
                case ColorMode.BwAdaptive2012:
                    options.colorDepth = ColorDepthType.Bw1;
                    options.bwType = BwType.Adaptive;
                    options.bwAdaptiveOptions.version = BwaVersion.V2012;
                    options.bwAdaptiveOptions.bwa2012Options.level = settings.BwAdaptiveLevel2012;
                    break;
                case ColorMode.BwErrorDiffused:
                    options.colorDepth = ColorDepthType.Bw1;
                    options.bwType = BwType.Threshold;
                    // Error-diffused and plain threshold share the threshold value and differ only
                    // in whether Floyd-Steinberg diffusion is on.
                    options.bwThresholdOptions.errorDiffusion = BwErrorDiffusionType.FloydSteinberg;
                    options.bwThresholdOptions.threshold = (byte)settings.BwThreshold;
                    break;
                case ColorMode.BwThreshold:
                    options.colorDepth = ColorDepthType.Bw1;
                    options.bwType = BwType.Threshold;
                    options.bwThresholdOptions.errorDiffusion = BwErrorDiffusionType.Off;
                    options.bwThresholdOptions.threshold = (byte)settings.BwThreshold;
                    break;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown color mode: {0}", settings.ColorMode));
                    // An unknown mode is logged and then handled as Color.
                    goto case ColorMode.Color;
            }
        }

        /// <summary>
        /// Sets the scale factor, where dpi is the resolution used to turn target sizes into
        /// pixels; an unknown scale type is logged and leaves the options unchanged.
        /// </summary>
        public static void FillScaleOptions(this ImageSettings settings, int dpi, ref FilterCollectionOptions options)
        {
            if (settings == null) { Log.WriteLine(Log.Level.Error, "settings == null"); return; }

            switch (settings.Scale)
            {
                case ScaleType.Percentage:              // Enlarge/Reduce
                    // For example, 150 percent gives a factor of 1.5, with nearest-neighbour
                    // sampling.
                    options.scaleOptions.Factor = settings.ScalePercentage / 100.0;
                    options.scaleOptions.Sampling = ScaleSamplingType.Nearest;
                    break;
                case ScaleType.Size:                    // Desired size
                    // Target sizes are in 1/1200 inch, so a width of 2400 at 300 dpi is 2 inches,
                    // or 600 pixels.
                    double swidth = settings.ScaleWidth / 1200f * dpi;     // (1/1200) inch => pixel
                    double slength = settings.ScaleLength / 1200f * dpi;   // (1/1200) inch => pixel
                    // The smaller of the two ratios makes the cropped image fit inside the target
                    // box while keeping its aspect ratio, e.g. a 1000x500 crop into a 600x600
                    // target gives 0.6.
                    double factor = Math.Min(swidth / settings.Crop.Width, slength / settings.Crop.Height);
                    options.scaleOptions.Factor = factor;
                    options.scaleOptions.Sampling = ScaleSamplingType.Nearest;
                    // The fit options get the full target size, rounded half up to whole pixels.
                    options.fitOptions.width = (int)(swidth + 0.5);
                    options.fitOptions.length = (int)(slength + 0.5);
                    break;
                default:
                    Log.WriteLine(Log.Level.Error, String.Format("Unknown scale: {0}", settings.Scale));
                    break;
            }
        }

        //=== Helpers ================================================================
        //  Convert from range -100...+100  to gamma range 0.5...2.0
        //  Equation  -100:0.5, 0:1, 100:2
        private static float Balance2Gamma(int balance)
        {
            // The two halves are linear with different slopes, so -50 gives 0.75 while 50 gives
            // 1.5.
            return (balance >= 0) ? ((float)balance / 100.0f + 1) : ((float)balance / 200.0f + 1);
        }
    }
}
