/*
 * Holds one scanner preset: a name, batch, multipage and preview flags, resolution, quality, scan
 * area, justification and what happens after the scan. Numeric values are clamped by
 * SettingsHelper on both set and get, so stored fields always read back in range. Preset
 * comparison is split in two. DocumentEqualsPresetParameters covers the scan area, and
 * ScanEqualsPresetParameters covers image and after-scan options. Name, Batch, Multipage and
 * Preview are checked by neither.
 */
using JalvaRex.DataTypes;
using System;
using static JalvaRex.Helpers.SettingsHelper;

namespace JalvaRex.Settings
{
	[Serializable]
	public class ScanSettings : ICloneable
	{
		public string Name { get; set; }
		public bool Batch { get; set; } = false;
		public bool Multipage { get; set; } = false;
		public bool Preview { get; set; } = true;

		private int resolution;
		/// <summary>
		/// Clamped on set and again on get, so a field still at its zero default reads as the
		/// clamped value.
		/// </summary>
		public int Resolution { get => ClampResolution(resolution); set => resolution = ClampResolution(value); }
		public bool AntiAliasing { get; set; } = false;
		private int quality;
		public int Quality { get => ClampScanQuality(quality); set => quality = ClampScanQuality(value); }
		public bool AutoWidth { get; set; }
		public bool AutoLength { get; set; }
		private float width;
		public float Width { get => ClampWidth(width); set => width = ClampWidth(value); }
		private float length;
		public float Length { get => ClampLength(length); set => length = ClampLength(value); }
		private float yOffset;
		public float YOffset { get => ClampYOffset(yOffset); set => yOffset = ClampYOffset(value); }
		public PositionAfterScan PositionAfterScan { get; set; }
		public Justification Justification { get; set; }

		/// <summary>
		/// Rebuilt on every access. AutoWidth and AutoLength start true, so Width and Length are
		/// not compared by DocumentEqualsPresetParameters until a caller turns them off.
		/// </summary>
		public static ScanSettings Default => new ScanSettings
		{
			Name = "",
			Batch = false,
			Multipage = false,
			Preview = true,

			Resolution = ResolutionDefault,
			AntiAliasing = false,
			Quality = ScanQualityDefault,

			Width = WidthDefault,
			Length = LengthDefault,

			YOffset = YOffsetDefault,
			AutoWidth = true,
			AutoLength = true,
			Justification = Justification.Center,

			PositionAfterScan = PositionAfterScan.Eject
		};

		/// <summary>
		/// Copies every property, the scanner Name included.
		/// </summary>
		public object Clone() => new ScanSettings
		{
			Name = Name,
			Batch = Batch,
			Preview = Preview,
			Multipage = Multipage,

			Resolution = Resolution,
			AntiAliasing = AntiAliasing,
			Quality = Quality,

			Width = Width,
			Length = Length,

			YOffset = YOffset,
			AutoWidth = AutoWidth,
			AutoLength = AutoLength,

			Justification = Justification,
			PositionAfterScan = PositionAfterScan
		};

		/// <summary>
		/// Used to compare if certain parameters have been changed with respect to 
		/// the current saved preset.
		/// </summary>
		public bool DocumentEqualsPresetParameters(ScanSettings other)
		{
			if (other is null)
				return false;

			if (AutoWidth != other.AutoWidth)
				return false;

			// Width counts only when it is set manually. Since AutoWidth is already equal here,
			// two auto-width settings with widths 210 and 297 still compare equal. Floats are
			// compared exactly, so any difference, however small, counts as a change.
			if (!AutoWidth && Width != other.Width)
				return false;

			if (AutoLength != other.AutoLength)
				return false;

			if (!AutoLength && Length != other.Length)
				return false;

			// YOffset is compared whatever the auto flags are.
			if (YOffset != other.YOffset)
				return false;

			return true;
		}

		/// <summary>
		/// Used to compare if certain parameters have been changed with respect to 
		/// the current saved preset.
		/// </summary>
		public bool ScanEqualsPresetParameters(ScanSettings other)
		{
			if (other is null)
				return false;

			if (Resolution != other.Resolution)
				return false;

			if (AntiAliasing != other.AntiAliasing)
				return false;

			if (Quality != other.Quality)
				return false;

			if (Justification != other.Justification)
				return false;

			if (PositionAfterScan != other.PositionAfterScan)
				return false;

			return true;
		}
	}
}
