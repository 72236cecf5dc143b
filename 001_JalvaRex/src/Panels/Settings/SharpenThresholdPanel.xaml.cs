/*
 * Binds the preview image's integer sharpen threshold to a slider and a text box. Input from the
 * slider, from focus loss, or from the typing assistant's timeout goes through
 * UpdateSharedSharpenThreshold. That method writes
 * SharedState.Settings.Preview.Image.SharpenThreshold and sends a CurrentImage update only on a
 * real change. The settings-updated hook pushes the shared value back into both controls. A reset
 * button appears while the value differs from the reset settings and restores it.
 */
using GS.Logic.OS;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for SharpenThresholdPanel.xaml
    /// </summary>
    public partial class SharpenThresholdPanel : BaseUpdatingPanel
    {
        private readonly TypingAssistant typingAssistant;

        #region Constructors
        public SharpenThresholdPanel()
        {
            InitializeComponent();

            // The slider spans the limits in SettingsHelper, moving 1 per arrow key and 10 per
            // page key.
            SharpenThresholdSlider.Minimum = SettingsHelper.SharpenThresholdMin;
            SharpenThresholdSlider.Maximum = SettingsHelper.SharpenThresholdMax;
            SharpenThresholdSlider.TickFrequency = 1;
            SharpenThresholdSlider.SmallChange = 1;
            SharpenThresholdSlider.LargeChange = 10;

            // The typing assistant's timeout commits typed text without waiting for focus to leave
            // the box.
            typingAssistant = new TypingAssistant(SharpenThresholdTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }
        #endregion Constructors

        #region Base Updating Class Overrides
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Integers format without decimals, e.g. 10 shows as "10".
            string sharpenThreshold = SharedState.Settings.Preview.Image.SharpenThreshold.ToString(Culture.UICulture);
            if (SharpenThresholdTextBox.Text != sharpenThreshold)
            {
                SharpenThresholdTextBox.Text = sharpenThreshold;
            }

            // Slider values are doubles, and the cast truncates, so 12.7 compares as 12. Setting
            // Value raises ValueChanged, but the update guard sends nothing because the shared
            // value already matches.
            if ((int)SharpenThresholdSlider.Value != SharedState.Settings.Preview.Image.SharpenThreshold)
            {
                SharpenThresholdSlider.Value = SharedState.Settings.Preview.Image.SharpenThreshold;
            }

            bool isSharpenThresholdChanged = SharedState.Settings.Preview.Image.SharpenThreshold != SharedState.Settings.Reset.Image.SharpenThreshold;
            // The reset button and the changed-state formatting both follow whether the preview
            // value differs from the reset value.
            ResetButton.Visibility = isSharpenThresholdChanged ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(SharpenThresholdLabel, isSharpenThresholdChanged);
            FormattingHelper.Update(SharpenThresholdTextBox, isSharpenThresholdChanged, false);
        }
        #endregion Base Updating Class Overrides

        #region Event Handlers
        private void SharpenThresholdTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Characters rejected by IsUIntInput are marked handled and never reach the text box.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // LostFocus ignores its arguments, so null is passed.
            SharpenThresholdTextBox_LostFocus(sender, null);
        }

        private void SharpenThresholdTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedSharpenThreshold(SettingsHelper.ParseSharpenThreshold(SharpenThresholdTextBox.Text));
        }

        private void SharpenThresholdSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A fractional slider position is truncated, e.g. 12.7 is stored as 12.
            UpdateSharedSharpenThreshold((int)SharpenThresholdSlider.Value);
        }

        /// <summary>
        /// Updates the shared sharpenThreshold
        /// </summary>
        /// <param name="threshold"></param>
        private void UpdateSharedSharpenThreshold(int threshold)
        {
            // Without this equality check, the slider refresh in OnSettingsUpdated would send a
            // fresh update every time.
            if (SharedState.Settings.Preview.Image.SharpenThreshold != threshold)
            {
                SharedState.Settings.Preview.Image.SharpenThreshold = threshold;
                SendSettingsUpdated();
            }

        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Reset always sends an update, even if the threshold was already at its reset value.
            SharedState.Settings.Preview.Image.SharpenThreshold = SharedState.Settings.Reset.Image.SharpenThreshold;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // The threshold goes out as a plain integer string next to a label built from two
            // resource strings.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ImageEnhanceGroupPanel_SharpenLabel + " : " + Properties.Resources.SharpenThresholdPanel_Label,
                string.Format("{0}", SharedState.Settings.Preview.Image.SharpenThreshold));

        }
        #endregion Event Handlers
    }
}
