/*
 * Binds a combo box of colour modes to the preview image's colour mode in the shared settings. The
 * constructor loads the entries and makes the panel its own data context. A selection change
 * writes the chosen mode and sends a CurrentImage update. OnSettingsUpdated pushes the shared mode
 * back into the combo box and toggles the reset button and highlighting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;


namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for ColorModePanel.xaml
	/// </summary>
	public partial class ColorModePanel
	{
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public ColorModePanel()
		{
			InitializeComponent();

			// The collection is assigned before DataContext, so bindings to ColorModeEntries find
			// it filled when they first resolve.
			ColorModeEntries = EntryCollectionHelper.GetColorModeCollection();
			DataContext = this;
		}

		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// SelectedValue is boxed, so Equals compares the enum by value. A null selection never
			// matches, so it is replaced with the shared mode.
			if(!SharedState.Settings.Preview.Image.ColorMode.Equals(ColorModeComboBox.SelectedValue))
				ColorModeComboBox.SelectedValue = SharedState.Settings.Preview.Image.ColorMode;

			bool changed = SharedState.Settings.Preview.Image.ColorMode != SharedState.Settings.Reset.Image.ColorMode;

			ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

			FormattingHelper.Update(ColorModeLabel, changed);
			FormattingHelper.Update(ColorModeComboBox, changed);
		}

		public ObservableCollection<ValueTextEntry<ColorMode>> ColorModeEntries { get; }

		private void ColorModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// This is the same check as in OnSettingsUpdated, so a selection set from there
			// produces no second update.
			if (!SharedState.Settings.Preview.Image.ColorMode.Equals(ColorModeComboBox.SelectedValue))
			{
				SharedState.Settings.Preview.Image.ColorMode = (ColorMode)ColorModeComboBox.SelectedValue;

				SendSettingsUpdated();
			}
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			SharedState.Settings.Preview.Image.ColorMode = SharedState.Settings.Reset.Image.ColorMode;

			SendSettingsUpdated();
		}

		private void SendSettingsUpdated()
		{
			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ScanColorModePanel_Label, SharedState.Settings.Preview.Image.ColorMode.Text());
		}
	}
}
