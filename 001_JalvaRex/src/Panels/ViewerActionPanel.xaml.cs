/*
 * Drives the viewer's action bar for the current scanned image. OnSettingsUpdated reads shared
 * state to enable or disable the panel and its Delete, Save, Crop and Align controls, then
 * UpdateCurrentImageInfo fills in the file name, physical size and resolution text. The transform
 * buttons toggle the Mirror flag and step the Rotation value on
 * SharedState.Settings.Preview.Image, then send a CurrentImage settings update that names what
 * changed. Close, Delete and Save do not touch the image themselves: they raise events on
 * SharedState.Events, and Close and Delete first ask the user to confirm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.Dialogs;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;

namespace JalvaRex.Panels
{
	/// <summary>
	/// Interaction logic for ViewerActionPanel.xaml
	/// </summary>
	public partial class ViewerActionPanel
	{
		/// <summary>
		/// Empty, so this panel has no child updating panels of its own.
		/// </summary>
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public ViewerActionPanel()
		{
			InitializeComponent();
		}

		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// An empty data size means no image is loaded, and that alone disables the whole
			// panel.
			var dataSize = SharedState.GetDataSize();
			var hasImage = !dataSize.IsEmpty;
			var multipage = SharedState.Settings.Scan.Scan.Multipage;
			// Saving and deleting apply to file output or to any multipage scan. A single page
			// sent to email or printer leaves both buttons off.
			var isSavable = SharedState.Settings.Scan.Output == OutputType.File | multipage;
			var currentFileExists = File.Exists(SharedState.Settings.Temporary.CurrentPage?.Image);
			// Save is offered when the preview image settings differ from the Reset ones, or when
			// the current page has no image path yet.
			var imageIsEdited = !SharedState.Settings.Preview.Image.Equals(SharedState.Settings.Reset.Image);
			var currentFileIsEmpty = String.IsNullOrEmpty(SharedState.Settings.Temporary.CurrentPage?.Image);

			// Crop and Align exclude each other: checking one disables the other, and both stay
			// enabled while neither is checked.
			CropCheckBox.IsEnabled = !AlignCheckBox.IsChecked.Value;
			AlignCheckBox.IsEnabled = !CropCheckBox.IsChecked.Value;
			// The panel is active only with an image loaded and while the action state is Idle.
			IsEnabled = hasImage && SharedState.ActionState == ActionState.Idle;
			DeleteButton.IsEnabled = isSavable & currentFileExists;
			SaveButton.IsEnabled = isSavable && (imageIsEdited || currentFileIsEmpty);
			// Both tooltips switch to their multipage wording when multipage scanning is on.
			DeleteButton.ToolTip = multipage ? Properties.Resources.ViewerActionPanel_DeleteButtonMultipageToolTip : Properties.Resources.ViewerActionPanel_DeleteButtonToolTip;
			SaveButton.ToolTip = multipage ? Properties.Resources.ViewerActionPanel_SaveButtonMultipageToolTip : Properties.Resources.ViewerActionPanel_SaveButtonToolTip;

			// Runs after IsEnabled is set, because every text below is blanked when the panel is
			// disabled.
			UpdateCurrentImageInfo(dataSize);
		}

		private void UpdateCurrentImageInfo(System.Drawing.Size dataSize)
		{
			// Update CurrentFileTextBlock
			var isFileOutput = SharedState.Settings.Scan.Output == OutputType.File && !SharedState.Settings.Scan.Scan.Multipage;
			var hasImage = !SharedState.GetDataSize().IsEmpty;
			// The file name is shown only for single-page file output with an image. Multipage,
			// email and printer output collapse it.
			CurrentFileTextBlock.Visibility = isFileOutput & hasImage ? Visibility.Visible : Visibility.Collapsed;
			if (IsEnabled && CurrentFileTextBlock.Visibility == Visibility.Visible)
			{
				// Only the name is shown, without the folder, and a null path gives an empty text.
				CurrentFileTextBlock.Text = Path.GetFileName(SharedState.Settings.Temporary.CurrentPage?.Image) ?? "";
			}
			else
			{
				CurrentFileTextBlock.Text = "";
			}

			// Update SizeTextBlock
			var resolution = SharedState.Settings.Reset.Scan.Resolution;
			var units = SharedState.Settings.System.Units;
			// Width in 1/1200 inch is pixels times 1200 over the Reset resolution; for example 2400 px
			// at a Reset resolution of 1200 gives 2400 (2 inches), while the same 2400 px at 300 gives
			// 9600 (8 inches).
			var width1200 = (1200f * dataSize.Width) / resolution;
			var height1200 = (1200f * dataSize.Height) / resolution;
			var width = UnitsHelper.ToUnits(width1200, units);
			var height = UnitsHelper.ToUnits(height1200, units);
			// Millimetres are shown as whole numbers and inches with one decimal, for example 210
			// x 297 versus 8.3 x 11.7. Unknown units are logged and fall back to the whole-number
			// format.
			switch (units)
			{
				case Units.mm:
					SizeTextBlock.Text = IsEnabled ? String.Format("{0:F0} x {1:F0} {2}", width, height, units.Text()) : "";
					break;

				case Units.inch:
					SizeTextBlock.Text = IsEnabled ? String.Format("{0:F1} x {1:F1} {2}", width, height, units.Text()) : "";
					break;

				default:
					Log.WriteLine(Log.Level.Error, $"Unknown units: {units}");
					SizeTextBlock.Text = IsEnabled ? String.Format("{0:F0} x {1:F0} {2}", width, height, units.Text()) : "";
					break;
			}

			// Update ResolutionTextBlock
			ResolutionTextBlock.Text = IsEnabled ? $"{resolution} dpi" : "";
		}

		/// <summary>
		/// Toggles colour inversion and reports the new on/off value under the Invert label.
		/// </summary>
		private void InvertButton_Click(object sender, RoutedEventArgs e)
		{
			SharedState.Settings.Preview.Image.Invert = !SharedState.Settings.Preview.Image.Invert;
			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.InvertPanel_Label ?? "", SharedState.Settings.Preview.Image.Invert.OnOffText() ?? "");
		}

		/// <summary>
		/// A horizontal flip toggles Mirror. With rotation None or Half that is the whole change.
		/// With Left or Right the rotation is also swapped to the opposite side, and the update
		/// names both mirror and rotation.
		/// </summary>
		private void MirrorHorizontalButton_Click(object sender, RoutedEventArgs e)
		{
			switch (SharedState.Settings.Preview.Image.Mirror)
			{
				case true: SharedState.Settings.Preview.Image.Mirror = false; break;
				case false: SharedState.Settings.Preview.Image.Mirror = true; break;
			}

			switch (SharedState.Settings.Preview.Image.Rotation)
			{
				case Rotation.None:
				case Rotation.Half:
					SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.MirrorPanel_Label ?? "", SharedState.Settings.Preview.Image.Mirror.OnOffText() ?? "");
					return;

				case Rotation.Left: SharedState.Settings.Preview.Image.Rotation = Rotation.Right; break;
				case Rotation.Right: SharedState.Settings.Preview.Image.Rotation = Rotation.Left; break;

				// An unknown rotation is logged and handled like None, so only the mirror toggle
				// is reported and the rotation stays unchanged.
				default:
					Log.WriteLine(Log.Level.Error, $"Unknown rotation: {SharedState.Settings.Preview.Image.Rotation}");
					goto case Rotation.None;
			}

			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.MirrorPanel_Label + ", " + Properties.Resources.RotatePanel_Label, SharedState.Settings.Preview.Image.Mirror.OnOffText() + ", " + SharedState.Settings.Preview.Image.Rotation.Text());
		}

		/// <summary>
		/// A vertical flip also toggles Mirror. With rotation None or Half it turns the rotation by
		/// a half turn as well (None to Half, Half to None), while with Left or Right only Mirror
		/// changes.
		/// </summary>
		private void MirrorVerticalButton_Click(object sender, RoutedEventArgs e)
		{
			switch (SharedState.Settings.Preview.Image.Mirror)
			{
				case true: SharedState.Settings.Preview.Image.Mirror = false; break;
				case false: SharedState.Settings.Preview.Image.Mirror = true; break;
			}

			switch (SharedState.Settings.Preview.Image.Rotation)
			{
				case Rotation.Left:
				case Rotation.Right:
					SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.MirrorPanel_Label ?? "", SharedState.Settings.Preview.Image.Mirror.OnOffText() ?? "");
					return;

				case Rotation.None: SharedState.Settings.Preview.Image.Rotation = Rotation.Half; break;
				case Rotation.Half: SharedState.Settings.Preview.Image.Rotation = Rotation.None; break;

				// An unknown rotation is logged and handled like None, so the rotation becomes
				// Half.
				default:
					Log.WriteLine(Log.Level.Error, $"Unknown rotation: {SharedState.Settings.Preview.Image.Rotation}");
					goto case Rotation.None;
			}

			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.MirrorPanel_Label + ", " + Properties.Resources.RotatePanel_Label, SharedState.Settings.Preview.Image.Mirror.OnOffText() + ", " + SharedState.Settings.Preview.Image.Rotation.Text());
		}

		/// <summary>
		/// Steps counter-clockwise through None, Left, Half, Right and back to None. An unknown
		/// value is logged and treated as None, so it becomes Left.
		/// </summary>
		private void RotateCounterClockwiseButton_Click(object sender, RoutedEventArgs e)
		{
			switch (SharedState.Settings.Preview.Image.Rotation)
			{
				case Rotation.None: SharedState.Settings.Preview.Image.Rotation = Rotation.Left; break;
				case Rotation.Left: SharedState.Settings.Preview.Image.Rotation = Rotation.Half; break;
				case Rotation.Half: SharedState.Settings.Preview.Image.Rotation = Rotation.Right; break;
				case Rotation.Right: SharedState.Settings.Preview.Image.Rotation = Rotation.None; break;

				default:
					Log.WriteLine(Log.Level.Error, $"Unknown rotation: {SharedState.Settings.Preview.Image.Rotation}");
					goto case Rotation.None;
			}

			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.RotatePanel_Label ?? "", SharedState.Settings.Preview.Image.Rotation.Text() ?? "");
		}

		/// <summary>
		/// Steps through the same cycle in reverse order: None, Right, Half, Left. An unknown value
		/// becomes Right.
		/// </summary>
		private void RotateClockwiseButton_Click(object sender, RoutedEventArgs e)
		{
			switch (SharedState.Settings.Preview.Image.Rotation)
			{
				case Rotation.None: SharedState.Settings.Preview.Image.Rotation = Rotation.Right; break;
				case Rotation.Right: SharedState.Settings.Preview.Image.Rotation = Rotation.Half; break;
				case Rotation.Half: SharedState.Settings.Preview.Image.Rotation = Rotation.Left; break;
				case Rotation.Left: SharedState.Settings.Preview.Image.Rotation = Rotation.None; break;

				default:
					Log.WriteLine(Log.Level.Error, $"Unknown rotation: {SharedState.Settings.Preview.Image.Rotation}");
					goto case Rotation.None;
			}

			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.RotatePanel_Label ?? "", SharedState.Settings.Preview.Image.Rotation.Text() ?? "");
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			// The close event is sent only when the unsaved-changes dialog returns OK. Any other
			// answer keeps the image open.
			if (UnsavedChangesDialog.ShowCloseImage(SharedState) != MessageBoxResult.OK)
			{
				return;
			}

			SharedState.Events.SendCloseScanPressed(sender);
		}

		private void DeleteButton_Click(object sender, RoutedEventArgs e)
		{
			// Single-page file output appends the current image path after a blank line. Multipage
			// file, email and printer output all use the multipage wording.
			string message;
			switch (SharedState.Settings.Scan.Output)
			{
				case OutputType.File:
					message = SharedState.Settings.Scan.Scan.Multipage
						? Properties.Resources.ViewerActionPanel_ConfirmDeleteMultipageText
						: Properties.Resources.ViewerActionPanel_ConfirmDeleteText + Environment.NewLine + Environment.NewLine + SharedState.Settings.Temporary.CurrentPage?.Image;
					break;

				case OutputType.Email:
				case OutputType.Printer:
					message = Properties.Resources.ViewerActionPanel_ConfirmDeleteMultipageText;
					break;

				// An unknown output type is logged, and the method returns without asking or
				// deleting.
				default:
					Log.WriteLine(Log.Level.Error, $"Unknown output: {SharedState.Settings.Scan.Output}");
					return;
			}

			if (StyledMessageBox.Show(message, Properties.Resources.ViewerActionPanel_ConfirmDeleteTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				// Only a Yes answer raises the delete event, and its second argument is passed as
				// null.
				SharedState.Events.SendDeleteScanPressed(sender, null);
			}
		}

		private void SaveButton_Click(object sender, RoutedEventArgs e)
		{
			SharedState.Events.SendSaveScanPressed(sender);
		}

		/// <summary>
		/// Checking or unchecking sends a Refresh update with empty label and value text, exactly
		/// as the Align checkbox does.
		/// </summary>
		private void CropCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
		{
			SharedState.Update.SendSettingsUpdated(UpdateType.Refresh, "", "");
		}

		private void AlignCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
		{
			SharedState.Update.SendSettingsUpdated(UpdateType.Refresh, "", "");
		}
	}
}
