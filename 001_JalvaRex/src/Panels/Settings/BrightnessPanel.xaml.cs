/*
 * Edits the preview image's brightness through a slider and a text box, both of which write into
 * SharedState.Settings.Preview.Image.Brightness. User edits go through UpdateSharedBrightness,
 * which stores the value and announces it with SendSettingsUpdated. OnSettingsUpdated runs the
 * other way: it copies the stored value back into both controls, shows the panel only for
 * colour-group modes, and marks any difference from the reset value. Each write is guarded by a
 * comparison, so the two directions can meet without looping.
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
    /// Interaction logic for BrightnessPanel.xaml
    /// </summary>
    public partial class BrightnessPanel : BaseUpdatingPanel
    {
        readonly TypingAssistant typingAssistant;

        /// <summary>
        /// This panel has no nested updating panels, so the list stays empty.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public BrightnessPanel()
        {
            InitializeComponent();

            BrightnessSlider.Minimum = SettingsHelper.BrightnessMin;
            BrightnessSlider.Maximum = SettingsHelper.BrightnessMax;
            BrightnessSlider.TickFrequency = 1;
            BrightnessSlider.SmallChange = 1;
            // Keyboard and click steps of 1 and 10 land on whole numbers, which matches the int
            // setting.
            BrightnessSlider.LargeChange = 10;

            // Create typing assistant
            typingAssistant = new TypingAssistant(BrightnessTextBox);
            // Once typing pauses, the text is applied as if focus had left the box.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Update values

            var brightness = SharedState.Settings.Preview.Image.Brightness.ToString(GS.Logic.OS.Culture.UICulture);
            // Rewriting the text only when it differs leaves the user's text and caret alone when
            // the value already matches.
            if (BrightnessTextBox.Text != brightness)
            {
                BrightnessTextBox.Text = brightness;
            }

            // The slider holds a double, so it is truncated before comparing; writing it only on a
            // real difference avoids a needless ValueChanged.
            if ((int)BrightnessSlider.Value != SharedState.Settings.Preview.Image.Brightness)
            {
                BrightnessSlider.Value = SharedState.Settings.Preview.Image.Brightness;
            }

            Visibility = SharedState.Settings.Preview.Image.ColorMode.IsColorGroup() ? Visibility.Visible : Visibility.Collapsed;

            // The changed flag drives both the reset button and the label and text box formatting.
            var changed = SharedState.Settings.Preview.Image.Brightness != SharedState.Settings.Reset.Image.Brightness;

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

            Helpers.FormattingHelper.Update(BrightnessLabel, changed);
            Helpers.FormattingHelper.Update(BrightnessTextBox, changed);
        }

        private void BrightnessTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Reuses the lost-focus path. Passing null is fine because that handler never reads
            // its event args.
            BrightnessTextBox_LostFocus(sender, null);
        }

        private void BrightnessTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedBrightness(SettingsHelper.ParseBrightness(BrightnessTextBox.Text));
        }

        private void BrightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates toward zero, so 42.8 becomes 42 and -3.5 becomes -3.
            UpdateSharedBrightness((int)BrightnessSlider.Value);
        }

        private void UpdateSharedBrightness(int brightness)
        {
            // Skipping equal values ends the round trip when OnSettingsUpdated writes the stored
            // value back into the slider and ValueChanged calls here again.
            if (SharedState.Settings.Preview.Image.Brightness != brightness)
            {
                SharedState.Settings.Preview.Image.Brightness = brightness;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.Brightness = SharedState.Settings.Reset.Image.Brightness;
            // This sends even when the value already equals the reset value, unlike
            // UpdateSharedBrightness.
            SendSettingsUpdated();
        }

        /// <summary>
        /// The label falls back to an empty string if the resource is null, and the value is sent
        /// as its plain integer text.
        /// </summary>
        private void SendSettingsUpdated()
        {
            // Send new settings
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.BrightnessPanel_Label ?? "", $"{SharedState.Settings.Preview.Image.Brightness}");
        }
    }
}
