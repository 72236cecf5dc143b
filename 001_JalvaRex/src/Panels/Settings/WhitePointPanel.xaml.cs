/*
 * Edits the preview image's manual white point through a slider and a text box that both write
 * SharedState.Settings.Preview.Image.WhitePoint. Edits go through UpdateSharedWhitePoint, which
 * broadcasts only real changes. OnSettingsUpdated reflects the shared value back into the controls
 * and decides whether the panel is shown. Visibility depends on two settings, BwPointMethod and
 * ColorMode, so another panel changing either one can show or hide this panel.
 */
using JalvaRex.DataTypes;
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
    /// Interaction logic for WhitePointPanel.xaml
    /// </summary>
    public partial class WhitePointPanel : BaseUpdatingPanel
    {
        readonly TypingAssistant typingAssistant;

        /// <summary>
        /// This panel has no nested updating panels.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public WhitePointPanel()
        {
            InitializeComponent();

            WhitePointSlider.Minimum = SettingsHelper.WhitePointMin;
            WhitePointSlider.Maximum = SettingsHelper.WhitePointMax;
            WhitePointSlider.TickFrequency = 1;
            WhitePointSlider.SmallChange = 1;
            // Integral keyboard steps match the int white point.
            WhitePointSlider.LargeChange = 10;

            // Create typing assistant
            typingAssistant = new TypingAssistant(WhitePointTextBox);
            // After a typing pause, the text is committed through the lost-focus handler.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Update values

            var whitePoint = SharedState.Settings.Preview.Image.WhitePoint.ToString(GS.Logic.OS.Culture.UICulture);
            // Assigning only on a mismatch keeps the user's typed text and caret when the value
            // already matches.
            if (WhitePointTextBox.Text != whitePoint)
            {
                WhitePointTextBox.Text = whitePoint;
            }

            // Slider values are truncated before comparing, and the slider is written only when
            // the int values disagree.
            if ((int)WhitePointSlider.Value != SharedState.Settings.Preview.Image.WhitePoint)
            {
                WhitePointSlider.Value = SharedState.Settings.Preview.Image.WhitePoint;
            }

            // White point is shown only for the Manual method, and never when ColorMode is in
            // the BW threshold group.
            Visibility = SharedState.Settings.Preview.Image.BwPointMethod == BwPointMethod.Manual
                && !SharedState.Settings.Preview.Image.ColorMode.IsBwThresholdGroup()
                ? Visibility.Visible : Visibility.Collapsed;

            // Only the difference from the reset value drives the reset button and highlighting;
            // visibility is decided separately above.
            var changed = SharedState.Settings.Preview.Image.WhitePoint != SharedState.Settings.Reset.Image.WhitePoint;

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

            Helpers.FormattingHelper.Update(WhitePointLabel, changed);
            Helpers.FormattingHelper.Update(WhitePointTextBox, changed);
        }

        private void WhitePointTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only unsigned integer input is accepted, so a minus sign is rejected.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The lost-focus handler ignores its args, so null is passed.
            WhitePointTextBox_LostFocus(sender, null);
        }

        private void WhitePointTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Whatever text reaches here, ParseWhitePoint turns it into the int that is compared
            // and stored.
            UpdateSharedWhitePoint(SettingsHelper.ParseWhitePoint(WhitePointTextBox.Text));
        }

        private void WhitePointSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A fractional slider position is truncated, so 200.9 becomes 200.
            UpdateSharedWhitePoint((int)WhitePointSlider.Value);
        }

        private void UpdateSharedWhitePoint(int whitePoint)
        {
            // This equality check ends the loop when OnSettingsUpdated writes the stored value
            // back into the slider.
            if (SharedState.Settings.Preview.Image.WhitePoint != whitePoint)
            {
                SharedState.Settings.Preview.Image.WhitePoint = whitePoint;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.WhitePoint = SharedState.Settings.Reset.Image.WhitePoint;
            // Broadcasts unconditionally, even if the white point already equals the reset value.
            SendSettingsUpdated();
        }

        /// <summary>
        /// A null label resource is replaced with an empty string, and the value is sent as plain
        /// integer text.
        /// </summary>
        private void SendSettingsUpdated()
        {
            // Send new settings
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.WhitePointPanel_Label ?? "", $"{SharedState.Settings.Preview.Image.WhitePoint}");
        }
    }
}
