/*
 * Runs the left-hand column of scan setup panels and keeps it in step with the shared settings and
 * action state. The constructor hands the child panels to the base class and hooks each
 * collapsible group header. When settings change, it picks which output groups show, toggles the
 * advanced area and the preset reset button, then re-runs auto-collapse. Resizes and header
 * toggles also re-run auto-collapse, which closes every group once the filler label has no height
 * left.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using JalvaRex.Dialogs;
using JalvaRex.Panels.Settings;
using JalvaRex.Panels.SettingGroups;
using JalvaRex.Properties;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Interaction logic for LeftPanel.xaml
    /// </summary>
    public partial class LeftPanel: BaseUpdatingPanel
    {
        public LeftPanel()
        {
            InitializeComponent();

            // Child panels handed to the base class through the overridden property; a panel
            // missing here is not part of the base class's updates.
            UpdatingChildren = new List<BaseUpdatingPanel>
            {
                ScannerPanel,
                OutputPanel,
                PresetPanel,
                BatchPanel,
                MultipagePanel,
                PreviewPanel,
                ActionPanel,

                DocumentGroupPanel,
                ScannerGroupPanel,
                FileGroupPanel,
                EmailGroupPanel,
                PrinterGroupPanel,
                ColorManagementGroupPanel,
                PresetSummaryGroupPanel,
            };

            // Headers that auto-collapse may uncheck; groups left out of this list are never
            // collapsed automatically.
            CollapsibleCheckboxes = new List<CheckBox>
            {
                DocumentGroupPanel.HeaderCheckBox,
                ScannerGroupPanel.HeaderCheckBox,
                FileGroupPanel.HeaderCheckBox,
                EmailGroupPanel.HeaderCheckBox,
                PrinterGroupPanel.HeaderCheckBox,
                ColorManagementGroupPanel.HeaderCheckBox,
                PresetSummaryGroupPanel.HeaderCheckBox,
            };

            // Called after both lists are built, because the subscription walks
            // CollapsibleCheckboxes.
            SubscribeToHeaderCheckedChanged();
        }

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; }
        protected List<CheckBox> CollapsibleCheckboxes { get; }

        public void UpdateState()
        {
            // The areas around ActionPanel are locked while an action runs; ActionPanel is not
            // disabled here and sets its own state instead.
            AboveActionPanel.IsEnabled = SharedState.ActionState == DataTypes.ActionState.Idle;
            BelowActionPanel.IsEnabled = SharedState.ActionState == DataTypes.ActionState.Idle;
            LeftOfActionPanel.IsEnabled = SharedState.ActionState == DataTypes.ActionState.Idle;
            ActionPanel.UpdateState();
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // File shows only the file group, Email shows the file and email groups together, and
            // Printer shows only the printer group.
            switch (SharedState.Settings.Scan.Output)
            {
                case DataTypes.OutputType.File:
                    FileGroupPanel.Visibility = Visibility.Visible;
                    EmailGroupPanel.Visibility = Visibility.Collapsed;
                    PrinterGroupPanel.Visibility = Visibility.Collapsed;
                    break;
                case DataTypes.OutputType.Email:
                    FileGroupPanel.Visibility = Visibility.Visible;
                    EmailGroupPanel.Visibility = Visibility.Visible;
                    PrinterGroupPanel.Visibility = Visibility.Collapsed;
                    break;
                case DataTypes.OutputType.Printer:
                    FileGroupPanel.Visibility = Visibility.Collapsed;
                    EmailGroupPanel.Visibility = Visibility.Collapsed;
                    PrinterGroupPanel.Visibility = Visibility.Visible;
                    break;
                default:
                    // An unrecognised output is logged and then falls through to the File layout,
                    // so the column still shows a group.
                    CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, $"Unknown output: {SharedState.Settings.Scan.Output}");
                    goto case DataTypes.OutputType.File;
            }

            AdvancedPanel.Visibility = SharedState.Settings.System.Layout == DataTypes.GuiLayout.Advanced
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Reset is offered only when the scan settings differ from the loaded preset.
            ResetPresetButton.IsEnabled = SharedState.Settings.IsPresetChanged();
            // Runs last, so collapsing measures the groups that are now visible.
            AutoCollapsePanels();
        }

        private void ResetPresetButton_Click(object sender, RoutedEventArgs e)
        {
            // Overwrites the scan settings with the preset, then broadcasts a ScanSetup update so
            // every panel re-reads them.
            SharedState.Settings.Preset.CopyPresetTo(SharedState.Settings.Scan);
            SharedState.Update.SendSettingsUpdated(DataTypes.Enums.UpdateType.ScanSetup);
        }

        private void SavePresetButton_Click(object sender, RoutedEventArgs e)
        {
            var savePresetWindow = new SavePresetDialog(SharedState, false)
            {
                Owner = Application.Current.MainWindow,
            };

            if (savePresetWindow.ShowDialog().Value)
            {
                // These three per-field flags are always cleared; only the group flags chosen in
                // the dialog decide what the saved preset holds.
                SharedState.Settings.Scan.ResolutionInPreset = false;
                SharedState.Settings.Scan.FolderInPreset = false;
                SharedState.Settings.Scan.FileTypeInPreset = false;

                SharedState.Settings.Scan.DocumentGroupInPreset = savePresetWindow.DocumentGroupInPreset;
                SharedState.Settings.Scan.ScannerGroupInPreset = savePresetWindow.ScannerGroupInPreset;
                SharedState.Settings.Scan.FileGroupInPreset = savePresetWindow.FileGroupInPreset;
                SharedState.Settings.Scan.EmailGroupInPreset = savePresetWindow.EmailGroupInPreset;
                SharedState.Settings.Scan.PrinterGroupInPreset = savePresetWindow.PrinterGroupInPreset;
                SharedState.Settings.Scan.ColorManagementGroupInPreset = savePresetWindow.ColorManagementGroupInPreset;

                // The flags must be set before this call so that the preset saved under the
                // entered name reflects the dialog's choices.
                SharedState.Settings.Scan.SerializeCustom(savePresetWindow.PresetName);
                // Copies the saved scan settings into Preset, so the baseline used by the reset
                // button matches what was just saved.
                SharedState.Settings.Scan.CopyPresetTo(SharedState.Settings.Preset);
                SharedState.Settings.System.Preset = savePresetWindow.PresetName;
                SharedState.Settings.System.Serialize();
                SharedState.Presets.ResetCustomPresets();
                SharedState.Update.SendSettingsUpdated(DataTypes.Enums.UpdateType.ScanSetup);
            }
        }

        private void SubscribeToHeaderCheckedChanged()
        {
            foreach (var checkBox in CollapsibleCheckboxes)
            {
                // Each lambda captures its own checkbox, because a foreach variable is fresh on
                // every iteration, so both events report the header that fired.
                checkBox.Checked += (_, __) => HeaderCheckedChanged(checkBox);
                checkBox.Unchecked += (_, __) => HeaderCheckedChanged(checkBox);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            AutoCollapsePanels();
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// Re-entry guard: setting IsChecked inside the handler raises Checked or Unchecked again.
        /// </summary>
        private bool inHeaderCheckedChanged;

        private void HeaderCheckedChanged(CheckBox checkBox)
        {
            if (inHeaderCheckedChanged)
                return;

            inHeaderCheckedChanged = true;
            try
            {
                // The user's choice is saved first, because AutoCollapsePanels may uncheck this
                // same box.
                var isChecked = checkBox.IsChecked ?? false;
                // Forces a layout pass so FillRemainingLabel.ActualHeight reflects the group that
                // was just opened or closed.
                this.UpdateLayout();
                AutoCollapsePanels();
                // Restores the clicked header. For example, opening the email group with no room
                // left collapses every group, then reopens only the email group.
                checkBox.IsChecked = isChecked;
            }
            finally
            {
                inHeaderCheckedChanged = false;
            }
        }

        private void AutoCollapsePanels()
        {
            // Skipped until shared state exists, so early size changes do nothing.
            if (!IsSharedStateInitialized)
                return;

            var remainingHeight = FillRemainingLabel.ActualHeight;
            // Exact zero test: any leftover filler height, however small, leaves every group as it
            // is.
            if (remainingHeight == 0)
            {
                foreach (var checkBox in CollapsibleCheckboxes)
                    checkBox.IsChecked = false;
            }
        }
    }
}
