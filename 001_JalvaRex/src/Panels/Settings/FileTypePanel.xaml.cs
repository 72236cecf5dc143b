/*
 * Keeps a file-type combo box and the shared scan settings in step. Settings updates push the
 * stored type into the box. A user selection is written back and broadcast with the panel label
 * and the type's display text. Comparing before each write keeps a selection made from settings
 * from being sent back as a new update.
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
    /// Interaction logic for FileTypePanel.xaml
    /// </summary>
    public partial class FileTypePanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public FileTypePanel()
        {
            InitializeComponent();
            // The entries are filled before DataContext is set, so the bindings see them on first
            // resolve.
            FileTypeEntries = EntryCollectionHelper.GetFileTypeCollection();
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            if (!SharedState.Settings.Scan.File.FileType.Equals(FileTypeComboBox.SelectedValue))
            {
                FileTypeComboBox.SelectedValue = SharedState.Settings.Scan.File.FileType;
            }

            FormattingHelper.Update(FileTypeComboBox, false, false);
        }

        public ObservableCollection<ValueTextEntry<FileType>> FileTypeEntries { get; }

        private void FileTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Assigning SelectedValue in OnSettingsUpdated raises this handler too, and the
            // equality check makes that case do nothing.
            if (!SharedState.Settings.Scan.File.FileType.Equals(FileTypeComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.File.FileType = (FileType)FileTypeComboBox.SelectedValue;
                // Listeners receive the panel label, or an empty string if the resource is
                // missing, plus the type's display text.
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.FileTypePanel_Label ?? "", SharedState.Settings.Scan.File.FileType.Text());
            }
        }
    }
}
