using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace JalvaRex.Panels.Settings
{
    public partial class ColorSpacePanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ColorSpacePanel()
        {
            InitializeComponent();
            // The collection is assigned before DataContext, so the binding reads it filled.
            ColorSpaceEntries = EntryCollectionHelper.GetColorSpaceCollection();
            DataContext = this;
        }

        public ObservableCollection<ValueTextEntry<ColorSpace>> ColorSpaceEntries { get; }

        /// <summary>
        /// Syncs the selected colour space and greys out the panel whenever colour management is
        /// off.
        /// </summary>
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Guarded write so that setting SelectedValue from code does not trigger a second
            // update.
            if (!SharedState.Settings.Scan.ColorManagement.ColorSpace.Equals(ColorSpaceComboBox.SelectedValue))
            {
                ColorSpaceComboBox.SelectedValue = SharedState.Settings.Scan.ColorManagement.ColorSpace;
            }

            IsEnabled = SharedState.Settings.Scan.ColorManagement.Enabled;
            FormattingHelper.Update(ColorSpaceComboBox, false, false);
        }

        private void ColorSpaceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the update when the combo box merely reflects the stored colour space.
            if (!SharedState.Settings.Scan.ColorManagement.ColorSpace.Equals(ColorSpaceComboBox.SelectedValue))
            {
                SharedState.Settings.Scan.ColorManagement.ColorSpace = (ColorSpace)ColorSpaceComboBox.SelectedValue;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ColorSpacePanel_Label ?? "", SharedState.Settings.Scan.ColorManagement.ColorSpace.Text());
            }
        }
    }
}
