/*
 * Holds colour management options for a task, and can copy and compare them for preset matching.
 * The comparison skips fields that the current switches leave unused.
 */
using System;

namespace JalvaRex.Settings
{
	public class ColorManagementSettings : ICloneable
	{
		public bool Enabled { get; set; } = true;

		public bool AutoScannerProfile { get; set; } = true;

		public string ScannerProfile { get; set; } = "";

		public DataTypes.ColorSpace ColorSpace { get; set; }

		public DataTypes.ColorSpaceIntent ColorSpaceIntent { get; set; }

		public static ColorManagementSettings Default => new ColorManagementSettings
		{
			Enabled = true,
			AutoScannerProfile = true,
			ScannerProfile = "",
			ColorSpace = DataTypes.ColorSpace.sRGB,
			ColorSpaceIntent = DataTypes.ColorSpaceIntent.AdjustedWhitePoint
		};

		/// <summary>
		/// Every member is a value type or a string, so copying each field gives a copy that shares
		/// no mutable state.
		/// </summary>
		public object Clone()
		{
			return new ColorManagementSettings
			{
				Enabled = Enabled,
				AutoScannerProfile = AutoScannerProfile,
				ScannerProfile = ScannerProfile,
				ColorSpace = ColorSpace,
				ColorSpaceIntent = ColorSpaceIntent
			};
		}

		public bool EqualsPresetParameters(ColorManagementSettings other)
		{
			if (other is null) return false;

			if (Enabled != other.Enabled) return false;
			// When both sides are disabled, the remaining fields are not looked at and the two
			// settings count as equal.
			if (!Enabled) return true;

			if (AutoScannerProfile != other.AutoScannerProfile) return false;
			// The profile name is compared only when the automatic profile is off; with it on the
			// manual name is not used, so a differing name still matches.
			if (!AutoScannerProfile && ScannerProfile != other.ScannerProfile) return false;

			// Colour space and intent are compared whatever the profile mode, as long as
			// management is enabled on both sides.
			if (ColorSpace != other.ColorSpace) return false;
			if (ColorSpaceIntent != other.ColorSpaceIntent) return false;

			return true;
		}
	}
}
