/*
 * Ties one check box to the scan color management enabled flag. Ticking or unticking it writes the
 * flag and broadcasts a ScanSetup update with a yes/no text. OnSettingsUpdated copies the stored
 * flag back into the box.
 */
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
    public partial class ColorManagementPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ColorManagementPanel()
        {
            InitializeComponent();
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (EnableColorManagementCheckBox.IsChecked != SharedState.Settings.Scan.ColorManagement.Enabled)
            {
                EnableColorManagementCheckBox.IsChecked = SharedState.Settings.Scan.ColorManagement.Enabled;
            }

            FormattingHelper.Update(EnableColorManagementCheckBox, false);
        }

        private void EnableColorManagementCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so a null state counts as a change and is stored as false
            // through GetValueOrDefault. Once OnSettingsUpdated has set the box, the values match
            // and nothing is sent.
            if (SharedState.Settings.Scan.ColorManagement.Enabled != EnableColorManagementCheckBox.IsChecked)
            {
                SharedState.Settings.Scan.ColorManagement.Enabled = EnableColorManagementCheckBox.IsChecked.GetValueOrDefault();
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ColorManagementPanel_Label ?? "", SharedState.Settings.Scan.ColorManagement.Enabled.YesNoText());
            }
        }
    }
}
