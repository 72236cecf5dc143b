/*
 * Holds the output-file options for a scan: target folder and name, naming scheme, file type and
 * per-type compression. Each normalized value goes through SettingsHelper parsing or clamping both
 * when stored and when read. So a backing field that never passed its setter still reads back
 * normalized. Default and Clone each return a new instance. EqualsPresetParameters lets callers
 * test whether the options that matter for the chosen naming scheme and file type differ from a
 * saved preset.
 */
using System;
using JalvaRex.ExtensionMethods;
using JalvaRex.DataTypes;
using static JalvaRex.Helpers.SettingsHelper;

namespace JalvaRex.Settings
{
	[Serializable]
	public class FileSettings : ICloneable
	{
		private string folder;
		/// <summary>
		/// Folder and Filename are parsed on set and again on get, so a field that was never
		/// assigned through the setter is still normalized when read.
		/// </summary>
		public string Folder { get => Helpers.SettingsHelper.ParseFolder(folder); set => folder = Helpers.SettingsHelper.ParseFolder(value); }
		private string filename;
		public string Filename { get => Helpers.SettingsHelper.ParseFilename(filename); set => filename = Helpers.SettingsHelper.ParseFilename(value); }
		public AutoNaming AutoNaming { get; set; }
		public string NumericalSuffix { get; set; }
		public FileType FileType { get; set; }

		public TiffCompression TiffCompression { get; set; }
		public TiffBwCompression TiffBwCompression { get; set; }
		private int jpegCompression;
		/// <summary>
		/// The clamp applies on both sides. A fresh instance whose field is still 0 reads back as
		/// ClampJpegCompression(0) rather than a raw 0.
		/// </summary>
		public int JpegCompression { get => ClampJpegCompression(jpegCompression); set => jpegCompression = ClampJpegCompression(value); }
		private int pngCompression;
		public int PngCompression { get => ClampPngCompression(pngCompression); set => pngCompression = ClampPngCompression(value); }
		private int pdfLossyCompression;
		/// <summary>
		/// PDF lossy and DWF compression reuse the JPEG clamp, and the JPEG default in Default, so
		/// they share its range.
		/// </summary>
		public int PdfLossyCompression { get => ClampJpegCompression(pdfLossyCompression); set => pdfLossyCompression = ClampJpegCompression(value); }
		private int dwfCompression;
		public int DwfCompression { get => ClampJpegCompression(dwfCompression); set => dwfCompression = ClampJpegCompression(value); }
		public DwfBwCompression DwfBwCompression { get; set; }

		/// <summary>
		/// This is a property rather than a cached field, so each access builds a new instance that
		/// callers may change without affecting later defaults.
		/// </summary>
		public static FileSettings Default => new FileSettings
		{
			Folder = FolderDefault,
			Filename = FilenameDefault,
			AutoNaming = AutoNamingDefault,
			NumericalSuffix = NumericalSuffixDefault,
			FileType = FileTypeDefault,
			TiffCompression = TiffCompressionDefault,
			TiffBwCompression = TiffBwCompressionDefault,
			JpegCompression = JpegCompressionDefault,
			PngCompression = PngCompressionDefault,
			PdfLossyCompression = JpegCompressionDefault,
			DwfCompression = JpegCompressionDefault,
			DwfBwCompression = DwfBwCompressionDefault
		};

		/// <summary>
		/// Copies through the public properties, so each parsed or clamped value is normalized
		/// again on the way into the copy.
		/// </summary>
		public object Clone() => new FileSettings
		{
			Folder = Folder,
			Filename = Filename,
			AutoNaming = AutoNaming,
			NumericalSuffix = NumericalSuffix,
			FileType = FileType,
			TiffCompression = TiffCompression,
			TiffBwCompression = TiffBwCompression,
			JpegCompression = JpegCompression,
			PngCompression = PngCompression,
			PdfLossyCompression = PdfLossyCompression,
			DwfCompression = DwfCompression,
			DwfBwCompression = DwfBwCompression
		};

		/// <summary>
		/// Used to compare if certain parameters have been changed with respect to 
		/// the current saved preset.
		/// </summary>
		public bool EqualsPresetParameters(FileSettings other)
		{
			if (other is null)
				return false;

			if (Folder != other.Folder)
				return false;

			if (Filename != other.Filename)
				return false;

			if (AutoNaming != other.AutoNaming)
				return false;

			// AutoNaming is already known to be equal here, so the suffix counts only when both
			// sides use NumericalSuffix. Under any other scheme, a differing suffix is ignored.
			if (AutoNaming == AutoNaming.NumericalSuffix && NumericalSuffix != other.NumericalSuffix)
				return false;

			if (FileType != other.FileType)
				return false;

			// FileType is equal from here on, so only that type's compression is checked. For
			// example, two Png settings with different JpegCompression values still compare equal.
			if (FileType == FileType.Tiff && TiffCompression != other.TiffCompression)
				return false;

			if (FileType == FileType.Tiff && TiffBwCompression != other.TiffBwCompression)
				return false;

			if (FileType == FileType.Jpeg && JpegCompression != other.JpegCompression)
				return false;

			if (FileType == FileType.Png && PngCompression != other.PngCompression)
				return false;

			// The IsPdf extension lets one check cover every file type it accepts as PDF.
			if (FileType.IsPdf() && PdfLossyCompression != other.PdfLossyCompression)
				return false;

			if (FileType == FileType.Dwf && DwfCompression != other.DwfCompression)
				return false;

			if (FileType == FileType.Dwf && DwfBwCompression != other.DwfBwCompression)
				return false;

			return true;
		}
	}
}
