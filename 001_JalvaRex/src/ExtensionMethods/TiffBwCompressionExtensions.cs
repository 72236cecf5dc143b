/*
 * Maps the black-and-white TIFF compression choices to their localized labels and to the
 * TiffCompressionType passed to tasks, covering uncompressed, LZW, PackedBits, Group 3 and Group
 * 4. The two switches run in parallel, with one case per choice, so a new choice needs an entry in
 * both.
 */
using CtxLog;
using GS.Logic.TaskWrapper.File;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class TiffBwCompressionExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the compression type
        /// </summary>
        public static string Text(this TiffBwCompression compression)
        {
            switch (compression)
            {
                case TiffBwCompression.Uncompressed:
                    return Resources.TiffCompression_Uncompressed;
                case TiffBwCompression.Lzw:
                    return Resources.TiffCompression_Lzw;
                case TiffBwCompression.PackedBits:
                    return Resources.TiffCompression_PackedBits;
                case TiffBwCompression.Group3:
                    return Resources.TiffCompression_Group3;
                case TiffBwCompression.Group4:
                    return Resources.TiffCompression_Group4;
                default:
                    // An unknown value is logged as an error and shown by its enum name.
                    Log.WriteLine(Log.Level.Error, $"Unknown compression: {compression}", nameof(Text));
                    return compression.ToString();
            }
        }

        /// <summary>
        ///     Get the value for the given compression type
        /// </summary>
        /// <remarks> This value can be used to feed tasks </remarks>
        public static TiffCompressionType TaskValue(this TiffBwCompression compression)
        {
            switch (compression)
            {
                case TiffBwCompression.Uncompressed:
                    return TiffCompressionType.None;
                case TiffBwCompression.Lzw:
                    return TiffCompressionType.Lzw;
                case TiffBwCompression.PackedBits:
                    // The task enum spells this value PackBits while this enum uses PackedBits,
                    // and this case pairs the two.
                    return TiffCompressionType.PackBits;
                case TiffBwCompression.Group3:
                    return TiffCompressionType.Group3T4;
                case TiffBwCompression.Group4:
                    return TiffCompressionType.Group4;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown compression: {compression}", nameof(TaskValue));
                    // An unknown value is logged and then handled as Uncompressed, so the task
                    // receives TiffCompressionType.None; for example, an undefined value cast from
                    // an integer gives no compression rather than an exception.
                    goto case TiffBwCompression.Uncompressed;
            }
        }

        #endregion
    }
}
