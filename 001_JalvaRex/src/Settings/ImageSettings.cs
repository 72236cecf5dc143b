using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using System;
using System.Drawing;
using static JalvaRex.Helpers.SettingsHelper;

namespace JalvaRex.Settings
{
	/// <summary>
	/// Serializable image adjustments of one scan or preview. Ranged values are clamped on get and
	/// set, like the other settings. ScaleWidth and ScaleLength are in 1/1200 inch; Crop is in
	/// pixels of the current image.
	/// </summary>
	[Serializable]
	public class ImageSettings : ICloneable
	{
		public ColorMode ColorMode { get; set; }
		public BwPointMethod BwPointMethod { get; set; }

		private int blackPoint;
		public int BlackPoint { get => ClampBlackPoint(blackPoint); set => blackPoint = ClampBlackPoint(value); }
		private int whitePoint;
		public int WhitePoint { get => ClampWhitePoint(whitePoint); set => whitePoint = ClampWhitePoint(value); }
		private double gamma;
		public double Gamma { get => ClampGamma(gamma); set => gamma = ClampGamma(value); }
		public bool Invert { get; set; }

		private int brightness;
		public int Brightness { get => ClampBrightness(brightness); set => brightness = ClampBrightness(value); }
		private int contrast;
		public int Contrast { get => ClampContrast(contrast); set => contrast = ClampContrast(value); }
		private int red;
		public int Red { get => ClampBalance(red); set => red = ClampBalance(value); }
		private int green;
		public int Green { get => ClampBalance(green); set => green = ClampBalance(value); }
		private int blue;
		public int Blue { get => ClampBalance(blue); set => blue = ClampBalance(value); }

		private int bwThreshold;
		public int BwThreshold { get => ClampBwThreshold(bwThreshold); set => bwThreshold = ClampBwThreshold(value); }
		private int bwAdaptiveLevel2006;
		public int BwAdaptiveLevel2006 { get => ClampBwAdaptiveLevel2006(bwAdaptiveLevel2006); set => bwAdaptiveLevel2006 = ClampBwAdaptiveLevel2006(value); }
		private int bwAdaptiveLevel2012;
		public int BwAdaptiveLevel2012 { get => ClampBwAdaptiveLevel2012(bwAdaptiveLevel2012); set => bwAdaptiveLevel2012 = ClampBwAdaptiveLevel2012(value); }
		private int despeckle;
		public int Despeckle { get => ClampDespeckle(despeckle); set => despeckle = ClampDespeckle(value); }
		private int holefill;
		public int Holefill { get => ClampHolefill(holefill); set => holefill = ClampHolefill(value); }
		private int paletteSize;
		public int PaletteSize { get => ClampPaletteSize(paletteSize); set => paletteSize = ClampPaletteSize(value); }

		private double sharpenRadius;
		public double SharpenRadius { get => ClampSharpenRadius(sharpenRadius); set => sharpenRadius = ClampSharpenRadius(value); }
		private int sharpenAmount;
		public int SharpenAmount { get => ClampSharpenAmount(sharpenAmount); set => sharpenAmount = ClampSharpenAmount(value); }
		private int sharpenThreshold;
		public int SharpenThreshold { get => ClampSharpenThreshold(sharpenThreshold); set => sharpenThreshold = ClampSharpenThreshold(value); }
		private int smoothenRadius;
		public int SmoothenRadius { get => ClampSmoothenRadius(smoothenRadius); set => smoothenRadius = ClampSmoothenRadius(value); }
		private int smoothenAmount;
		public int SmoothenAmount { get => ClampSmoothenAmount(smoothenAmount); set => smoothenAmount = ClampSmoothenAmount(value); }

		public Rotation Rotation { get; set; }
		public bool Mirror { get; set; }
		private float alignment;
		public float Alignment { get => ClampAlignment(alignment); set => alignment = ClampAlignment(value); }

		public ScaleType Scale { get; set; }
		private float scalePercentage;
		public float ScalePercentage { get => ClampScalePercentage(scalePercentage); set => scalePercentage = ClampScalePercentage(value); }
		public float ScaleWidth { get; set; }
		public float ScaleLength { get; set; }

		public RectangleF Crop { get; set; }

		/// <summary>
		/// A new instance on every access. The scale size starts at the document size default, and
		/// the crop is empty until an image is loaded.
		/// </summary>
		public static ImageSettings Default => new ImageSettings
		{
			ColorMode = ColorModeDefault,
			BwPointMethod = BwPointMethodDefault,
			BlackPoint = BlackPointDefault,
			WhitePoint = WhitePointDefault,
			Gamma = GammaDefault,
			Invert = InvertDefault,
			Brightness = BrightnessDefault,
			Contrast = ContrastDefault,
			Red = BalanceDefault,
			Green = BalanceDefault,
			Blue = BalanceDefault,
			BwThreshold = BwThresholdDefault,
			BwAdaptiveLevel2006 = BwAdaptiveLevel2006Default,
			BwAdaptiveLevel2012 = BwAdaptiveLevel2012Default,
			Despeckle = DespeckleDefault,
			Holefill = HolefillDefault,
			PaletteSize = PaletteSizeDefault,
			SharpenRadius = SharpenRadiusDefault,
			SharpenAmount = SharpenAmountDefault,
			SharpenThreshold = SharpenThresholdDefault,
			SmoothenRadius = SmoothenRadiusDefault,
			SmoothenAmount = SmoothenAmountDefault,
			Rotation = RotationDefault,
			Mirror = MirrorDefault,
			Alignment = AlignmentDefault,
			Scale = ScaleDefault,
			ScalePercentage = ScalePercentageDefault,
			ScaleWidth = WidthDefault,
			ScaleLength = LengthDefault,
			Crop = RectangleF.Empty
		};

		/// <summary>
		/// Every member is a value, so a member-wise copy is a full copy.
		/// </summary>
		public object Clone() => MemberwiseClone();

		/// <summary>
		/// Compares every value, crop and alignment included, so any edit of an image counts.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ImageSettings other)) return false;

			return ColorMode == other.ColorMode &&
				BwPointMethod == other.BwPointMethod &&
				BlackPoint == other.BlackPoint &&
				WhitePoint == other.WhitePoint &&
				Gamma == other.Gamma &&
				Invert == other.Invert &&
				Brightness == other.Brightness &&
				Contrast == other.Contrast &&
				Red == other.Red &&
				Green == other.Green &&
				Blue == other.Blue &&
				BwThreshold == other.BwThreshold &&
				BwAdaptiveLevel2006 == other.BwAdaptiveLevel2006 &&
				BwAdaptiveLevel2012 == other.BwAdaptiveLevel2012 &&
				Despeckle == other.Despeckle &&
				Holefill == other.Holefill &&
				PaletteSize == other.PaletteSize &&
				SharpenRadius == other.SharpenRadius &&
				SharpenAmount == other.SharpenAmount &&
				SharpenThreshold == other.SharpenThreshold &&
				SmoothenRadius == other.SmoothenRadius &&
				SmoothenAmount == other.SmoothenAmount &&
				Rotation == other.Rotation &&
				Mirror == other.Mirror &&
				Alignment == other.Alignment &&
				Scale == other.Scale &&
				ScalePercentage == other.ScalePercentage &&
				ScaleWidth == other.ScaleWidth &&
				ScaleLength == other.ScaleLength &&
				Crop == other.Crop;
		}

		public override int GetHashCode() => HashCode.Combine(ColorMode, Rotation, Mirror, Invert, BlackPoint, WhitePoint, Crop);

		/// <summary>
		/// Used to compare if certain parameters have been changed with respect to 
		/// the current saved preset.
		/// Crop and alignment belong to one image and are left out. The other values are compared
		/// only where they take effect, as the preset summary lists them: the scale values of the
		/// chosen scale type, and the colour values that apply to the colour mode.
		/// </summary>
		public bool EqualsPresetParameters(ImageSettings other)
		{
			if (other is null)
				return false;

			if (Rotation != other.Rotation || Mirror != other.Mirror || Invert != other.Invert)
				return false;

			if (Scale != other.Scale)
				return false;

			if (Scale == ScaleType.Percentage && ScalePercentage != other.ScalePercentage)
				return false;

			if (Scale == ScaleType.Size && (ScaleWidth != other.ScaleWidth || ScaleLength != other.ScaleLength))
				return false;

			if (SharpenRadius != other.SharpenRadius || SharpenAmount != other.SharpenAmount || SharpenThreshold != other.SharpenThreshold)
				return false;

			if (SmoothenRadius != other.SmoothenRadius || SmoothenAmount != other.SmoothenAmount)
				return false;

			if (ColorMode != other.ColorMode)
				return false;

			if (ColorMode == ColorMode.ColorIndexed && PaletteSize != other.PaletteSize)
				return false;

			if (ColorMode == ColorMode.BwAdaptive2006 && BwAdaptiveLevel2006 != other.BwAdaptiveLevel2006)
				return false;

			if (ColorMode == ColorMode.BwAdaptive2012 && BwAdaptiveLevel2012 != other.BwAdaptiveLevel2012)
				return false;

			if (ColorMode.IsBwThresholdGroup())
			{
				if (BwThreshold != other.BwThreshold)
					return false;
			}
			else
			{
				if (Gamma != other.Gamma || BwPointMethod != other.BwPointMethod)
					return false;

				// Automatic points are detected per image, so only manual points belong to the
				// preset.
				if (BwPointMethod == BwPointMethod.Manual && (BlackPoint != other.BlackPoint || WhitePoint != other.WhitePoint))
					return false;
			}

			if (ColorMode.IsColorGroup() &&
				(Brightness != other.Brightness || Contrast != other.Contrast || Red != other.Red || Green != other.Green || Blue != other.Blue))
				return false;

			if (ColorMode.IsBwGroup() && (Despeckle != other.Despeckle || Holefill != other.Holefill))
				return false;

			return true;
		}
	}
}
