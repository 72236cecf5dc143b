/*
 * Holds everything one scan task uses: image and scanner options, the output target, and file,
 * e-mail, printer and colour management sections, plus flags that mark which parts belong to a
 * preset. CopyPresetTo pushes the flagged parts onto another instance, and EqualsPresetParameters
 * tests whether another instance still matches them. Both are driven by the flags of the instance
 * they are called on. Instances persist as XML through SerializationHelper, either as named custom
 * presets or as the system Input.xml file. ReplaceTags and UpdateScannerSpecific turn placeholder
 * tags in the scanner profile name into model-specific profile names.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using System.IO;

namespace JalvaRex.Settings
{
	public class TaskSettings
	{
		public string PresetName { get; set; }

		public ImageSettings Image { get; set; } = ImageSettings.Default;

		public ScanSettings Scan { get; set; } = ScanSettings.Default;

		public OutputType Output { get; set; }

		public FileSettings File { get; set; } = FileSettings.Default;

		public EmailSettings Email { get; set; } = EmailSettings.Default;

		public PrinterSettings Printer { get; set; } = PrinterSettings.Default;

		public ColorManagementSettings ColorManagement { get; set; } = ColorManagementSettings.Default;

		/// <summary>
		/// The InPreset flags decide what CopyPresetTo copies and what EqualsPresetParameters
		/// compares. The first three select single values, and the Group flags select whole
		/// sections.
		/// </summary>
		public bool ResolutionInPreset { get; set; }

		public bool FolderInPreset { get; set; }

		public bool FileTypeInPreset { get; set; }

		public bool DocumentGroupInPreset { get; set; }

		public bool ScannerGroupInPreset { get; set; }

		public bool FileGroupInPreset { get; set; }

		public bool EmailGroupInPreset { get; set; }

		public bool PrinterGroupInPreset { get; set; }

		public bool ColorManagementGroupInPreset { get; set; }

		/// <summary>
		/// All flags start false, so a default instance carries no preset groups and, when
		/// compared, checks only the Image settings.
		/// </summary>
		public static TaskSettings Default => new TaskSettings
		{
			PresetName = "",
			Output = OutputType.File,
			File = FileSettings.Default,
			Email = EmailSettings.Default,
			Image = ImageSettings.Default,
			Scan = ScanSettings.Default,
			Printer = PrinterSettings.Default,
			ColorManagement = ColorManagementSettings.Default,
			ResolutionInPreset = false,
			FolderInPreset = false,
			FileTypeInPreset = false,
			DocumentGroupInPreset = false,
			ScannerGroupInPreset = false,
			FileGroupInPreset = false,
			EmailGroupInPreset = false,
			PrinterGroupInPreset = false,
			ColorManagementGroupInPreset = false
		};

		/// <summary>
		/// Each sub-settings section is replaced by the result of its own Clone call rather than
		/// being shared with the source.
		/// </summary>
		public object Clone()
		{
			return new TaskSettings
			{
				PresetName = PresetName,
				Output = Output,
				File = (FileSettings)File.Clone(),
				Email = (EmailSettings)Email.Clone(),
				Image = (ImageSettings)Image.Clone(),
				Scan = (ScanSettings)Scan.Clone(),
				Printer = (PrinterSettings)Printer.Clone(),
				ColorManagement = (ColorManagementSettings)ColorManagement.Clone(),
				ResolutionInPreset = ResolutionInPreset,
				FolderInPreset = FolderInPreset,
				FileTypeInPreset = FileTypeInPreset,
				DocumentGroupInPreset = DocumentGroupInPreset,
				ScannerGroupInPreset = ScannerGroupInPreset,
				FileGroupInPreset = FileGroupInPreset,
				EmailGroupInPreset = EmailGroupInPreset,
				PrinterGroupInPreset = PrinterGroupInPreset,
				ColorManagementGroupInPreset = ColorManagementGroupInPreset
			};
		}

		public void CopyPresetTo(TaskSettings target)
		{
			if (target is null)
			{
				Log.WriteLine(Log.Level.Error, "target == null");
				return;
			}

			// Image settings are always copied, whatever the flags say.
			target.Image = (ImageSettings)Image.Clone();

			// The flags are copied along with the values, so the target later compares against the
			// same groups.
			target.ResolutionInPreset = ResolutionInPreset;
			if (ResolutionInPreset) target.Scan.Resolution = Scan.Resolution;

			target.FolderInPreset = FolderInPreset;
			if (FolderInPreset) target.File.Folder = File.Folder;

			target.FileTypeInPreset = FileTypeInPreset;
			if (FileTypeInPreset)
			{
				target.File.FileType = File.FileType;

				// Only the compression fields of the chosen type are copied, and Bmp has none. An
				// unknown type is logged, and only the type itself is copied.
				switch (File.FileType)
				{
					case FileType.Bmp:
						break;

					case FileType.Dwf:
						target.File.DwfBwCompression = File.DwfBwCompression;
						target.File.DwfCompression = File.DwfCompression;
						break;

					case FileType.Jpeg:
						target.File.JpegCompression = File.JpegCompression;
						break;

					case FileType.Pdf:
					case FileType.PdfA:
						target.File.PdfLossyCompression = File.PdfLossyCompression;
						break;

					case FileType.Png:
						target.File.PngCompression = File.PngCompression;
						break;
						
					case FileType.Tiff:
						target.File.TiffBwCompression = File.TiffBwCompression;
						target.File.TiffCompression = File.TiffCompression;
						break;

					default:
						Log.WriteLine(Log.Level.Error, string.Format("Unknown file type: {0}", File.FileType));
						break;
				}
			}

			target.DocumentGroupInPreset = DocumentGroupInPreset;
			target.ScannerGroupInPreset = ScannerGroupInPreset;
			target.FileGroupInPreset = FileGroupInPreset;
			target.EmailGroupInPreset = EmailGroupInPreset;
			target.PrinterGroupInPreset = PrinterGroupInPreset;
			target.ColorManagementGroupInPreset = ColorManagementGroupInPreset;

			if (DocumentGroupInPreset)
			{
				target.Scan.Width = Scan.Width;
				target.Scan.Length = Scan.Length;
				target.Scan.YOffset = Scan.YOffset;
				target.Scan.AutoWidth = Scan.AutoWidth;
				target.Scan.AutoLength = Scan.AutoLength;
			}

			if (ScannerGroupInPreset)
			{
				// Resolution is copied here as well, so once the scanner group is on,
				// ResolutionInPreset adds nothing further.
				target.Scan.Resolution = Scan.Resolution;
				target.Scan.AntiAliasing = Scan.AntiAliasing;
				target.Scan.Quality = Scan.Quality;
				target.Scan.PositionAfterScan = Scan.PositionAfterScan;
				target.Scan.Justification = Scan.Justification;
			}

			// Output is shared by the file, e-mail and printer groups, so any one of them carries
			// it over.
			if (FileGroupInPreset || EmailGroupInPreset || PrinterGroupInPreset) target.Output = Output;
			// These whole-section clones run after the single-value copies above. With
			// FileGroupInPreset on, the target therefore receives this File outright, including
			// folder and type.
			if (FileGroupInPreset) target.File = (FileSettings)File.Clone();
			if (EmailGroupInPreset) target.Email = (EmailSettings)Email.Clone();
			if (PrinterGroupInPreset) target.Printer = (PrinterSettings)Printer.Clone();

			if (ColorManagementGroupInPreset) target.ColorManagement = (ColorManagementSettings)ColorManagement.Clone();
		}

		public bool EqualsPresetParameters(TaskSettings other)
		{
			if (other is null)
			{
				Log.WriteLine(Log.Level.Error, "other == null");
				return false;
			}

			// Only this instance's flags are consulted; those on other are ignored. Each check
			// returns false at the first mismatch.
			if (ResolutionInPreset && other.Scan.Resolution != Scan.Resolution) return false;

			if (FolderInPreset && other.File.Folder != File.Folder) return false;

			if (FileTypeInPreset)
			{
				if (other.File.FileType != File.FileType) return false;

				switch (File.FileType)
				{
					case FileType.Bmp:
						break;

					case FileType.Dwf:
						if (other.File.DwfBwCompression != File.DwfBwCompression) return false;
						if (other.File.DwfCompression != File.DwfCompression) return false;
						break;

					case FileType.Jpeg:
						if (other.File.JpegCompression != File.JpegCompression) return false;
						break;

					case FileType.Pdf:
					case FileType.PdfA:
						if (other.File.PdfLossyCompression != File.PdfLossyCompression) return false;
						break;

					case FileType.Png:
						if (other.File.PngCompression != File.PngCompression) return false;
						break;

					case FileType.Tiff:
						if (other.File.TiffBwCompression != File.TiffBwCompression) return false;
						if (other.File.TiffCompression != File.TiffCompression) return false;
						break;

					// An unknown type is logged, and its compression settings are treated as
					// matching.
					default:
						Log.WriteLine(Log.Level.Error, string.Format("Unknown file type: {0}", File.FileType));
						break;
				}
			}

			if (DocumentGroupInPreset && !Scan.DocumentEqualsPresetParameters(other.Scan)) return false;
			if (ScannerGroupInPreset && !Scan.ScanEqualsPresetParameters(other.Scan)) return false;

			if (FileGroupInPreset || EmailGroupInPreset || PrinterGroupInPreset) if (Output != other.Output) return false;
			// E-mail output checks both the file and the e-mail groups, while printer output
			// checks only the printer group. Any other output value adds no section checks.
			switch (Output)
			{
				case OutputType.File:
					if (FileGroupInPreset && !File.EqualsPresetParameters(other.File)) return false;
					break;

				case OutputType.Email:
					if (FileGroupInPreset && !File.EqualsPresetParameters(other.File)) return false;
					if (EmailGroupInPreset && !Email.EqualsPresetParameters(other.Email)) return false;
					break;

				case OutputType.Printer:
					if (PrinterGroupInPreset && !Printer.EqualsPresetParameters(other.Printer)) return false;
					break;
			}

			if (ColorManagementGroupInPreset && !ColorManagement.EqualsPresetParameters(other.ColorManagement)) return false;
			
			// Image settings are always compared, mirroring CopyPresetTo, which always copies
			// them.
			return Image.EqualsPresetParameters(other.Image);
		}

		private void Serialize(string path)
		{
			SerializationHelper.Serialize(this, path);
		}

		public static TaskSettings Deserialize(string path)
		{
			// A null result from SerializationHelper falls back to Default.
			return SerializationHelper.DeserializeClass<TaskSettings>(path) ?? Default;
		}

		public void SerializeCustom(string name)
		{
			// The name becomes the file name under the custom presets folder; for example,
			// "Office" is saved as Office.xml.
			string path = Path.Combine(PathHelper.GetCustomPresetsXmlPath(), name + ".xml");
			Serialize(path);
		}

		private static string InputXmlPath()
		{
			return Path.Combine(PathHelper.GetSystemSettingsXmlPath(), "Input.xml");
		}

		public void SerializeInput()
		{
			Serialize(InputXmlPath());
		}

		public static TaskSettings DeserializeInput()
		{
			string path = InputXmlPath();
			// A missing Input.xml yields Default without calling the serializer.
			if (!System.IO.File.Exists(path)) return Default;

			return Deserialize(path);
		}

		public void ReplaceTags(ScannerModel model)
		{
			// The <AUTO> and <FADGI> placeholders are replaced with names that IcmHelper derives
			// from the model. Once replaced, the tags are gone, so a second call changes nothing.
			ColorManagement.ScannerProfile = ColorManagement.ScannerProfile.Replace("<AUTO>", IcmHelper.AutoScanner(model));
			ColorManagement.ScannerProfile = ColorManagement.ScannerProfile.Replace("<FADGI>", IcmHelper.FadgiScanner(model));
		}

		/// <summary>
		/// Re-resolves the profile tags for a new scanner model from the raw presetRaw text, but
		/// only while preset and scan still hold the same profile.
		/// </summary>
		public static void UpdateScannerSpecific(
			TaskSettings presetRaw,
			TaskSettings preset,
			TaskSettings scan,
			DataTypes.ScannerModel model)
		{
			if (presetRaw is null)
			{
				Log.WriteLine(Log.Level.Error, "presetRaw is null");
				return;
			}

			if (preset is null)
			{
				Log.WriteLine(Log.Level.Error, "preset is null");
				return;
			}

			if (scan is null)
			{
				Log.WriteLine(Log.Level.Error, "scan is null");
				return;
			}

			// A differing profile leaves both sides untouched. For example, if raw is "<AUTO>" and
			// both were resolved for the old model, both are reset to "<AUTO>" and resolved again
			// for the new one.
			if (preset.ColorManagement.ScannerProfile != scan.ColorManagement.ScannerProfile) return;

			preset.ColorManagement.ScannerProfile = presetRaw.ColorManagement.ScannerProfile;
			scan.ColorManagement.ScannerProfile = presetRaw.ColorManagement.ScannerProfile;

			preset.ReplaceTags(model);
			scan.ReplaceTags(model);
		}
	}
}
