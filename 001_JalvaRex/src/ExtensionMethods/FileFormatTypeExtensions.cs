/*
 * Translates the task layer's FileFormatType into the program's own FileType, with one case for
 * each shared format: BMP, DWF, JPEG, PNG, PDF and TIFF.
 */
using System;
using CtxLog;
using GS.Logic.TaskWrapper.File;
using JalvaRex.DataTypes;

namespace JalvaRex.ExtensionMethods
{
    public static class FileFormatTypeExtensions
    {
        #region Methods

        /// <summary>
        ///     Convert from one type to another
        /// </summary>
        public static JalvaRex.DataTypes.FileType Convert(this GS.Logic.TaskWrapper.File.FileFormatType format)
        {
            switch (format)
            {
                case GS.Logic.TaskWrapper.File.FileFormatType.Bmp:
                    return JalvaRex.DataTypes.FileType.Bmp;
                case GS.Logic.TaskWrapper.File.FileFormatType.Dwf:
                    return JalvaRex.DataTypes.FileType.Dwf;
                case GS.Logic.TaskWrapper.File.FileFormatType.Jpeg:
                    return JalvaRex.DataTypes.FileType.Jpeg;
                case GS.Logic.TaskWrapper.File.FileFormatType.Png:
                    return JalvaRex.DataTypes.FileType.Png;
                case GS.Logic.TaskWrapper.File.FileFormatType.Pdf:
                    return JalvaRex.DataTypes.FileType.Pdf;
                case GS.Logic.TaskWrapper.File.FileFormatType.Tiff:
                    return JalvaRex.DataTypes.FileType.Tiff;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown format: {format}", nameof(Convert));
                    // A format with no match is logged and then treated as TIFF, so the method
                    // always returns a defined FileType; for example, an unlisted format value
                    // yields FileType.Tiff along with an error line that names it.
                    goto case GS.Logic.TaskWrapper.File.FileFormatType.Tiff;
            }
        }

        #endregion
    }
}
