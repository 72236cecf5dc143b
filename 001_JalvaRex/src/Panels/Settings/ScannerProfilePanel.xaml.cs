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
    public partial class ScannerProfilePanel : BaseUpdatingPanel
    {
        /// <summary>
        /// Negative values keep these entries apart from profile indices, which start at 0.
        /// </summary>
        private enum SpecialEntry
        {
            Auto = -10,
            Stored = -20
        }

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ScannerProfilePanel()
        {
            InitializeComponent();
            DataContext = this;
        }

        public ObservableCollection<ValueTextEntry<int>> ScannerProfileEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

        /// <summary>
        /// Profiles of the current scanner from the last rebuild; a combo value of 0 or more is an
        /// index into it.
        /// </summary>
        private List<ValueTextEntry<string>> IccProfiles { get; set; } = new List<ValueTextEntry<string>>();

        /// <summary>
        /// Rebuilds the list from the scanner's profiles, selects the stored choice and greys out
        /// the panel whenever colour management is off.
        /// </summary>
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            UpdateScannerProfileEntries();
            SelectScannerProfile();

            IsEnabled = SharedState.Settings.Scan.ColorManagement.Enabled;
            FormattingHelper.Update(ScannerProfileComboBox, false, false);
        }

        private void UpdateScannerProfileEntries()
        {
            // The profiles depend on the selected scanner, so they are fetched again on every
            // update.
            IccProfiles = SharedState.ScannerInterface.IccProfiles;

            var entries = new List<ValueTextEntry<int>>
            {
                new ValueTextEntry<int> { Value = (int)SpecialEntry.Auto, Text = Properties.Resources.List_AutoEntry },
                null
            };
            for (int i = 0; i < IccProfiles.Count; i++)
            {
                entries.Add(new ValueTextEntry<int> { Value = i, Text = IccProfiles[i].Text });
            }

            // A manually chosen profile that this scanner does not list is still shown, with its
            // stored value as text, the same way the preset summary shows it.
            var colorManagement = SharedState.Settings.Scan.ColorManagement;
            if (!colorManagement.AutoScannerProfile && FindProfile(colorManagement.ScannerProfile) < 0)
            {
                entries.Add(new ValueTextEntry<int> { Value = (int)SpecialEntry.Stored, Text = colorManagement.ScannerProfile });
            }

            ScannerProfileEntries.SetRange(entries);
        }

        private int FindProfile(string profile)
        {
            return IccProfiles.FindIndex(x => x.Value == profile);
        }

        private void SelectScannerProfile()
        {
            var colorManagement = SharedState.Settings.Scan.ColorManagement;
            int selected = colorManagement.AutoScannerProfile ? (int)SpecialEntry.Auto : FindProfile(colorManagement.ScannerProfile);
            if (selected < 0 && !colorManagement.AutoScannerProfile)
            {
                selected = (int)SpecialEntry.Stored;
            }

            // Guarded write so that setting SelectedValue from code does not trigger a second
            // update.
            if (!selected.Equals(ScannerProfileComboBox.SelectedValue))
            {
                ScannerProfileComboBox.SelectedValue = selected;
            }
        }

        private void ScannerProfileComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is null while the items are being replaced; ignore it.
            if (ScannerProfileComboBox.SelectedValue == null)
            {
                return;
            }

            var colorManagement = SharedState.Settings.Scan.ColorManagement;
            switch ((int)ScannerProfileComboBox.SelectedValue)
            {
                case (int)SpecialEntry.Auto:
                    if (!colorManagement.AutoScannerProfile)
                    {
                        colorManagement.AutoScannerProfile = true;
                        SendSettingsUpdated();
                    }
                    break;
                case (int)SpecialEntry.Stored:
                    // The stored profile is already the current choice, so there is nothing to
                    // write.
                    break;
                default:
                    string profile = IccProfiles[(int)ScannerProfileComboBox.SelectedValue].Value;
                    if (colorManagement.AutoScannerProfile || colorManagement.ScannerProfile != profile)
                    {
                        colorManagement.AutoScannerProfile = false;
                        colorManagement.ScannerProfile = profile;
                        SendSettingsUpdated();
                    }
                    break;
            }
        }

        private void SendSettingsUpdated()
        {
            // The shown name of the selected entry is sent as the value of the update. It is read
            // from the entry, because the combo text still holds the old one while
            // SelectionChanged runs.
            var entry = (ValueTextEntry<int>)ScannerProfileComboBox.SelectedItem;
            SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ScannerProfilePanel_Label ?? "", entry.Text);
        }
    }
}
