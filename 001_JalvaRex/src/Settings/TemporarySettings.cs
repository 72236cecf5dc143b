/*
 * Holds session-only state: the current page and document, and a colour palette that starts as
 * SettingsHelper.PaletteDefault.
 */
using JalvaRex.Document;
using JalvaRex.Helpers;
using System.Collections.Generic;
using System.Windows.Media;

namespace JalvaRex.Settings
{
	public class TemporarySettings
	{
		public Page CurrentPage { get; set; }

		public Page CurrentDocument { get; set; }

		public List<Color> Palette { get; set; }

		public static TemporarySettings Default => new TemporarySettings
		{
			CurrentPage = null,
			Palette = SettingsHelper.PaletteDefault
		};
	}
}
