/*
 * Edits the red balance of the preview image through a slider and a text box kept in step with
 * SharedState.Settings.Preview.Image.Red. Slider moves, text commits and reset clicks all end in a
 * SendSettingsUpdated broadcast. OnSettingsUpdated copies the shared value back into the controls
 * and reflects whether it differs from the reset value. Unlike the brightness and contrast panels,
 * it never changes its own Visibility.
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
    /// Interaction logic for RedBalancePanel.xaml
    /// </summary>
    public partial class RedBalancePanel : BaseUpdatingPanel
    {
        readonly TypingAssistant typingAssistant;

        /// <summary>
        /// This panel has no nested updating panels.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public RedBalancePanel()
        {
            InitializeComponent();

            RedBalanceSlider.Minimum = SettingsHelper.BalanceMin;
            RedBalanceSlider.Maximum = SettingsHelper.BalanceMax;
            RedBalanceSlider.TickFrequency = 1;
            RedBalanceSlider.SmallChange = 1;
            // Keyboard and click steps stay whole to suit the int setting.
            RedBalanceSlider.LargeChange = 10;

            // Create typing assistant
            typingAssistant = new TypingAssistant(RedBalanceTextBox);
            // When typing pauses, the typed text is committed through the same path as losing
            // focus.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Update values

            var red = SharedState.Settings.Preview.Image.Red.ToString(GS.Logic.OS.Culture.UICulture);
            // Text is replaced only when it differs, so an edit already showing the stored value
            // is kept as typed.
            if (RedBalanceTextBox.Text != red)
            {
                RedBalanceTextBox.Text = red;
            }

            // The slider's double is truncated for comparison, and it is written only when the int
            // values differ.
            if ((int)RedBalanceSlider.Value != SharedState.Settings.Preview.Image.Red)
            {
                RedBalanceSlider.Value = SharedState.Settings.Preview.Image.Red;
            }

            // The reset button and highlight depend only on comparison with the reset settings.
            var changed = SharedState.Settings.Preview.Image.Red != SharedState.Settings.Reset.Image.Red;

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

            Helpers.FormattingHelper.Update(RedBalanceLabel, changed);
            Helpers.FormattingHelper.Update(RedBalanceTextBox, changed);
        }

        private void RedBalanceTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Null event args are harmless because the lost-focus handler does not read them.
            RedBalanceTextBox_LostFocus(sender, null);
        }

        private void RedBalanceTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text is turned into a value by SettingsHelper.ParseBalance; the setting clamps it
            // to range.
            UpdateSharedRed(SettingsHelper.ParseBalance(RedBalanceTextBox.Text));
        }

        private void RedBalanceSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncation toward zero turns a slider at -2.9 into -2.
            UpdateSharedRed((int)RedBalanceSlider.Value);
        }

        private void UpdateSharedRed(int red)
        {
            // This check stops the echo when OnSettingsUpdated moves the slider and ValueChanged
            // comes back here with the stored value.
            if (SharedState.Settings.Preview.Image.Red != red)
            {
                SharedState.Settings.Preview.Image.Red = red;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.Red = SharedState.Settings.Reset.Image.Red;
            // The broadcast happens even when red already equals its reset value.
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // Send new settings
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.RedBalancePanel_Label ?? "", $"{SharedState.Settings.Preview.Image.Red}");
        }
    }
}
