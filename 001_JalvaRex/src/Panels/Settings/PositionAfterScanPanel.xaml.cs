/*
 * Lets the user choose what the scanner does after a scan, backed by the shared scan settings.
 * Each settings update hides the whole panel for the demo scanner, copies the stored choice into
 * the combo box and enables the box only when batch scanning is off. A user selection is written
 * to the settings and broadcast as a scan-setup update. Comparing before each write keeps the two
 * directions from feeding each other.
 */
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
    /// Interaction logic for PositionAfterScanPanel.xaml
    /// </summary>
    public partial class PositionAfterScanPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public PositionAfterScanPanel()
        {
            InitializeComponent();
            // The entries are assigned before DataContext so the initial binding finds them.
            PositionAfterScanEntries = EntryCollectionHelper.GetPositionAfterScanCollection();
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            // The whole panel, not just the combo box, collapses while the demo scanner is in use.
            Visibility = SharedState.ScannerInterface.IsDemoScanner ? Visibility.Collapsed : Visibility.Visible;

            if (!SharedState.Settings.Scan.Scan.PositionAfterScan.Equals(PositionAfterScanComboBox.SelectedValue))
            {
                PositionAfterScanComboBox.SelectedValue = SharedState.Settings.Scan.Scan.PositionAfterScan;
            }
            // In batch mode the box still shows the stored value but cannot be changed.
            PositionAfterScanComboBox.IsEnabled = !SharedState.Settings.Scan.Scan.Batch;

            FormattingHelper.Update(PositionAfterScanComboBox, false, false);
        }

        public ObservableCollection<ValueTextEntry<PositionAfterScan>> PositionAfterScanEntries { get; }

        private void PositionAfterScanComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This also fires when OnSettingsUpdated sets SelectedValue, and the equality check
            // keeps that from sending an update.
            if (!SharedState.Settings.Scan.Scan.PositionAfterScan.Equals(PositionAfterScanComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.Scan.PositionAfterScan = (PositionAfterScan)PositionAfterScanComboBox.SelectedValue;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.PositionAfterScanPanel_Label ?? "", SharedState.Settings.Scan.Scan.PositionAfterScan.Text());
            }
        }
    }
}
