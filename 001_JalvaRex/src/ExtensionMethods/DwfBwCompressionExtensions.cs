/*
 * Maps each DwfBwCompression choice to two things: the localized label shown for it, and the
 * TiffCompressionType value handed to tasks. The labels reuse the TIFF compression resource
 * strings. Both switches list the same four cases, so a new choice needs an entry in each.
 */
using CtxLog;
using GS.Logic.TaskWrapper.File;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class DwfBwCompressionExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the compression type
        /// </summary>
        public static string Text(this DwfBwCompression compression)
        {
            switch (compression)
            {
                case DwfBwCompression.Uncompressed:
                    return Resources.TiffCompression_Uncompressed;
                case DwfBwCompression.Lzw:
                    return Resources.TiffCompression_Lzw;
                case DwfBwCompression.Group3:
                    return Resources.TiffCompression_Group3;
                case DwfBwCompression.Group4:
                    return Resources.TiffCompression_Group4;
                default:
                    // An unknown value is logged as an error and labeled by its enum name.
                    Log.WriteLine(Log.Level.Error, $"Unknown compression: {compression}", nameof(Text));
                    return compression.ToString();
            }
        }

        /// <summary>
        ///     Get the value for the given compression type
        /// </summary>
        /// <remarks> This value can be used to feed tasks </remarks>
        public static TiffCompressionType TaskValue(this DwfBwCompression compression)
        {
            // Each known choice maps to exactly one task value; unlike the TiffBwCompression
            // mapping, there is no PackedBits case here.
            switch (compression)
            {
                case DwfBwCompression.Uncompressed:
                    return TiffCompressionType.None;
                case DwfBwCompression.Lzw:
                    return TiffCompressionType.Lzw;
                case DwfBwCompression.Group3:
                    return TiffCompressionType.Group3T4;
                case DwfBwCompression.Group4:
                    return TiffCompressionType.Group4;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown compression: {compression}", nameof(TaskValue));
                    // An unknown value is logged and then handled as Uncompressed, so the task
                    // receives TiffCompressionType.None rather than an undefined compression.
                    goto case DwfBwCompression.Uncompressed;
            }
        }

        #endregion
    }
}
