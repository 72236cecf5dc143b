/*
 * Keeps the anti-aliasing checkbox and the scan setting in step both ways. On a settings update,
 * the box is set from the setting, and the panel is collapsed for a demo scanner. A user toggle
 * writes the setting back and announces it as a scan-setup change.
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
    /// Interaction logic for AntiAliasingPanel.xaml
    /// </summary>
    public partial class AntiAliasingPanel : BaseUpdatingPanel
    {
        protected override sealed List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public AntiAliasingPanel()
        {
            InitializeComponent();
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // The box is written only when it differs from the setting. The change handler also
            // compares, so a write made here is not sent back as a new update.
            if (AntiAliasingCheckBox.IsChecked != SharedState.Settings.Scan.Scan.AntiAliasing)
                AntiAliasingCheckBox.IsChecked = SharedState.Settings.Scan.Scan.AntiAliasing;

            Visibility = SharedState.ScannerInterface.IsDemoScanner ? Visibility.Collapsed : Visibility.Visible;

            FormattingHelper.Update(AntiAliasingCheckBox, false);
        }

        private void AntiAliasingCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // This comparison stops a box change made by OnSettingsUpdated from raising another
            // settings update.
            if (SharedState.Settings.Scan.Scan.AntiAliasing != AntiAliasingCheckBox.IsChecked.Value)
            {
                SharedState.Settings.Scan.Scan.AntiAliasing = AntiAliasingCheckBox.IsChecked.Value;
                // The label falls back to an empty string when the resource is null. The value
                // sent is the on/off text of the new setting.
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.AntiAliasingPanel_Label ?? "", SharedState.Settings.Scan.Scan.AntiAliasing.OnOffText());
            }
        }
    }
}
