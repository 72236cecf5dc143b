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
    /// Interaction logic for DwfBwCompressionPanel.xaml
    /// </summary>
    public partial class DwfBwCompressionPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public DwfBwCompressionPanel()
        {
            InitializeComponent();
            // The collection is assigned before DataContext, so the binding reads it filled.
            DwfBwCompressionEntries = EntryCollectionHelper.GetDwfBwCompressionCollection();
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            // Each file type keeps its own compression, so only the DWF one is shown, and only
            // while DWF is the chosen file type and the scan is written in black and white.
            Visibility = SharedState.Settings.Scan.File.FileType == FileType.Dwf && SharedState.Settings.Scan.Image.ColorMode.IsBwGroup() ? Visibility.Visible : Visibility.Collapsed;

            // SelectedValue is set only when it differs, so OnSettingsUpdated does not fire the
            // selection handler again.
            if (!SharedState.Settings.Scan.File.DwfBwCompression.Equals(DwfBwCompressionComboBox.SelectedValue))
            {
                DwfBwCompressionComboBox.SelectedValue = SharedState.Settings.Scan.File.DwfBwCompression;
            }

            FormattingHelper.Update(DwfBwCompressionComboBox, false, false);
        }

        public ObservableCollection<ValueTextEntry<DwfBwCompression>> DwfBwCompressionEntries { get; }

        private void DwfBwCompressionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler runs for both user and programmatic changes; the comparison sends an
            // update only on a real change.
            if (!SharedState.Settings.Scan.File.DwfBwCompression.Equals(DwfBwCompressionComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.File.DwfBwCompression = (DwfBwCompression)DwfBwCompressionComboBox.SelectedValue;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.DwfBwCompressionPanel_Label ?? "", SharedState.Settings.Scan.File.DwfBwCompression.Text());
            }
        }
    }
}
