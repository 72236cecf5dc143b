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
    /// Interaction logic for TiffCompressionPanel.xaml
    /// </summary>
    public partial class TiffCompressionPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public TiffCompressionPanel()
        {
            InitializeComponent();
            // The collection is assigned before DataContext, so the binding reads it filled.
            TiffCompressionEntries = EntryCollectionHelper.GetTiffCompressionCollection();
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            // Each file type keeps its own compression, so only the TIFF one is shown, and only
            // while TIFF is the chosen file type and the scan is written in colour or grey.
            Visibility = SharedState.Settings.Scan.File.FileType == FileType.Tiff && !SharedState.Settings.Scan.Image.ColorMode.IsBwGroup() ? Visibility.Visible : Visibility.Collapsed;

            // SelectedValue is set only when it differs, so OnSettingsUpdated does not fire the
            // selection handler again.
            if (!SharedState.Settings.Scan.File.TiffCompression.Equals(TiffCompressionComboBox.SelectedValue))
            {
                TiffCompressionComboBox.SelectedValue = SharedState.Settings.Scan.File.TiffCompression;
            }

            FormattingHelper.Update(TiffCompressionComboBox, false, false);
        }

        public ObservableCollection<ValueTextEntry<TiffCompression>> TiffCompressionEntries { get; }

        private void TiffCompressionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler runs for both user and programmatic changes; the comparison sends an
            // update only on a real change.
            if (!SharedState.Settings.Scan.File.TiffCompression.Equals(TiffCompressionComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.File.TiffCompression = (TiffCompression)TiffCompressionComboBox.SelectedValue;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.TiffCompressionPanel_Label ?? "", SharedState.Settings.Scan.File.TiffCompression.Text());
            }
        }
    }
}
