/*
 * Extension methods on FileType map each output format to its display name, file extension and the
 * task library's FileFormatType, and say whether it is a PDF and whether it can hold several
 * pages. Pdf and PdfA share one extension and one task format, so they differ only in their
 * FileType and display text. Unknown values are logged and fall back to the enum name, an empty
 * extension, Tiff, or false.
 */
using System;
using CtxLog;
using GS.Logic.TaskWrapper.File;
using JalvaRex.DataTypes;
using Properties = JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class FileTypeExtensions
    {
        /// <summary>
        /// Returns the localized name; an unknown type yields its enum name after the error is
        /// logged.
        /// </summary>
        public static string Text(this FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Bmp:
                    return Properties.Resources.FileType_Bmp;
                case FileType.Dwf:
                    return Properties.Resources.FileType_Dwf_Jpeg;
                case FileType.Jpeg:
                    return Properties.Resources.FileType_Jpeg;
                case FileType.Png:
                    return Properties.Resources.FileType_Png;
                case FileType.Pdf:
                    return Properties.Resources.FileType_Pdf_Jpeg;
                case FileType.PdfA:
                    return Properties.Resources.FileType_PdfA_Jpeg;
                case FileType.Tiff:
                    return Properties.Resources.FileType_Tiff;
                default:
                    Log.WriteLine(Log.Level.Error, String.Format("Unknown filetype: {0}", fileType));
                    return fileType.ToString();
            }
        }

        /// <summary>
        /// Returns the extension with its leading dot, e.g. Jpeg gives ".jpg" and Tiff ".tif"; an
        /// unknown type gives an empty string, so appending it leaves a name without an extension.
        /// </summary>
        public static string Extension(this FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Bmp:
                    return ".bmp";
                case FileType.Dwf:
                    return ".dwf";
                case FileType.Jpeg:
                    return ".jpg";
                case FileType.Png:
                    return ".png";
                case FileType.Pdf:
                case FileType.PdfA:
                    return ".pdf";
                case FileType.Tiff:
                    return ".tif";
                default:
                    Log.WriteLine(Log.Level.Error, String.Format("Unknown filetype: {0}", fileType));
                    return "";
            }
        }

        /// <summary>
        /// Both PDF variants go to the same task format.
        /// </summary>
        public static FileFormatType TaskValue(this FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Bmp:
                    return FileFormatType.Bmp;
                case FileType.Dwf:
                    return FileFormatType.Dwf;
                case FileType.Jpeg:
                    return FileFormatType.Jpeg;
                case FileType.Png:
                    return FileFormatType.Png;
                case FileType.Pdf:
                case FileType.PdfA:
                    return FileFormatType.Pdf;
                case FileType.Tiff:
                    return FileFormatType.Tiff;
                default:
                    Log.WriteLine(Log.Level.Error, String.Format("Unknown filetype: {0}", fileType));
                    return FileFormatType.Tiff; // else use tiff as default
            }
        }

        /// <summary>
        /// True for both PDF variants; unknown types are logged and count as not PDF.
        /// </summary>
        public static bool IsPdf(this FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Bmp:
                case FileType.Dwf:
                case FileType.Jpeg:
                case FileType.Png:
                case FileType.Tiff:
                    return false;
                case FileType.Pdf:
                case FileType.PdfA:
                    return true;
                default:
                    Log.WriteLine(Log.Level.Error, String.Format("Unknown filetype: {0}", fileType));
                    return false;
            }
        }

        /// <summary>
        /// Only Pdf, PdfA and Tiff can hold several pages; unlike the other methods here, an
        /// unknown type returns false without logging.
        /// </summary>
        public static bool SupportsMultipage(this FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Pdf:
                case FileType.PdfA:
                case FileType.Tiff:
                    return true;
                default:
                    return false;
            }
        }
    }
}
