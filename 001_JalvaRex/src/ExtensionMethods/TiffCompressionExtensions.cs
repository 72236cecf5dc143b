/*
 * Maps the three TiffCompression choices (uncompressed, LZW and PackedBits) to localized labels
 * and to the TiffCompressionType values passed to tasks. Unlike the black-and-white mapping, it
 * has no Group 3 or Group 4 cases.
 */
using GS.Logic.TaskWrapper.File;
using JalvaRex.DataTypes;
using JalvaRex.Properties;
using CtxLog;

namespace JalvaRex.ExtensionMethods
{
    public static class TiffCompressionExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the compression type
        /// </summary>
        public static string Text(this TiffCompression compression)
        {
            switch (compression)
            {
                case TiffCompression.Uncompressed:
                    return Resources.TiffCompression_Uncompressed;
                case TiffCompression.Lzw:
                    return Resources.TiffCompression_Lzw;
                case TiffCompression.PackedBits:
                    return Resources.TiffCompression_PackedBits;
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
        public static TiffCompressionType TaskValue(this TiffCompression compression)
        {
            // The labels and the task values share the same three cases, so both switches change
            // together when a choice is added.
            switch (compression)
            {
                case TiffCompression.Uncompressed:
                    return TiffCompressionType.None;
                case TiffCompression.Lzw:
                    return TiffCompressionType.Lzw;
                case TiffCompression.PackedBits:
                    return TiffCompressionType.PackBits;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown compression: {compression}", nameof(TaskValue));
                    // An unknown value is logged and then handled as Uncompressed, so tasks always
                    // get a defined compression, None.
                    goto case TiffCompression.Uncompressed;
            }
        }

        #endregion
    }
}
