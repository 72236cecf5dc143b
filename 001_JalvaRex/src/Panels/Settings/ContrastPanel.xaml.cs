/*
 * Mirrors the brightness editor for contrast: the slider and the text box both feed
 * UpdateSharedContrast, which writes SharedState.Settings.Preview.Image.Contrast and broadcasts
 * the change only when the value actually differs. OnSettingsUpdated pushes the shared value back
 * into the controls, hides the panel outside colour-group modes, and shows the reset button and
 * changed formatting while the value differs from the reset settings. The guarded writes on both
 * sides keep the slider and the text box from re-sending each other's updates.
 */
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for ContrastPanel.xaml
    /// </summary>
    public partial class ContrastPanel : BaseUpdatingPanel
    {
        readonly TypingAssistant typingAssistant;

        /// <summary>
        /// This panel has no nested updating panels.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ContrastPanel()
        {
            InitializeComponent();

            ContrastSlider.Minimum = SettingsHelper.ContrastMin;
            ContrastSlider.Maximum = SettingsHelper.ContrastMax;
            ContrastSlider.TickFrequency = 1;
            ContrastSlider.SmallChange = 1;
            // Keyboard steps are kept integral to match the int contrast setting.
            ContrastSlider.LargeChange = 10;

            // Create typing assistant
            typingAssistant = new TypingAssistant(ContrastTextBox);
            // The timeout handler commits typed text without waiting for focus to leave the box.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Update values

            var contrast = SharedState.Settings.Preview.Image.Contrast.ToString(GS.Logic.OS.Culture.UICulture);
            // Assigning Text only on a mismatch avoids replacing what the user is typing when the
            // value already agrees.
            if (ContrastTextBox.Text != contrast)
            {
                ContrastTextBox.Text = contrast;
            }

            // The comparison is made on the truncated slider value, so a slider at 7.6 counts as
            // equal to a contrast of 7.
            if ((int)ContrastSlider.Value != SharedState.Settings.Preview.Image.Contrast)
            {
                ContrastSlider.Value = SharedState.Settings.Preview.Image.Contrast;
            }

            Visibility = SharedState.Settings.Preview.Image.ColorMode.IsColorGroup() ? Visibility.Visible : Visibility.Collapsed;

            // Compared against the reset settings, not against the previous preview value.
            var changed = SharedState.Settings.Preview.Image.Contrast != SharedState.Settings.Reset.Image.Contrast;

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

            Helpers.FormattingHelper.Update(ContrastLabel, changed);
            Helpers.FormattingHelper.Update(ContrastTextBox, changed);
        }

        private void ContrastTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Routes through the lost-focus handler; its event args are unused, so null is passed.
            ContrastTextBox_LostFocus(sender, null);
        }

        private void ContrastTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedContrast(SettingsHelper.ParseContrast(ContrastTextBox.Text));
        }

        private void ContrastSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Fractional slider positions are truncated toward zero before being stored.
            UpdateSharedContrast((int)ContrastSlider.Value);
        }

        private void UpdateSharedContrast(int contrast)
        {
            // Without this check, the slider write in OnSettingsUpdated would raise ValueChanged
            // and broadcast the same value again.
            if (SharedState.Settings.Preview.Image.Contrast != contrast)
            {
                SharedState.Settings.Preview.Image.Contrast = contrast;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.Contrast = SharedState.Settings.Reset.Image.Contrast;
            // Always broadcasts, even if contrast already matched the reset value.
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // Send new settings
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ContrastPanel_Label ?? "", $"{SharedState.Settings.Preview.Image.Contrast}");
        }
    }
}
