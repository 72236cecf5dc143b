/*
 * Keeps the preview checkbox and the shared scan setting in step in both directions. Settings
 * updates push the stored value into the checkbox, and checkbox changes write it back. Each side
 * writes only when the values differ, so a round trip ends after one step. Clicking the label
 * flips the checkbox while it is enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;

namespace JalvaRex.Panels.Settings
{

    /// <summary>
    /// Interaction logic for PreviewPanel.xaml
    /// </summary>
    public partial class PreviewPanel : BaseUpdatingPanel
    {

        /// <summary>
        /// Kept empty, since this panel holds no updating child panels.
        /// </summary>
        protected override sealed List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public PreviewPanel()
        {
            InitializeComponent();
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (PreviewCheckBox.IsChecked != SharedState.Settings.Scan.Scan.Preview)
                PreviewCheckBox.IsChecked = SharedState.Settings.Scan.Scan.Preview;

            // The preview step only exists for e-mail and printer output; file output always
            // writes straight to the file, so the option is hidden there.
            Visibility = SharedState.Settings.Scan.Output == OutputType.File ? Visibility.Collapsed : Visibility.Visible;
        }

        private void PreviewCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The comparison stops the write and the announcement when OnSettingsUpdated has just
            // set the box to the stored value.
            if (SharedState.Settings.Scan.Scan.Preview != PreviewCheckBox.IsChecked.Value)
            {
                SharedState.Settings.Scan.Scan.Preview = PreviewCheckBox.IsChecked.Value;
                // Sent as a scan-setup update. The value text comes from OnOffText of the new
                // setting.
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.PreviewPanel_Label ?? "", SharedState.Settings.Scan.Scan.Preview.OnOffText());
            }
        }

        private void PreviewLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A disabled checkbox is left unchanged, so the label cannot get round the disabled
            // state.
            if (PreviewCheckBox.IsEnabled)
                PreviewCheckBox.IsChecked = !PreviewCheckBox.IsChecked;
        }
    }
}
