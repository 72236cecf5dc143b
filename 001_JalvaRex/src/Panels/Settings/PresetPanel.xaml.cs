/*
 * Lists the saved scan presets and applies the one the user picks to the shared settings. Each
 * settings update reloads the presets and drops color presets on a non-color scanner. It then
 * rebuilds the combo entries, reselects the stored preset, and passes whether the preset has been
 * changed to the formatting helper. Choosing a preset stores and serializes its name, copies the
 * preset into the preset and scan settings, and broadcasts a ScanSetup update. Choosing the Setup
 * entry opens the preset dialog instead.
 */
using CtxLog;
using JalvaRex.Dialogs;
using JalvaRex.DataTypes;
using JalvaRex.Settings;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaktionslogik für PresetPanel.xaml
    /// </summary>
    public partial class PresetPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();
        public ObservableCollection<ValueTextEntry<int>> PresetEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

        public PresetPanel()
        {
            InitializeComponent();
            DataContext = this;
        }

        private enum SpecialEntry
        {
            Setup = -10,
        }

        /// <summary>
        /// These are parallel lists: presetNames[i] is the name of presets[i], and entry value i
        /// indexes both.
        /// </summary>
        private List<TaskSettings> presets;
        private List<string> presetNames;

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            UpdatePresetEntries();
            SelectPresetEntry();
            var changed = SharedState.Settings.IsPresetChanged();
            FormattingHelper.UpdateSpecial(PresetLabel, changed);
            FormattingHelper.Update(PresetComboBox, changed);
        }

        private void UpdatePresetEntries()
        {
            presets = SharedState.Presets.Get();
            if (!SharedState.ScannerInterface.IsColorScanner)
            {
                // Non-color scanners only see presets whose color mode is outside the color group.
                presets = presets
                    .Where(x => !x.Image.ColorMode.IsColorGroup())
                    .ToList();
            }
            presetNames = presets
                .Select(x => x.PresetName)
                .ToList();
            // The Setup entry and a null placeholder come first, followed by one entry per preset
            // whose value is its list index.
            var entries  = new List<ValueTextEntry<int>>
            {
                new ValueTextEntry<int>
                {
                    Value = (int)SpecialEntry.Setup,
                    Text = Properties.Resources.List_SetupEntry,
                },
                null,
            };
            for (int i = 0; i < presets.Count; ++i)
            {
                entries.Add(new ValueTextEntry<int>
                {
                    Value = i,
                    Text = presets[i].PresetName,
                });
            }
            PresetEntries.SetRange(entries);
        }

        private void SelectPresetEntry()
        {
            // Falls back from the stored preset to the default photo preset that matches the
            // scanner's color capability, then to the first preset at index 0.
            int index = presetNames.IndexOf(SharedState.Settings.System.Preset);
            if (index < 0)
            {
                if (SharedState.ScannerInterface.IsColorScanner)
                {
                    index = presetNames.IndexOf(Properties.Resources.Preset_ColorPhoto);
                }
                else
                {
                    index = presetNames.IndexOf(Properties.Resources.Preset_GrayPhoto);
                }
            }
            index = Math.Max(0, index);
            if (!index.Equals(PresetComboBox.SelectedValue))
            {
                PresetComboBox.SelectedValue = index;
            }
        }

        /// <summary>
        /// Also handled when the drop-down closes, so picking the preset that is already selected
        /// copies its values into the scan settings again.
        /// </summary>
        private void PresetComboBox_DropDownClosed(object sender, EventArgs e)
        {
            OnSelection();
        }

        private void PresetComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            OnSelection();
        }

        /// <summary>
        /// Guards against re-entry: SelectPresetEntry inside OnSelection changes the selection, and
        /// that change raises SelectionChanged again.
        /// </summary>
        private bool inOnSelection = false;

        private void OnSelection()
        {
            if (PresetComboBox.SelectedValue == null)
            {
                return;
            }
            if (inOnSelection)
            {
                return;
            }
            inOnSelection = true;

            try
            {
                int index = (int)PresetComboBox.SelectedValue;

                if (index == (int)SpecialEntry.Setup)
                {
                    // A true dialog result sends a System update. Either way the stored preset is
                    // reselected, so the Setup entry does not stay selected.
                    if (new PresetDialog(SharedState)
                    {
                        Owner = Application.Current.MainWindow
                    }.ShowDialog() ?? false)
                    {
                        SharedState.Update.SendSettingsUpdated(UpdateType.System, "");
                    }
                    SelectPresetEntry();
                }
                else
                {
                    var preset = presets[index];
                    SharedState.Settings.System.Preset = preset.PresetName;
                    // System settings are serialized right after the preset name changes.
                    SharedState.Settings.System.Serialize();
                    preset.CopyPresetTo(SharedState.Settings.Preset);
                    // Tags are replaced with the scanner model before the copy into the scan
                    // settings, so the scan settings receive the replaced values.
                    SharedState.Settings.Preset.ReplaceTags(SharedState.ScannerInterface.Model);
                    SharedState.Settings.Preset.CopyPresetTo(SharedState.Settings.Scan);
                    SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.PresetPanel_Label ?? "", preset.PresetName);
                }
            }
            finally
            {
                inOnSelection = false;
            }
        }
    }
}
