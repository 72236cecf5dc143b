/*
 * Keeps the batch check box and the shared batch handler in step with the stored Batch scan
 * setting. A settings refresh copies the flag into the check box. It turns the batch handler on
 * only when the scanner reports batch support and the flag is set, and it disables the panel when
 * that support is missing. A user toggle writes the flag back and sends a ScanSetup update with an
 * on/off text.
 */
namespace JalvaRex.Panels.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using ExtensionMethods;

    using DataTypes.Enums;

    using Properties;

    /// <summary>
    ///     BatchPanel.xaml
    /// </summary>
    public partial class BatchPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public BatchPanel()
        {
            InitializeComponent();
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (BatchCheckBox.IsChecked != SharedState.Settings.Scan.Scan.Batch)
            {
                BatchCheckBox.IsChecked = SharedState.Settings.Scan.Scan.Batch;
            }

            bool batchSupported = SharedState.ScannerInterface.BatchSupported;
            // Example: Batch stored as true on a scanner without batch support leaves the check
            // box ticked, the handler off and the panel disabled.
            bool batchChecked = batchSupported && SharedState.Settings.Scan.Scan.Batch;
            if (SharedState.BatchHandler.Enabled != batchChecked)
            {
                SharedState.BatchHandler.Enabled = batchChecked;
            }

            IsEnabled = batchSupported;
        }

        private void BatchCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // This equality check stops a second update when a refresh sets the box to the value
            // already stored.
            if (SharedState.Settings.Scan.Scan.Batch != BatchCheckBox.IsChecked.Value)
            {
                SharedState.Settings.Scan.Scan.Batch = BatchCheckBox.IsChecked.Value;
                SharedState.Update.SendSettingsUpdated(
                    UpdateType.ScanSetup,
                    Properties.Resources.BatchPanel_Label ?? "",
                    SharedState.Settings.Scan.Scan.Batch.OnOffText());
            }
        }

        private void BatchLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (BatchCheckBox.IsEnabled)
            {
                // Clicking the label toggles the box only while it is enabled, so on a scanner
                // without batch support the label cannot flip it.
                BatchCheckBox.IsChecked = !BatchCheckBox.IsChecked;
            }
        }
    }
}
