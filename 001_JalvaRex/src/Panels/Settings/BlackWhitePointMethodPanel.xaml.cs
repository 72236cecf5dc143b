/*
 * Edits the preview image's black/white point method through a combo box. A new selection is
 * written into SharedState.Settings.Preview.Image and broadcast as a CurrentImage update.
 * OnSettingsUpdated pushes the stored value back, hides the panel in black/white threshold color
 * modes, and marks any difference from the reset value.
 */
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Label = System.Windows.Controls.Label;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
    public partial class BlackWhitePointMethodPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public BlackWhitePointMethodPanel()
        {
            InitializeComponent();
            // The collection is filled before DataContext is set, because the get-only property
            // raises no notice for a later assignment.
            BWPointEntries = EntryCollectionHelper.GetBwPointMethodCollection();
            DataContext = this;
        }

        public ObservableCollection<ValueTextEntry<BwPointMethod>> BWPointEntries { get; }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (!SharedState.Settings.Preview.Image.BwPointMethod.Equals(BlackWhitePointComboBox.SelectedValue))
            {
                BlackWhitePointComboBox.SelectedValue = SharedState.Settings.Preview.Image.BwPointMethod;
            }

            // The panel is collapsed while the color mode belongs to the black/white threshold
            // group.
            Visibility = SharedState.Settings.Preview.Image.ColorMode.IsBwThresholdGroup() ? Visibility.Collapsed : Visibility.Visible;
            // Changed means the preview value differs from the reset value; it shows the reset
            // button and applies the changed formatting to the label and combo box.
            var changed = SharedState.Settings.Preview.Image.BwPointMethod != SharedState.Settings.Reset.Image.BwPointMethod;
            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(BlackWhitePointLabel, changed);
            FormattingHelper.Update(BlackWhitePointComboBox, changed, false);
        }

        private void BlackWhitePointComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // When OnSettingsUpdated sets SelectedValue, this handler runs again, but the values
            // already match, so no second update is sent.
            if (!SharedState.Settings.Preview.Image.BwPointMethod.Equals(BlackWhitePointComboBox.SelectedValue))
            {
                SharedState.Settings.Preview.Image.BwPointMethod = (BwPointMethod)BlackWhitePointComboBox.SelectedValue;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.BwPointMethod = SharedState.Settings.Reset.Image.BwPointMethod;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // A null resource label falls back to empty, and the method is sent as its enum name
            // through string interpolation.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.BlackWhitePointMethodPanel_Label ?? "", $"{SharedState.Settings.Preview.Image.BwPointMethod}");
        }
    }
}
