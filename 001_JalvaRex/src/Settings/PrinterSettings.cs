/*
 * Holds printer output options and compares them for preset matching, keeping the copy count
 * within SettingsHelper's limits.
 */
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using System;

namespace JalvaRex.Settings
{
	public class PrinterSettings : ICloneable
	{
		public string Name { get; set; }

		public MediaSelectionMethod MediaSelection { get; set; }

		public string PaperSource { get; set; }

		public string MediaType { get; set; }

		private int copies;

		/// <summary>
		/// Clamped on both set and get, so even the backing field of an instance that was never
		/// assigned (0) is reported through ClampCopies.
		/// </summary>
		public int Copies
		{
			get
			{
				return SettingsHelper.ClampCopies(copies);
			}
			set
			{
				copies = SettingsHelper.ClampCopies(value);
			}
		}

		public string Quality { get; set; }

		public bool CompensateForMargins { get; set; }

		/// <summary>
		/// CompensateForMargins is not set here, so it starts false.
		/// </summary>
		public static PrinterSettings Default => new PrinterSettings
		{
			Name = "",
			MediaSelection = MediaSelectionMethod.Media,
			PaperSource = "",
			MediaType = "",
			Copies = SettingsHelper.CopiesDefault,
			Quality = ""
		};

		/// <summary>
		/// Copies every field; EqualsPresetParameters ignores CompensateForMargins.
		/// </summary>
		public object Clone()
		{
			return new PrinterSettings
			{
				Name = Name,
				MediaSelection = MediaSelection,
				PaperSource = PaperSource,
				MediaType = MediaType,
				Copies = Copies,
				Quality = Quality,
				CompensateForMargins = CompensateForMargins
			};
		}

		public bool EqualsPresetParameters(PrinterSettings other)
		{
			if (other is null) return false;

			if (Name != other.Name) return false;

			// Only the paper source or the media type is compared, whichever one MediaSelection
			// uses. For example, two Media settings with different PaperSource values still match,
			// and two Source settings with different MediaType values still match.
			if (MediaSelection != other.MediaSelection) return false;
			if (MediaSelection == MediaSelectionMethod.Source && PaperSource != other.PaperSource) return false;
			if (MediaSelection == MediaSelectionMethod.Media && MediaType != other.MediaType) return false;

			// Both sides go through the clamping getter, so the comparison uses clamped values.
			if (Copies != other.Copies) return false;
			if (Quality != other.Quality) return false;

			return true;
		}
	}
}
