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
    /// Interaction logic for TiffBwCompressionPanel.xaml
    /// </summary>
    public partial class TiffBwCompressionPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public TiffBwCompressionPanel()
        {
            InitializeComponent();
            // The collection is assigned before DataContext, so the binding reads it filled.
            TiffBwCompressionEntries = EntryCollectionHelper.GetTiffBwCompressionCollection();
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            // Each file type keeps its own compression, so only the TIFF one is shown, and only
            // while TIFF is the chosen file type and the scan is written in black and white.
            Visibility = SharedState.Settings.Scan.File.FileType == FileType.Tiff && SharedState.Settings.Scan.Image.ColorMode.IsBwGroup() ? Visibility.Visible : Visibility.Collapsed;

            // SelectedValue is set only when it differs, so OnSettingsUpdated does not fire the
            // selection handler again.
            if (!SharedState.Settings.Scan.File.TiffBwCompression.Equals(TiffBwCompressionComboBox.SelectedValue))
            {
                TiffBwCompressionComboBox.SelectedValue = SharedState.Settings.Scan.File.TiffBwCompression;
            }

            FormattingHelper.Update(TiffBwCompressionComboBox, false, false);
        }

        public ObservableCollection<ValueTextEntry<TiffBwCompression>> TiffBwCompressionEntries { get; }

        private void TiffBwCompressionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler runs for both user and programmatic changes; the comparison sends an
            // update only on a real change.
            if (!SharedState.Settings.Scan.File.TiffBwCompression.Equals(TiffBwCompressionComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.File.TiffBwCompression = (TiffBwCompression)TiffBwCompressionComboBox.SelectedValue;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.TiffBwCompressionPanel_Label ?? "", SharedState.Settings.Scan.File.TiffBwCompression.Text());
            }
        }
    }
}
