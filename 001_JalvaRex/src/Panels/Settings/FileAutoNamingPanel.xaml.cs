/*
 * Keeps a combo box of auto-naming choices in step with the shared scan settings in both
 * directions. When settings change, OnSettingsUpdated copies the stored value into the combo box.
 * When the user picks an entry, the selection handler writes it back and broadcasts a settings
 * update. Both sides compare before writing, so a change made from settings is not sent back as a
 * second update.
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
    /// Interaction logic for FileAutoNamingPanel.xaml
    /// </summary>
    public partial class FileAutoNamingPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public FileAutoNamingPanel()
        {
            InitializeComponent();
            // The entries are assigned before DataContext is set, so the XAML bindings already
            // find them when they first resolve.
            AutoNamingEntries = EntryCollectionHelper.GetAutoNamingCollection();
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            if (!SharedState.Settings.Scan.File.AutoNaming.Equals(AutoNamingComboBox.SelectedValue))
            {
                AutoNamingComboBox.SelectedValue = SharedState.Settings.Scan.File.AutoNaming;
            }

            FormattingHelper.Update(AutoNamingComboBox, false, false);
        }

        public ObservableCollection<ValueTextEntry<AutoNaming>> AutoNamingEntries { get; }

        private void AutoNamingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedValue in OnSettingsUpdated also raises this event, and the
            // comparison turns that case into a no-op.
            if (!SharedState.Settings.Scan.File.AutoNaming.Equals(AutoNamingComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.File.AutoNaming = (AutoNaming)AutoNamingComboBox.SelectedValue;
                // The update carries the panel label, or an empty string if the resource is
                // missing, and the display text of the new value.
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.FileAutoNamingPanel_Label ?? "", SharedState.Settings.Scan.File.AutoNaming.Text());
            }
        }
    }
}
