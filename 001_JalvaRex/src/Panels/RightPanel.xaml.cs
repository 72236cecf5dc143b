/*
 * Runs the right-hand column of image adjustment panels. It enables the column only while idle and
 * holding data. It compares preview image settings with the reset and scan settings to enable its
 * buttons, and copies checked preview settings into the next scan. Header toggles and resizes use
 * the same collapse-when-full logic as the left column.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using JalvaRex.ExtensionMethods;
using JalvaRex.Panels.Settings;
using JalvaRex.Panels.SettingGroups;
using JalvaRex.Properties;
using Size = System.Drawing.Size;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Interaction logic for RightPanel.xaml
    /// </summary>
    public partial class RightPanel: BaseUpdatingPanel
    {
        public RightPanel()
        {
            InitializeComponent();

            UpdatingChildren = new List<BaseUpdatingPanel>
            {
                HistoryPanel,
                ImageTransformGroupPanel,
                ImageEnhanceGroupPanel,
                ImageColorGroupPanel,
                NavigatorPanel
            };

            CollapsibleCheckboxes = new List<CheckBox>
            {
                ImageTransformGroupPanel.HeaderCheckBox,
                ImageEnhanceGroupPanel.HeaderCheckBox,
                ImageColorGroupPanel.HeaderCheckBox,
            };

            SubscribeToHeaderCheckedChanged();
        }

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; }
        protected List<CheckBox> CollapsibleCheckboxes { get; }

        public void UpdateState()
        {
            // An empty data size means nothing is loaded, so there is nothing to adjust.
            var isEmpty = SharedState.GetDataSize().IsEmpty;
            IsEnabled = SharedState.ActionState == DataTypes.ActionState.Idle && !isEmpty;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Reset is active only when the preview image settings differ from the reset snapshot.
            ResetSettingsButton.IsEnabled = !SharedState.Settings.Preview.Image.Equals(SharedState.Settings.Reset.Image);
            // Only the preset parameters are compared, so differences outside them leave this
            // button disabled.
            ApplyToNextScanButton.IsEnabled = !SharedState.Settings.Preview.Image.EqualsPresetParameters(SharedState.Settings.Scan.Image);
        }

        private void ApplyToNextScanButton_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckInvalidSettings())
                return;

            // A clone is assigned rather than the preview instance itself, so the scan settings
            // and the preview settings are separate objects.
            SharedState.Settings.Scan.Image = (JalvaRex.Settings.ImageSettings)SharedState.Settings.Preview.Image.Clone();
            SharedState.Update.SendSettingsUpdated(DataTypes.Enums.UpdateType.ScanSetup);
        }

        private void ResetSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Update.Reset();
        }

        private bool CheckInvalidSettings()
        {
            // A colour-group mode is refused when the scanner cannot scan in colour; the message
            // is shown and nothing is applied.
            if (!SharedState.ScannerInterface.IsColorScanner && SharedState.Settings.Preview.Image.ColorMode.IsColorGroup())
            {
                StyledMessageBox.Show(Properties.Resources.RightPanel_ColorNotAllowedText, Properties.Resources.RightPanel_InvalidSetting);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Guards HeaderCheckedChanged against the Checked or Unchecked event that its own
        /// IsChecked assignment raises.
        /// </summary>
        private bool inHeaderCheckedChanged;

        private void SubscribeToHeaderCheckedChanged()
        {
            foreach (var checkBox in CollapsibleCheckboxes)
            {
                checkBox.Checked += (_, __) => HeaderCheckedChanged(checkBox);
                checkBox.Unchecked += (_, __) => HeaderCheckedChanged(checkBox);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            AutoCollapsePanels();
            base.OnRenderSizeChanged(sizeInfo);
        }

        private void HeaderCheckedChanged(CheckBox checkBox)
        {
            if (inHeaderCheckedChanged)
                return;

            inHeaderCheckedChanged = true;
            try
            {
                // The state is saved, the layout is refreshed and collapsing runs, then the
                // clicked header's state is restored, so only that group stays open when space
                // runs out.
                var isChecked = checkBox.IsChecked ?? false;
                this.UpdateLayout();
                AutoCollapsePanels();
                checkBox.IsChecked = isChecked;
            }
            finally
            {
                inHeaderCheckedChanged = false;
            }
        }

        private void AutoCollapsePanels()
        {
            if (!IsSharedStateInitialized)
                return;

            var remainingHeight = FillRemainingLabel.ActualHeight;
            // An exact zero filler height means the column is full, so every image group header is
            // unchecked.
            if (remainingHeight == 0)
            {
                foreach (var checkBox in CollapsibleCheckboxes)
                    checkBox.IsChecked = false;
            }
        }
    }
}
