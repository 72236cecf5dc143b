/*
 * Asks for a preset name and which settings groups to include, for saving or renaming a preset.
 * The constructor capitalises the group labels and keeps lowercased copies of the existing custom
 * and predefined preset names. It also shows the file, email or printer groups to match the scan
 * output type. Update cleans the typed name, writes it back and enables OK only for a non-empty
 * name. OK refuses predefined names, asks before reusing a custom name, and then sets DialogResult
 * to true. Callers then read PresetName and the InPreset properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GS.Logic.OS;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.Properties;
using JalvaRex.State;
using CtxLog;


namespace JalvaRex.Dialogs
{
	public partial class SavePresetDialog
	{
		/// <summary>
		/// Both lists are lowercased with the neutral culture, so the checks in OKButton_Click
		/// ignore case: "Photo" matches an existing "photo".
		/// </summary>
		private readonly List<string> customPresetNames;
		private readonly List<string> predefinedPresetNames;

		public SavePresetDialog(SharedState sharedState, bool rename = false)
		{
			InitializeComponent();

			this.DocumentGroupLabel.ContentToFirstUpperCase();
			this.ScannerGroupLabel.ContentToFirstUpperCase();
			this.FileGroupLabel.ContentToFirstUpperCase();
			this.EmailGroupLabel.ContentToFirstUpperCase();
			this.PrinterGroupLabel.ContentToFirstUpperCase();
			this.ColorManagementGroupLabel.ContentToFirstUpperCase();

			// With no shared state, the constructor stops here: the name lists stay null, the
			// title is unchanged and the output groups keep their initial visibility.
			if (sharedState == null)
			{
				Log.WriteLine(Log.Level.Error, "sharedState == null");
				return;
			}

			if (rename)
			{
				this.TitleLabel.Content = Properties.Resources.SavePresetDialog_RenameTitle;
			}

			this.customPresetNames = sharedState.Presets.GetCustomPresets().Select(x => x.PresetName.ToLower(Culture.NeutralCulture)).ToList();
			this.predefinedPresetNames = sharedState.Presets.GetPredefinedPresets().Select(x => x.PresetName.ToLower(Culture.NeutralCulture)).ToList();

			// Sets PresetName and the OK state from the initial text before the user types
			// anything.
			this.Update();

			switch (sharedState.Settings.Scan.Output) 
			{
				// File output shows only the file group, Email shows the file and email groups,
				// and Printer shows only the printer group.
				case OutputType.File:
					this.FileGroupCheckBox.Visibility = this.FileGroupLabel.Visibility = Visibility.Visible;
					this.EmailGroupCheckBox.Visibility = this.EmailGroupLabel.Visibility = Visibility.Collapsed;
					this.PrinterGroupCheckBox.Visibility = this.PrinterGroupLabel.Visibility = Visibility.Collapsed;
					break;

				case OutputType.Email:
					this.FileGroupCheckBox.Visibility = this.FileGroupLabel.Visibility = Visibility.Visible;
					this.EmailGroupCheckBox.Visibility = this.EmailGroupLabel.Visibility = Visibility.Visible;
					this.PrinterGroupCheckBox.Visibility = this.PrinterGroupLabel.Visibility = Visibility.Collapsed;
					break;

				case OutputType.Printer:
					this.FileGroupCheckBox.Visibility = this.FileGroupLabel.Visibility = Visibility.Collapsed;
					this.EmailGroupCheckBox.Visibility = this.EmailGroupLabel.Visibility = Visibility.Collapsed;
					this.PrinterGroupCheckBox.Visibility = this.PrinterGroupLabel.Visibility = Visibility.Visible;
					break;

				default:
					Log.WriteLine(Log.Level.Error, $"Unsupported output type ({sharedState.Settings.Scan.Output})");
					// An unknown output type is logged and shown as File.
					goto case OutputType.File;
			}

			this.NameTextBox.Focus();
		}

		public string PresetName { get; private set; }

		private static bool InPreset(CheckBox checkBox)
		{
			// A hidden group never counts, even when checked, and an indeterminate (null)
			// IsChecked counts as unchecked.
			return checkBox.Visibility == Visibility.Visible && checkBox.IsChecked.GetValueOrDefault();
		}
		
		public bool DocumentGroupInPreset => InPreset(this.DocumentGroupCheckBox);
		public bool ScannerGroupInPreset => InPreset(this.ScannerGroupCheckBox);
		public bool FileGroupInPreset => InPreset(this.FileGroupCheckBox);
		public bool EmailGroupInPreset => InPreset(this.EmailGroupCheckBox);
		public bool PrinterGroupInPreset => InPreset(this.PrinterGroupCheckBox);
		public bool ColorManagementGroupInPreset => InPreset(this.ColorManagementGroupCheckBox);

		#region Events

		private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				this.DragMove();
			}
		}

		private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Blocks typed characters that are not filename input; Update cleans the whole text as
			// well, which covers text that arrives without a text-input event.
			e.Handled = !e.Text.IsFilenameInput();
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			this.Update();
		}

		private void Update()
		{
			this.PresetName = this.NameTextBox.Text.ParseFilename();

			// The text is written back only when cleaning changed it. That assignment raises
			// TextChanged and re-enters Update, and this check ends the loop once the text stays
			// the same.
			if (this.NameTextBox.Text != this.PresetName)
			{
				this.NameTextBox.Text = this.PresetName;
			}

			string presetNameLower = this.PresetName.ToLower(Culture.NeutralCulture);

			// An empty cleaned name keeps OK disabled.
			this.OKButton.IsEnabled = !string.IsNullOrEmpty(presetNameLower);
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// Refreshes PresetName so the checks below see the cleaned text.
			this.Update();

			string presetNameLower = this.PresetName.ToLower(Culture.NeutralCulture);

			// Predefined presets can never be overwritten; the dialog stays open.
			if (predefinedPresetNames.Contains(presetNameLower))
			{
				StyledMessageBox.Show(Properties.Resources.SavePresetDialog_PredefinedAlreadyExistsText, Properties.Resources.SavePresetDialog_AlreadyExistsTitle);
				return;
			}

			// An existing custom name needs confirmation, and any answer other than OK leaves the
			// dialog open.
			if (this.customPresetNames.Contains(presetNameLower) && StyledMessageBox.Show(Properties.Resources.SavePresetDialog_CustomAlreadyExistsText, Properties.Resources.SavePresetDialog_AlreadyExistsTitle, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
			{
				return;
			}
			
			this.DialogResult = true;
			this.Close();
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		#endregion

		#region BaseDialogWindow

		/// <summary>
		/// Only the Cancel button is exposed in the remote button list.
		/// </summary>
		public override List<Button> GetRemoteButtons()
		{
			return new List<Button>
			{
				this.CancelButton,
			};
		}

		public override List<string> GetRemoteTexts()
		{
			return new List<string>
			{
				(string) this.TitleLabel.Content,
			};
		}

		#endregion
	}
}
