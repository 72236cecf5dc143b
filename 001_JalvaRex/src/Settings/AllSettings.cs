/*
 * Bundles the preset, scan, reset and preview task settings with system and temporary settings.
 */
namespace JalvaRex.Settings
{
	public class AllSettings
	{
		public TaskSettings Preset { get; set; }

		public TaskSettings Scan { get; set; }

		public TaskSettings Reset { get; set; }

		public TaskSettings Preview { get; set; }

		public SystemSettings System { get; set; }

		public TemporarySettings Temporary { get; set; }

		/// <summary>
		/// Scan's own InPreset flags, not Preset's, decide which groups take part in the
		/// comparison.
		/// </summary>
		public bool IsPresetChanged()
		{
			return !Scan.EqualsPresetParameters(Preset);
		}

		/// <summary>
		/// Each access builds a new object, and each task slot gets its own separate
		/// TaskSettings.Default instance.
		/// </summary>
		public static AllSettings Default => new AllSettings
		{
			Preset = TaskSettings.Default,
			Scan = TaskSettings.Default,
			Reset = TaskSettings.Default,
			Preview = TaskSettings.Default,
			System = SystemSettings.Default,
			Temporary = TemporarySettings.Default
		};
	}
}
