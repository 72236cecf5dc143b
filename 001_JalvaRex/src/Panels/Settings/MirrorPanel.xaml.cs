/*
 * Ties a check box to the preview image's mirror flag in the shared settings. Checking or
 * unchecking it writes the flag and sends a CurrentImage update with on/off text.
 * OnSettingsUpdated reflects the stored flag back into the box and shows the reset button and
 * highlighting while the flag differs from its reset value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;


namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for MirrorPanel.xaml
	/// </summary>
	public partial class MirrorPanel
	{
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public MirrorPanel()
		{
			InitializeComponent();
		}


		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// IsChecked is nullable. An indeterminate state compares unequal to either stored
			// value and is replaced by it.
			if (MirrorCheckBox.IsChecked != SharedState.Settings.Preview.Image.Mirror)
				MirrorCheckBox.IsChecked = SharedState.Settings.Preview.Image.Mirror;

			bool changed = SharedState.Settings.Preview.Image.Mirror != SharedState.Settings.Reset.Image.Mirror;

			ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

			FormattingHelper.Update(MirrorLabel, changed);
			FormattingHelper.Update(MirrorCheckBox, changed);
		}

		private void MirrorCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
		{
			// The guard stops the checked state set in OnSettingsUpdated from sending the same
			// value again.
			if (SharedState.Settings.Preview.Image.Mirror != MirrorCheckBox.IsChecked.Value)
			{
				SharedState.Settings.Preview.Image.Mirror = MirrorCheckBox.IsChecked.Value;

				SendSettingsUpdated();
			}
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			// Reset sends an update even when nothing changed, but the button is only visible
			// while the values differ.
			SharedState.Settings.Preview.Image.Mirror = SharedState.Settings.Reset.Image.Mirror;

			SendSettingsUpdated();
		}

		private void SendSettingsUpdated()
		{
			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.MirrorPanel_Label, SharedState.Settings.Preview.Image.Mirror.OnOffText());
		}
	}
}
