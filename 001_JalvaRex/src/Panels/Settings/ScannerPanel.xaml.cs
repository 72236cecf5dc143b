/*
 * Lists the available scanners in a combo box and switches the active scanner when the user picks
 * one. On each settings update the entries are rebuilt from the scanner interface: a search entry,
 * a separator, an optional no-scanner entry, then one entry per localized name valued by its
 * position. The selection is then restored from the saved scanner name. Choosing a scanner selects
 * it on the interface, stores its name, reapplies scanner-specific preset values and broadcasts an
 * update. Search and no-scanner use negative values so they are told apart from scanner positions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;
using JalvaRex.PropertyInterface;
using JalvaRex.PropertyInterface.ResultTypes;
using JalvaRex.Settings;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for ScannerPanel.xaml
    /// </summary>
    public partial class ScannerPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();
        /// <summary>
        /// Scanner rows hold their position in the name lists as value, and the extra rows hold
        /// SpecialEntry values.
        /// </summary>
        public ObservableCollection<ValueTextEntry<int>> ScannerEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

        public ScannerPanel()
        {
            InitializeComponent();
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            UpdateScannerEntries();
            SelectScannerEntry();

            FormattingHelper.Update(ScannerComboBox, false, !HasScanner);
        }

        public EnumerationResult<string> Scanners { get; set; }
        public string CurrentScanner { get; set; }

        /// <summary>
        /// This is true when at least one scanner lies at or past the first allowed index. For
        /// example, three hardcoded scanners with FirstAllowedScanner 1 give 3 - 1 = 2, so true,
        /// while one scanner with FirstAllowedScanner 1 gives 0, so false.
        /// </summary>
        private bool HasScanner => Scanners.Hardcoded.Count - SharedState.ScannerInterface.FirstAllowedScanner > 0;


        private void UpdateScannerEntries()
        {
            Scanners = SharedState.ScannerInterface.ScannerList;
            CurrentScanner = SharedState.ScannerInterface.ScannerName;
            // This must run after Scanners is fetched and before the entries are built, so the
            // renamed demo entry appears in the list.
            UpdateDemoScannerName();

            // The null item gives the combo box a separator between the search entry and the
            // scanner list.
            var entries = new List<ValueTextEntry<int>>
            {
                new ValueTextEntry<int> { Value = (int)SpecialEntry.Search, Text = Properties.Resources.ScannerPanel_SearchEntry },
                null
            };
            
            if (!HasScanner) // Should not happen if scanner provider is used correctly
            {
                // NoScanner has its own negative value, so it cannot collide with a scanner
                // position.
                entries.Add(new ValueTextEntry<int> { Value = (int)SpecialEntry.NoScanner, Text = Properties.Resources.ScannerPanel_NoScannerFound });
            }
            
            // Values are positions in Localized, and SelectScanner uses them to index Hardcoded,
            // so the two lists are expected to line up.
            for (int i = 0; i < Scanners.Localized.Count; i++)
            {
                entries.Add(new ValueTextEntry<int> { Value = i, Text = Scanners.Localized[i] });
            }

            ScannerEntries.SetRange(entries);
        }

        private void UpdateDemoScannerName()
        {
            // Only the first entry is checked. If it parses as the demo model, only its shown text
            // is replaced and Hardcoded keeps the real name.
            if (Scanners.Localized.Count > 0 && Scanners.Localized[0].ParseScannerModel() == ScannerModel.Demo)
            {
                Scanners.Localized[0] = Properties.Resources.ScannerPanel_DemoScanner;
            }
        }

        private void SelectScannerEntry()
        {
            if (!HasScanner)
            {
                Log.WriteLine(Log.Level.Warning, $"Scanners.Hardcoded.Count: { Scanners.Hardcoded.Count}");
                // This selects the no-scanner row that UpdateScannerEntries adds in the same case
                // and skips the index lookup.
                ScannerComboBox.SelectedValue = (int)SpecialEntry.NoScanner;
                return;
            }

            // The scanner saved in the scan settings is preferred, with the interface's current
            // scanner name as the fallback.
            int scannerIndex = Scanners.Hardcoded.IndexOf(SharedState.Settings.Scan.Scan.Name);
            if (scannerIndex < 0)
            {
                scannerIndex = Scanners.Hardcoded.IndexOf(CurrentScanner);
            }
            

            // Clamping keeps the index in the allowed range. For example, a not-found -1 with
            // FirstAllowedScanner 1 and four scanners becomes max(1, -1) = 1, then min(1, 3) = 1.
            scannerIndex = System.Math.Max(SharedState.ScannerInterface.FirstAllowedScanner, scannerIndex);
            scannerIndex = System.Math.Min(scannerIndex, Scanners.Hardcoded.Count - 1);

            // Assigning SelectedValue raises SelectionChanged, which runs the scanner switch, so
            // it is only done when the value differs.
            if (!scannerIndex.Equals(ScannerComboBox.SelectedValue))
            {
                ScannerComboBox.SelectedValue = scannerIndex;
            }
        }

        private async void ScannerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ScannerComboBox.SelectedValue != null)
            {
                int index = (int)ScannerComboBox.SelectedValue;

                switch (index)
                {
                    case (int)SpecialEntry.NoScanner:
                        // With no scanner, only an update with an empty value is sent and nothing
                        // is selected.
                        SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ScannerPanel_Label ?? "", "");
                        break;
                    case (int)SpecialEntry.Search:
                        // Search asks listeners to refresh the scanner list instead of selecting
                        // anything, and it is skipped when Events is null.
                        SharedState.Events?.SendRefreshScannersClicked(sender);
                        break;
                    // Position 0 is the only one UpdateDemoScannerName treats as the demo scanner,
                    // so picking it first sets AllowDemoScanner.
                    case 0:
                        SharedState.ScannerInterface.AllowDemoScanner = true;
                        await SelectScanner(index).ConfigureAwait(true);
                        break;
                    default:
                        await SelectScanner(index).ConfigureAwait(true);
                        break;
                }
            }
        }

        private async Task SelectScanner(int index)
        {
            // This guards against an index past the hardcoded list. Special negative values never
            // reach here because the switch catches them.
            if (index >= Scanners.Hardcoded.Count)
            {
                Log.WriteLine(Log.Level.Error, $"index: {index}, Scanners.Hardcoded.Count: {Scanners.Hardcoded.Count}");
                return;
            }

            string scanner = Scanners.Hardcoded[index];

            // The interface only switches when the name changes, but the steps below run every
            // time, so re-picking the current scanner still reapplies the preset.
            if (CurrentScanner != scanner)
            {
                // Resuming on the captured context keeps the settings writes and the broadcast
                // that follow on the UI thread.
                await SharedState.ScannerInterface.SelectScanner(scanner).ConfigureAwait(true);
            }

            SharedState.Settings.Scan.Scan.Name = scanner;

            // This finds the preset named in the system settings. If none matches, the scan
            // settings are left alone and only the name is stored and broadcast.
            TaskSettings preset = SharedState.Presets.Get().Where(x => x.PresetName == SharedState.Settings.System.Preset).FirstOrDefault();
            if (preset != null)
            {
                // Scanner-specific preset values are updated for the new scanner model first,
                // because the copy that follows takes them from the preset settings into the scan
                // settings.
                TaskSettings.UpdateScannerSpecific(preset, SharedState.Settings.Preset, SharedState.Settings.Scan, SharedState.ScannerInterface.Model);
                SharedState.Settings.Preset.CopyPresetTo(SharedState.Settings.Scan);
            }
            SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ScannerPanel_Label ?? "", scanner);
        }

        /// <summary>
        /// The values are negative so they never clash with scanner positions, which start at 0.
        /// </summary>
        private enum SpecialEntry
        {
            Search = -10,
            NoScanner = -20
        }
    }
}
