/*
 * Holds the default, minimum and maximum for each scan, image, output and e-mail setting, together
 * with paired Parse and Clamp helpers. Parse turns text into a value and falls back to the
 * setting's default when no number can be read, but it does no range check. Clamp then limits a
 * value to the setting's bounds, so a caller reading stored text runs Parse and then Clamp. Width,
 * length and offset values are in 1/1200-inch units obtained from UnitsHelper.FromUnits. Enum and
 * flag settings have only a default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;

namespace JalvaRex.Helpers
{
    public static class SettingsHelper
    {
        /// <summary>
        /// At this magnitude floats step by 128, so the literal rounds to 2147483520, the largest
        /// float below 2^31. A length clamped to it therefore still converts to int without
        /// overflow, whereas int.MaxValue itself would round up to 2^31 as a float.
        /// </summary>
        private const float MaxIntF = 2.1474835e+09f;

        #region Resolution

        public static int ResolutionDefault { get; } = 300;
        public static int ResolutionMin { get; } = 100;
        public static int ResolutionMax { get; } = 9600;

        /// <summary>
        /// Every fixed choice lies inside ResolutionMin..ResolutionMax, so ClampResolution leaves
        /// each one unchanged.
        /// </summary>
        public static List<int> ResolutionFixedList { get; } = new List<int> { 100, 200, 300, 600, 1200 };

        /// <summary>
        /// Parsing alone does not bound the value: "20000" gives 20000 and only ClampResolution
        /// brings it down to 9600. Text with no readable number gives 300.
        /// </summary>
        public static int ParseResolution(string text) { return text.ParseInt().Default(ResolutionDefault); }
        public static int ClampResolution(int val) { return val.Clamp(ResolutionMin, ResolutionMax); }

        #endregion

        #region Scan Quality

        /// <summary>
        /// The default sits at the minimum of the 1..4 range.
        /// </summary>
        public static int ScanQualityDefault { get; } = 1;
        public static int ScanQualityMin { get; } = 1;
        public static int ScanQualityMax { get; } = 4;

        public static int ParseScanQuality(string text) { return text.ParseInt().Default(ScanQualityDefault); }
        public static int ClampScanQuality(int val) { return val.Clamp(ScanQualityMin, ScanQualityMax); }

        #endregion

        #region Width

        /// <summary>
        /// FromUnits(1, inch) is 1200, so the default width is 1200 units and the maximum is 120000
        /// (100 inches).
        /// </summary>
        public static float WidthDefault { get; } = UnitsHelper.FromUnits(1, Units.inch);
        public static float WidthMin { get; } = 0;
        public static float WidthMax { get; } = UnitsHelper.FromUnits(100, Units.inch);

        public static float ParseWidth(string text) { return text.ParseFloat().Default(WidthDefault); }
        public static float ClampWidth(float val) { return val.Clamp(WidthMin, WidthMax); }

        #endregion

        #region Length

        public static float LengthDefault { get; } = UnitsHelper.FromUnits(1, Units.inch);
        public static float LengthMin { get; } = 0;
        /// <summary>
        /// Unlike width, the length limit is not tied to an inch count: MaxIntF / 1200 is about
        /// 1,789,569.6 inches.
        /// </summary>
        public static float LengthMax { get; } = MaxIntF;

        public static float ParseLength(string text) { return text.ParseFloat().Default(LengthDefault); }
        public static float ClampLength(float val) { return val.Clamp(LengthMin, LengthMax); }

        #endregion

        #region Y Offset

        public static float YOffsetDefault { get; } = 0;
        public static float YOffsetMin { get; } = 0;
        /// <summary>
        /// The offset may range from zero up to one inch, which is 1200 units.
        /// </summary>
        public static float YOffsetMax { get; } = UnitsHelper.FromUnits(1, Units.inch);

        public static float ParseYOffset(string text) { return text.ParseFloat().Default(YOffsetDefault); }
        public static float ClampYOffset(float val) { return val.Clamp(YOffsetMin, YOffsetMax); }

        #endregion

        #region JPEG Compression

        /// <summary>
        /// JPEG quality runs from 1 to 100 and defaults to 70.
        /// </summary>
        public static int JpegCompressionDefault { get; } = 70;
        public static int JpegCompressionMin { get; } = 1;
        public static int JpegCompressionMax { get; } = 100;

        public static int ParseJpegCompression(string text) { return text.ParseInt().Default(JpegCompressionDefault); }
        public static int ClampJpegCompression(int val) { return val.Clamp(JpegCompressionMin, JpegCompressionMax); }

        #endregion

        #region Png Compression

        /// <summary>
        /// PNG compression follows the 0..9 zlib level scale and defaults to 0.
        /// </summary>
        public static int PngCompressionDefault { get; } = 0;
        public static int PngCompressionMin { get; } = 0;
        public static int PngCompressionMax { get; } = 9;

        public static int ParsePngCompression(string text) { return text.ParseInt().Default(PngCompressionDefault); }
        public static int ClampPngCompression(int val) { return val.Clamp(PngCompressionMin, PngCompressionMax); }

        #endregion

        #region Naming

        /// <summary>
        /// Enum-valued settings such as naming, file type, compression and rotation only have a
        /// default; there is nothing to parse or clamp for them.
        /// </summary>
        public static AutoNaming AutoNamingDefault { get; } = AutoNaming.NumericalSuffix;

        #endregion

        #region File Type

        public static FileType FileTypeDefault { get; } = FileType.Tiff;

        #endregion

        #region Tiff BW Compression

        public static TiffBwCompression TiffBwCompressionDefault { get; } = TiffBwCompression.Uncompressed;

        #endregion

        #region Tiff Compression

        public static TiffCompression TiffCompressionDefault { get; } = TiffCompression.Uncompressed;

        #endregion

        #region DWF BW Compression

        public static DwfBwCompression DwfBwCompressionDefault { get; } = DwfBwCompression.Uncompressed;

        #endregion

        #region Rotation

        public static Rotation RotationDefault { get; } = Rotation.None;

        #endregion

        #region Alignment

        /// <summary>
        /// Alignment is a signed float range with zero in the middle; the only helper for it here
        /// is the clamp.
        /// </summary>
        public static float AlignmentDefault { get; } = 0f;
        public static float AlignmentMin { get; } = -10f;
        public static float AlignmentMax { get; } = 10f;

        public static float ClampAlignment(float val) { return val.Clamp(AlignmentMin, AlignmentMax); }

        #endregion

        #region Sharpen

        /// <summary>
        /// Radius is a double in 0..5, while amount and threshold are ints in 0..50. The amount
        /// defaults to 1 even though the radius defaults to 0.
        /// </summary>
        public static double SharpenRadiusDefault { get; } = 0;
        public static double SharpenRadiusMin { get; } = 0;
        public static double SharpenRadiusMax { get; } = 5.0;

        public static int SharpenAmountDefault { get; } = 1;
        public static int SharpenAmountMin { get; } = 0;
        public static int SharpenAmountMax { get; } = 50;

        public static int SharpenThresholdDefault { get; } = 0;
        public static int SharpenThresholdMin { get; } = 0;
        public static int SharpenThresholdMax { get; } = 50;

        /// <summary>
        /// Radius is parsed as a double, so a fractional text such as "1.5" keeps its fraction; the
        /// amount and threshold go through ParseInt.
        /// </summary>
        public static double ParseSharpenRadius(string text) { return text.ParseDouble().Default(SharpenRadiusDefault); }
        public static double ClampSharpenRadius(double val) { return val.Clamp(SharpenRadiusMin, SharpenRadiusMax); }
        public static int ParseSharpenAmount(string text) { return text.ParseInt().Default(SharpenAmountDefault); }
        public static int ClampSharpenAmount(int val) { return val.Clamp(SharpenAmountMin, SharpenAmountMax); }
        public static int ParseSharpenThreshold(string text) { return text.ParseInt().Default(SharpenThresholdDefault); }
        public static int ClampSharpenThreshold(int val) { return val.Clamp(SharpenThresholdMin, SharpenThresholdMax); }

        #endregion

        #region Smoothen

        /// <summary>
        /// Radius is limited to 0..10 and amount to the 0..255 byte range.
        /// </summary>
        public static int SmoothenRadiusDefault { get; } = 0;
        public static int SmoothenRadiusMin { get; } = 0;
        public static int SmoothenRadiusMax { get; } = 10;

        public static int SmoothenAmountDefault { get; } = 1;
        public static int SmoothenAmountMin { get; } = 0;
        public static int SmoothenAmountMax { get; } = 255;

        public static int ParseSmoothenRadius(string text) { return text.ParseInt().Default(SmoothenRadiusDefault); }
        public static int ClampSmoothenRadius(int val) { return val.Clamp(SmoothenRadiusMin, SmoothenRadiusMax); }
        public static int ParseSmoothenAmount(string text) { return text.ParseInt().Default(SmoothenAmountDefault); }
        public static int ClampSmoothenAmount(int val) { return val.Clamp(SmoothenAmountMin, SmoothenAmountMax); }

        #endregion

        #region Gamma

        public static double GammaDefault { get; } = 1.0;
        /// <summary>
        /// The lower bound is 0.1 rather than 0, so a clamped gamma is always positive; 1.0 is the
        /// default.
        /// </summary>
        public static double GammaMin { get; } = 0.1;
        public static double GammaMax { get; } = 5.0;

        public static double ParseGamma(string text) { return text.ParseDouble().Default(GammaDefault); }
        public static double ClampGamma(double val) { return val.Clamp(GammaMin, GammaMax); }

        #endregion

        #region BlackPoint

        /// <summary>
        /// Black and white points use a 0..255 level scale, with black defaulting to the bottom and
        /// white to the top.
        /// </summary>
        public static int BlackPointDefault { get; } = 0;
        public static int BlackPointMin { get; } = 0;
        public static int BlackPointMax { get; } = 255;

        public static int ParseBlackPoint(string text) { return text.ParseInt().Default(BlackPointDefault); }
        public static int ClampBlackPoint(int val) { return val.Clamp(BlackPointMin, BlackPointMax); }

        #endregion

        #region WhitePoint

        public static int WhitePointMin { get; } = 0;
        public static int WhitePointDefault { get; } = 255;
        public static int WhitePointMax { get; } = 255;

        public static int ParseWhitePoint(string text) { return text.ParseInt().Default(WhitePointDefault); }
        /// <summary>
        /// Each point is clamped on its own, so these helpers do not keep the black point below the
        /// white point.
        /// </summary>
        public static int ClampWhitePoint(int val) { return val.Clamp(WhitePointMin, WhitePointMax); }

        #endregion

        #region Brightness

        /// <summary>
        /// Brightness, contrast and balance share the same symmetric -100..100 range with a neutral
        /// default of 0.
        /// </summary>
        public static int BrightnessMin { get; } = -100;
        public static int BrightnessDefault { get; } = 0;
        public static int BrightnessMax { get; } = 100;

        public static int ParseBrightness(string text) { return text.ParseInt().Default(BrightnessDefault); }
        public static int ClampBrightness(int val) { return val.Clamp(BrightnessMin, BrightnessMax); }

        #endregion

        #region Contrast

        public static int ContrastMin { get; } = -100;
        public static int ContrastDefault { get; } = 0;
        public static int ContrastMax { get; } = 100;

        public static int ParseContrast(string text) { return text.ParseInt().Default(ContrastDefault); }
        public static int ClampContrast(int val) { return val.Clamp(ContrastMin, ContrastMax); }

        #endregion

        #region Balance

        public static int BalanceMin { get; } = -100;
        public static int BalanceDefault { get; } = 0;
        public static int BalanceMax { get; } = 100;

        public static int ParseBalance(string text) { return text.ParseInt().Default(BalanceDefault); }
        public static int ClampBalance(int val) { return val.Clamp(BalanceMin, BalanceMax); }

        #endregion

        #region Invert

        public static bool InvertDefault { get; } = false;

        #endregion

        #region Mirror

        public static bool MirrorDefault { get; } = false;

        #endregion

        #region BW Threshold

        public static int BwThresholdMin { get; } = 0;
        /// <summary>
        /// 127 is the lower middle of the 0..255 scale.
        /// </summary>
        public static int BwThresholdDefault { get; } = 127;
        public static int BwThresholdMax { get; } = 255;

        public static int ParseBwThreshold(string text) { return text.ParseInt().Default(BwThresholdDefault); }
        public static int ClampBwThreshold(int val) { return val.Clamp(BwThresholdMin, BwThresholdMax); }

        #endregion

        #region BW Adaptive Level 2006

        /// <summary>
        /// Both adaptive-level settings default to 0. The 2012 range (-10..20) is exactly one tenth
        /// of the 2006 range (-100..200).
        /// </summary>
        public static int BwAdaptiveLevel2006Min { get; } = -100;
        public static int BwAdaptiveLevel2006Default { get; } = 0;
        public static int BwAdaptiveLevel2006Max { get; } = 200;

        public static int ParseBwAdaptiveLevel2006(string text) { return text.ParseInt().Default(BwAdaptiveLevel2006Default); }
        public static int ClampBwAdaptiveLevel2006(int val) { return val.Clamp(BwAdaptiveLevel2006Min, BwAdaptiveLevel2006Max); }

        #endregion

        #region BW Adaptive Level 2012

        public static int BwAdaptiveLevel2012Min { get; } = -10;
        public static int BwAdaptiveLevel2012Default { get; } = 0;
        public static int BwAdaptiveLevel2012Max { get; } = 20;

        public static int ParseBwAdaptiveLevel2012(string text) { return text.ParseInt().Default(BwAdaptiveLevel2012Default); }
        public static int ClampBwAdaptiveLevel2012(int val) { return val.Clamp(BwAdaptiveLevel2012Min, BwAdaptiveLevel2012Max); }

        #endregion

        #region Despeckle

        /// <summary>
        /// Despeckle and hole fill both use 0..10 and default to 0.
        /// </summary>
        public static int DespeckleDefault { get; } = 0;
        public static int DespeckleMin { get; } = 0;
        public static int DespeckleMax { get; } = 10;

        public static int ParseDespeckle(string text) { return text.ParseInt().Default(DespeckleDefault); }
        public static int ClampDespeckle(int val) { return val.Clamp(DespeckleMin, DespeckleMax); }

        #endregion

        #region Holefill

        public static int HolefillDefault { get; } = 0;
        public static int HolefillMin { get; } = 0;
        public static int HolefillMax { get; } = 10;

        public static int ParseHolefill(string text) { return text.ParseInt().Default(HolefillDefault); }
        public static int ClampHolefill(int val) { return val.Clamp(HolefillMin, HolefillMax); }

        #endregion

        #region Color Mode

        /// <summary>
        /// Color output is the default mode, matching the fallback of
        /// ColorDepthTypeExtensions.Convert.
        /// </summary>
        public static ColorMode ColorModeDefault { get; } = ColorMode.Color;

        #endregion

        #region BW Point Method

        public static BwPointMethod BwPointMethodDefault { get; } = BwPointMethod.Manual;

        #endregion

        #region Color Palette

        public static List<Color> PaletteDefault { get; }

        /// <summary>
        /// The palette size runs from 2 to 256 entries; the default is the largest size.
        /// </summary>
        public static int PaletteSizeDefault { get; } = 256;
        public static int PaletteSizeMin { get; } = 2;
        public static int PaletteSizeMax { get; } = 256;

        public static int ParsePaletteSize(string text) { return text.ParseInt().Default(PaletteSizeDefault); }
        public static int ClampPaletteSize(int val) { return val.Clamp(PaletteSizeMin, PaletteSizeMax); }

        #endregion

        #region Scale

        public static ScaleType ScaleDefault { get; } = ScaleType.Percentage;

        /// <summary>
        /// A percentage that is clamped to 10..1000 and defaults to 100.
        /// </summary>
        public static float ScalePercentageDefault { get; } = 100f;
        public static float ScalePercentageMin { get; } = 10f;
        public static float ScalePercentageMax { get; } = 1000f;

        public static float ClampScalePercentage(float val) { return val.Clamp(ScalePercentageMin, ScalePercentageMax); }

        #endregion

        #region Copies

        /// <summary>
        /// At least one copy, at most 100.
        /// </summary>
        public static int CopiesDefault { get; } = 1;
        public static int CopiesMin { get; } = 1;
        public static int CopiesMax { get; } = 100;

        public static int ParseCopies(string text) { return text.ParseInt().Default(CopiesDefault); }
        public static int ClampCopies(int val) { return val.Clamp(CopiesMin, CopiesMax); }

        #endregion

        #region Folder

        /// <summary>
        /// Read once at type initialisation from the user's Pictures folder.
        /// </summary>
        public static string FolderDefault { get; } = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        /// <summary>
        /// Unlike the numeric parsers, null text, or a null result from ParsePath, gives an empty
        /// string rather than FolderDefault.
        /// </summary>
        public static string ParseFolder(string text) { return text?.ParsePath() ?? ""; }

        #endregion

        #region Filename

        public static string FilenameDefault { get; } = "Scan";

        /// <summary>
        /// Null text, or a null result from ParseFilename, gives an empty string rather than
        /// "Scan".
        /// </summary>
        public static string ParseFilename(string text) { return text?.ParseFilename() ?? ""; }

        #endregion

        #region Suffix

        /// <summary>
        /// Kept as a string so the four-digit zero padding survives; as an int it would become 1.
        /// </summary>
        public static string NumericalSuffixDefault { get; } = "0001";

        /// <summary>
        /// Returns the original text, not the parsed number, so "007" stays "007". Text that
        /// ParseInt cannot read becomes "0001".
        /// </summary>
        public static string ParseNumericalSuffix(string text) { return text.ParseInt() != null ? text : NumericalSuffixDefault; }

        #endregion

        #region SMTP Port

        /// <summary>
        /// 587 is the standard SMTP message-submission port.
        /// </summary>
        public static int SmtpPortDefault { get; } = 587;

        /// <summary>
        /// Clamps to the full TCP port range 0..65535; this setting has no named min and max
        /// properties.
        /// </summary>
        public static int ClampSmtpPort(int val) { return val.Clamp(0, 65535); }
        public static int ParseSmtpPort(string text) { return text.ParseInt().Default(SmtpPortDefault); }

        #endregion

        #region SMTP Size Limit

        /// <summary>
        /// The default of 9 lies inside the allowed range of 1..10000.
        /// </summary>
        public static int SmtpSizeLimitDefault { get; } = 9;
        public static int SmtpSizeLimitMin { get; } = 1;
        public static int SmtpSizeLimitMax { get; } = 10000;

        public static int ClampSmtpSizeLimit(int val) { return val.Clamp(SmtpSizeLimitMin, SmtpSizeLimitMax); }
        public static int ParseSmtpSizeLimit(string text) { return text.ParseInt().Default(SmtpSizeLimitDefault); }

        #endregion

        #region Preset Version

        // Mark older presets as version 2 if they don't have a version parameter
        public static int PresetVersionDefault { get; } = 2;

        #endregion
    }
}
