/*
 * Shows the justification setting in a combo box bound to this panel's JustificationEntries. When
 * the shared settings change, OnSettingsUpdated copies the stored justification into the combo
 * box. A user selection writes the value back and broadcasts a ScanSetup update with the panel
 * label and the value's text. Both directions compare before writing, so a change made by one side
 * does not bounce back from the other.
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
    /// Interaction logic for JustificationPanel.xaml
    /// </summary>
    public partial class JustificationPanel : BaseUpdatingPanel
    {
        /// <summary>
        /// Empty, because this panel has no child panels to update.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public JustificationPanel()
        {
            InitializeComponent();
            // The collection is assigned before DataContext, so the binding reads it filled.
            JustificationEntries = EntryCollectionHelper.GetJustificationCollection();
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            // Only a real scanner with more than one load position lets the original be placed at
            // the center or at the side.
            Visibility = !SharedState.ScannerInterface.IsDemoScanner && SharedState.ScannerInterface.MultipleScanPositions ? Visibility.Visible : Visibility.Collapsed;

            // A null SelectedValue, with nothing selected yet, compares unequal, so the stored
            // value gets selected.
            if (!SharedState.Settings.Scan.Scan.Justification.Equals(JustificationComboBox.SelectedValue))
            {
                JustificationComboBox.SelectedValue = SharedState.Settings.Scan.Scan.Justification;
            }

            FormattingHelper.Update(JustificationComboBox, false, false);
        }

        public ObservableCollection<ValueTextEntry<Justification>> JustificationEntries { get; }

        private void JustificationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!SharedState.Settings.Scan.Scan.Justification.Equals(JustificationComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.Scan.Justification = (Justification)JustificationComboBox.SelectedValue;
                // The null-coalescing keeps the label argument a string even when the resource
                // lookup yields null.
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.JustificationPanel_Label ?? "", SharedState.Settings.Scan.Scan.Justification.Text());
            }
        }
    }
}
