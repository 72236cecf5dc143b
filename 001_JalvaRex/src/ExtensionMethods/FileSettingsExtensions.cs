/*
 * Builds output file names from FileSettings and turns them into writer options for saving a scan.
 * GenerateFileExample and GenerateEmailExample build display strings with placeholders.
 * GeneratePath builds the real path: filename, then a timestamp or the count tag, then the type's
 * extension, inside the settings folder or a temp folder. DetermineNumericalSuffix replaces the
 * tag with the first zero-padded count whose file does not exist yet. FillAutoWriterOptions calls
 * GeneratePath, may ask the user for a new name, and copies the path and the format's compression
 * settings into the options.
 */
using CtxLog;
using GS.Logic.OS;
using GS.Logic.TaskWrapper.File;
using JalvaRex.DataTypes;
using JalvaRex.Dialogs;
using JalvaRex.Helpers;
using JalvaRex.Settings;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace JalvaRex.ExtensionMethods
{
    public static class FileSettingsExtensions
    {
        /// <summary>
        /// Placeholder that GeneratePath writes and DetermineNumericalSuffix replaces; Replace
        /// swaps every occurrence in the whole path.
        /// </summary>
        private const string CountTag = "<COUNT>";

        /*
         * These two methods "Generate Example/Path" we need for inserting a file example
         * into the example text and the save-as dialog and also for the final file
         * generation.
         */

        public static string GenerateFileExample(this FileSettings settings)
        {
	        if (settings == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(settings)} == null");
		        return null;
	        }

			StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(
                settings.Filename
            );

            switch (settings.AutoNaming)
            {
                // Shows the configured suffix text in angle brackets, so filename "scan" with
                // suffix "001" becomes "scan<001>" before the extension.
                case AutoNaming.NumericalSuffix:

                    stringBuilder.Append(
                        "<" + settings.NumericalSuffix + ">"
                    );

                    break;

                // A fixed pattern stands in for the time so the example stays stable; GeneratePath
                // writes the real time.
                case AutoNaming.TimeStamp:

                    stringBuilder.Append(
                        "<YYYY-MM-dd>T<hh:mm:ss>"
                    );

                    break;

                // TypeNewName and Overwrite add nothing here; they only differ later, in
                // FillAutoWriterOptions.
                case AutoNaming.TypeNewName:
                    //Do nothing.
                    break;

                case AutoNaming.Overwrite:
                    //Do nothing.
                    break;

                // An unknown mode is logged, and the example is still built without a suffix.
                default:

                    Log.WriteLine
                    (
                        Log.Level.Error,
                        $"Unknown auto naming: {settings.AutoNaming}"
                    );

                    break;
            }

            stringBuilder.Append(
                settings.FileType.Extension()
            );

            string fileName = stringBuilder.ToString();


            string folder = settings.Folder;
            {
                // A separator is added only when the folder lacks one, so "C:\Scans" and
                // "C:\Scans\" both give "C:\Scans\" plus the file name.
                if (settings.Folder.Last() != '/' &&
                    settings.Folder.Last() != '\\')
                {
                    folder += "\\";
                }
            }

            return folder + fileName;
        }

        /// <summary>
        /// Used for the example shown for email output. 
        /// </summary>
        public static string GenerateEmailExample(this FileSettings settings)
        {
			if (settings == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(settings)} == null");
		        return null;
	        }

			// Folder and auto-naming suffix are left out, so only the filename and extension
			// appear.
			var stringBuilder = new StringBuilder();

            stringBuilder.Append(
                settings.Filename
            );

            stringBuilder.Append(
                settings.FileType.Extension()
            );

            return stringBuilder.ToString();
        }
        
        public static string GeneratePath(this FileSettings settings, bool tempFile)
        {
	        if (settings == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(settings)} == null");
		        return null;
	        }

			var stringBuilder = new StringBuilder();

            stringBuilder.Append(
                settings.Filename
            );

            switch (settings.AutoNaming)
            {
                // The tag is resolved only after the full path is known, because the free number
                // depends on which files already exist there.
                case AutoNaming.NumericalSuffix:

                    stringBuilder.Append(
                        CountTag //Inserted value must be handled by DetermineNumericalSuffix();
                    );

                    break;

                case AutoNaming.TimeStamp:

                    // The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss local time.
                    string timeStamp = DateTime.Now.ToString(
                        "s", 
                        Culture.OSCulture
                    );

                    /* We replaced all ':' with '-' because the filenames are generated from timestamps,
                     * and the ':' character is unsupported on most filesystems.
                     */
                    timeStamp = timeStamp.Replace(':', '-');

                    stringBuilder.Append(timeStamp);

                    break;

                case AutoNaming.TypeNewName:
                    //Do nothing.
                    break;

                case AutoNaming.Overwrite:
                    //Do nothing.
                    break;

                default:

                    Log.WriteLine
                        (
                        Log.Level.Error,
                        $"Unknown auto naming: {settings.AutoNaming}"
                    );

                    break;
            }

            stringBuilder.Append(
                settings.FileType.Extension()
            );

            string fileName = stringBuilder.ToString();

            // Temporary output goes under PathHelper.GetTempPath(true) instead of the configured
            // folder; the same separator rule then applies.
            string folder = tempFile 
	            ? PathHelper.GetTempPath(true) 
	            : settings.Folder;
            
            {
                if (folder.Last() != '/' &&
                    folder.Last() != '\\')
                {
                    folder += "\\";
                }
            }

            string path = folder + fileName;

            if (settings.AutoNaming == AutoNaming.NumericalSuffix)
            {
                path = DetermineNumericalSuffix(path, settings.NumericalSuffix);
            }

            return path;
        }

        private static string DetermineNumericalSuffix(string path, string numericalSuffix)
        {
            // The suffix text sets both the width and, through ParseInt and Default(1), the first
            // number tried: "007" gives "007", "008", and a count past the width grows wider, e.g.
            // "1000".
            int digits = numericalSuffix.Length;
            string format = $"D{digits}";

            int count = (StringExtensions.ParseInt(numericalSuffix)).Default(1);

            // Returns the first candidate with no existing file, e.g. with scan001 and scan002
            // present, suffix "001" yields scan003.
            while (true)
            {
                string countText = count.ToString(
                    format, 
                    Culture.NeutralCulture
                );

                string outputPath = path.Replace(CountTag, countText); 

                if (!File.Exists(outputPath))
                {
                    return outputPath;
                }

                ++count;
            }
        }

        public static bool FillAutoWriterOptions(this FileSettings settings, 
            ref AutoWriterOptions options,
            bool isBw,
            bool overwrite,
            bool tempFile)
        {
	        if (settings == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(settings)} == null");
		        return false;
	        }

			// The path is generated first so that for temp output any file already at that exact
			// path can be deleted.
			string path = GeneratePath(settings, tempFile);

            //Always overwrite if we scan to a temporary path.
            if (tempFile)
            {
                // Forcing overwrite also keeps the rename dialog below from opening for temp
                // output.
                overwrite = true;
                GS.Logic.IO.FileSystem.FileUtility.DeleteFile(path);
            }

            // The user is asked for a new name only if the file exists, overwriting is off and the
            // mode is TypeNewName; other modes keep the path as it is.
            if (File.Exists(path) && 
                !overwrite && 
                settings.AutoNaming == AutoNaming.TypeNewName)
            {
                var dialog = new NewFilenameDialog()
                {
                    Owner = Application.Current.MainWindow,
                    CurrentPath = path
                };

                // Cancelling returns false before any option is written, so the caller's options
                // keep their previous values.
                if (!dialog.ShowDialog().Value)
                {
                    return false;
                }

                path = dialog.CurrentPath;
            }

            options.baseOptions.outputPath = path;

            // Each file type sets the writer format and only its own compression fields; other
            // sub-options are left as they were.
            switch (settings.FileType)
            {
                case FileType.Bmp:
                    options.fileFormat = FileFormatType.Bmp;
                    break;

                // Dwf fills both a JPEG quality and a TIFF compression, and always takes the TIFF
                // value from DwfBwCompression.
                case FileType.Dwf:

                    options.fileFormat = FileFormatType.Dwf;

                    options.dwfOptions.jpgOptions.quality = 
                        settings.DwfCompression;

                    options.dwfOptions.tifOptions.compression = 
                        settings.DwfBwCompression.TaskValue();

                    break;

                case FileType.Jpeg:
                    options.fileFormat = FileFormatType.Jpeg;
                    options.jpgOptions.quality = settings.JpegCompression;
                    break;

                // Pdf and PdfA share one writer format and differ only in the PDF version.
                case FileType.Pdf:

                    options.fileFormat = FileFormatType.Pdf;
                    options.pdfOptions.version  = PdfVersion.Regular;

                    options.pdfOptions.jpgOptions.quality = 
                        settings.PdfLossyCompression;

                    break;

                case FileType.PdfA:

                    options.fileFormat = FileFormatType.Pdf;
                    options.pdfOptions.version  = PdfVersion.Archive;

                    options.pdfOptions.jpgOptions.quality = 
                        settings.PdfLossyCompression;

                    break;

                case FileType.Png:
                    options.fileFormat = FileFormatType.Png;
                    options.pngOptions.compression = settings.PngCompression;
                    break;

                case FileType.Tiff:

                    options.fileFormat = FileFormatType.Tiff;

                    options.tifOptions.compression = isBw
                        ? settings.TiffBwCompression.TaskValue()
                        : settings.TiffCompression.TaskValue();

                    break;

                // An unknown type is logged and falls back to TIFF with the same compression
                // choice as the Tiff case.
                default:

                    Log.WriteLine
                    (
                        Log.Level.Error,
                        $"Unknown file format: {settings.FileType}"
                    );

                    options.fileFormat = FileFormatType.Tiff;

                    options.tifOptions.compression = isBw
                        ? settings.TiffBwCompression.TaskValue()
                        : settings.TiffCompression.TaskValue();

                    break;
            }

            return true;
        }
    }
}
