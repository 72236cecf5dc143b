/*
 * Holds application-wide options and persists them as System.xml in the folder PathHelper returns.
 * These cover language, units, display toggles, layout, remote access, startup behavior, SMTP and
 * the preset version. Serialize writes the current instance there. Deserialize reads it back and
 * falls back to a fresh Default when the file is missing or the helper yields null.
 */
using System;
using JalvaRex.Helpers;
using JalvaRex.DataTypes;
using System.IO;

namespace JalvaRex.Settings
{
	[Serializable]
	public class SystemSettings : ICloneable
	{
		public string Preset { get; set; }
		public Language Language { get; set; }
		public Units Units { get; set; }
		public bool ShowIso { get; set; }
		public bool ShowAnsi { get; set; }
		public bool ShowArch { get; set; }
		public bool ShowCustom { get; set; }
		public GuiLayout Layout { get; set; }

		public bool RemoteEnabled { get; set; }
		public string RemoteIp { get; set; } = "";
		/// <summary>
		/// These initializers match Default, so an instance built with new rather than Default
		/// starts with the same remote IP, port, startup-help and SMTP values.
		/// </summary>
		public int RemotePort { get; set; } = 8080;

		public bool UseDefaultSettingsOnStartup { get; set; }
		public bool ShowStartupHelp { get; set; } = true;

		/// <summary>
		/// Nullable, so it has a third, unset state; Default leaves it null.
		/// </summary>
		public bool? AllowPip { get; set; }

		/// <summary>
		/// Clone calls Smtp.Clone(), so this must be non-null when a copy is made.
		/// </summary>
		public SmtpSettings Smtp { get; set; } = SmtpSettings.Default;

		public int PresetsVersion { get; set; }

		public static SystemSettings Default => new SystemSettings
		{
			Language = Language.None,
			Units = Units.mm,
			ShowIso = true,
			ShowAnsi = true,
			ShowArch = true,
			ShowCustom = true,
			Layout = GuiLayout.Advanced,
			Preset = "",
			RemoteEnabled = false,
			RemoteIp = "",
			RemotePort = 8080,
			UseDefaultSettingsOnStartup = false,
			ShowStartupHelp = true,
			AllowPip = null,
			Smtp = SmtpSettings.Default,
			PresetsVersion = SettingsHelper.PresetVersionDefault
		};

		/// <summary>
		/// Smtp is deep-cloned so the copy does not share mutable SMTP state.
		/// </summary>
		public object Clone() => new SystemSettings
		{
			Language = Language,
			Units = Units,
			ShowIso = ShowIso,
			ShowAnsi = ShowAnsi,
			ShowArch = ShowArch,
			ShowCustom = ShowCustom,
			Layout = Layout,
			Preset = Preset,
			RemoteEnabled = RemoteEnabled,
			RemoteIp = RemoteIp,
			RemotePort = RemotePort,
			UseDefaultSettingsOnStartup = UseDefaultSettingsOnStartup,
			ShowStartupHelp = ShowStartupHelp,
			AllowPip = AllowPip,
			Smtp = (SmtpSettings)Smtp.Clone(),
			PresetsVersion = PresetsVersion
		};

		private static string GetXmlPath() => Path.Combine(PathHelper.GetSystemSettingsXmlPath(), "System.xml");

		public void Serialize() => SerializationHelper.Serialize(this, GetXmlPath());

		public static SystemSettings Deserialize()
		{
			var path = GetXmlPath();
			// A missing file gives Default. An existing file whose deserialization returns null
			// also gives Default, so neither case returns null.
			return !File.Exists(path) ? Default : SerializationHelper.DeserializeClass<SystemSettings>(path) ?? Default;
		}
	}
}
