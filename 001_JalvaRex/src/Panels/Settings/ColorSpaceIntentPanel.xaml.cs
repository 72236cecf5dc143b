/*
 * Picks the color space intent used by scan color management from a combo box filled by
 * EntryCollectionHelper. A new selection is written to SharedState.Settings.Scan.ColorManagement
 * and broadcast as a ScanSetup update with the intent's text. OnSettingsUpdated copies the stored
 * intent back and enables the panel only while color management is on.
 */
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
    public partial class ColorSpaceIntentPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ColorSpaceIntentPanel()
        {
            InitializeComponent();
            // The collection is assigned before DataContext so the bindings find it filled.
            ColorSpaceIntentEntries = EntryCollectionHelper.GetColorSpaceIntentCollection();
            DataContext = this;
        }

        public ObservableCollection<ValueTextEntry<ColorSpaceIntent>> ColorSpaceIntentEntries { get; }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (!SharedState.Settings.Scan.ColorManagement.ColorSpaceIntent.Equals(ColorSpaceIntentComboBox.SelectedValue))
            {
                ColorSpaceIntentComboBox.SelectedValue = SharedState.Settings.Scan.ColorManagement.ColorSpaceIntent;
            }

            // While color management is off, the whole panel is disabled; the stored intent is
            // kept but cannot be edited.
            IsEnabled = SharedState.Settings.Scan.ColorManagement.Enabled;
            FormattingHelper.Update(ColorSpaceIntentComboBox, false, false);
        }

        private void ColorSpaceIntentComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This guard stops a resend when OnSettingsUpdated's own assignment to SelectedValue
            // triggers this handler.
            if (!SharedState.Settings.Scan.ColorManagement.ColorSpaceIntent.Equals(ColorSpaceIntentComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.ColorManagement.ColorSpaceIntent = (ColorSpaceIntent)ColorSpaceIntentComboBox.SelectedValue;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ColorSpaceIntentPanel_Label ?? "", SharedState.Settings.Scan.ColorManagement.ColorSpaceIntent.Text());
            }
        }
    }
}
