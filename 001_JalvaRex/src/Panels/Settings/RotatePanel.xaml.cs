/*
 * Lets the user choose the preview image's rotation from a combo box filled with value-and-text
 * entries. A new selection writes SharedState.Settings.Preview.Image.Rotation and broadcasts the
 * change. OnSettingsUpdated selects the matching entry and flags whether the rotation differs from
 * the reset value. The reset button copies the reset rotation back and always broadcasts.
 */
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for RotatePanel.xaml
    /// </summary>
    public partial class RotatePanel : BaseUpdatingPanel
    {
        /// <summary>
        /// Entries for the combo box are built once in the constructor and reached from XAML
        /// through the DataContext.
        /// </summary>
        public ObservableCollection<ValueTextEntry<Rotation>> RotationEntries { get; }

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public RotatePanel()
        {
            InitializeComponent();
            RotationEntries = Helpers.EntryCollectionHelper.GetRotationCollection();
            // DataContext is set after RotationEntries is filled, so bindings that resolve against
            // this panel find the populated collection.
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Update values

            if (!(SharedState.Settings.Preview.Image.Rotation.Equals(RotationComboBox.SelectedValue)))
            {
                // SelectedValue is an object, so Equals compares the boxed values; an empty
                // selection compares unequal and gets set. Setting it raises SelectionChanged,
                // where the equality check stops a second broadcast.
                RotationComboBox.SelectedValue = SharedState.Settings.Preview.Image.Rotation;
            }

            var changed = SharedState.Settings.Preview.Image.Rotation != SharedState.Settings.Reset.Image.Rotation;

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

            Helpers.FormattingHelper.Update(RotationLabel, changed);
            Helpers.FormattingHelper.Update(RotationComboBox, changed);
        }

        private void RotationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection can be cleared, for example while items change; there is then no entry
            // to read.
            if (RotationComboBox.SelectedItem is null)
            {
                return;
            }

            // Every item is a ValueTextEntry<Rotation> because RotationEntries supplies them.
            var selectedEntry = (ValueTextEntry<Rotation>)RotationComboBox.SelectedItem;

            if (SharedState.Settings.Preview.Image.Rotation != selectedEntry.Value)
            {
                SharedState.Settings.Preview.Image.Rotation = selectedEntry.Value;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.Rotation = SharedState.Settings.Reset.Image.Rotation;
            SendSettingsUpdated();
        }

        /// <summary>
        /// Announces the change using the display text of the new rotation rather than the raw
        /// enum value.
        /// </summary>
        private void SendSettingsUpdated()
        {
            // Send new settings
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.RotatePanel_Label ?? "", SharedState.Settings.Preview.Image.Rotation.Text());
        }
    }
}
