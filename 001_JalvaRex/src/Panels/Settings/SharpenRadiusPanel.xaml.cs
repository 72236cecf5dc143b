/*
 * Binds the preview image's sharpen radius to a slider and a text box. Edits come from three
 * places: the slider, focus loss on the text box, or the typing assistant's timeout. All three
 * funnel into UpdateSharedSharpenRadius, which writes
 * SharedState.Settings.Preview.Image.SharpenRadius and sends a CurrentImage update only when the
 * value changed. When settings are updated, both controls are refreshed from the shared value. A
 * reset button, shown only while the value differs from the reset settings, restores it.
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
    /// Interaction logic for SharpenRadiusPanel.xaml
    /// </summary>
    public partial class SharpenRadiusPanel : BaseUpdatingPanel
    {
        private readonly TypingAssistant typingAssistant;

        #region Constructors
        public SharpenRadiusPanel()
        {
            InitializeComponent();

            // The range comes from SettingsHelper. Arrow keys move 0.1 and page keys move 1,
            // matching the one-decimal text format.
            SharpenRadiusSlider.Minimum = SettingsHelper.SharpenRadiusMin;
            SharpenRadiusSlider.Maximum = SettingsHelper.SharpenRadiusMax;
            SharpenRadiusSlider.TickFrequency = .1;
            SharpenRadiusSlider.SmallChange = .1;
            SharpenRadiusSlider.LargeChange = 1;

            // When the user pauses typing, the timeout commits the text as if the box had lost
            // focus.
            typingAssistant = new TypingAssistant(SharpenRadiusTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }
        #endregion Constructors

        #region Base Updating Class Overrides
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // F1 in the UI culture shows 1.5 as "1.5", or as "1,5" in a decimal-comma culture. The
            // text is replaced only when it differs.
            string sharpenRadius = SharedState.Settings.Preview.Image.SharpenRadius.ToString("F1", Culture.UICulture);
            if (SharpenRadiusTextBox.Text != sharpenRadius)
            {
                SharpenRadiusTextBox.Text = sharpenRadius;
            }

            // Assigning Value raises ValueChanged, which reaches UpdateSharedSharpenRadius; since
            // the shared value already matches, no second update is sent. The slider coerces
            // values outside Minimum..Maximum, so an out-of-range setting would come back clamped
            // and be written.
            if (SharpenRadiusSlider.Value != SharedState.Settings.Preview.Image.SharpenRadius)
            {
                SharpenRadiusSlider.Value = SharedState.Settings.Preview.Image.SharpenRadius;
            }

            bool isSharpenRadiusChanged = SharedState.Settings.Preview.Image.SharpenRadius != SharedState.Settings.Reset.Image.SharpenRadius;
            ResetButton.Visibility = isSharpenRadiusChanged ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(SharpenRadiusLabel, isSharpenRadiusChanged);
            FormattingHelper.Update(SharpenRadiusTextBox, isSharpenRadiusChanged, false);
        }
        #endregion Base Updating Class Overrides

        #region Event Handlers
        private void SharpenRadiusTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Characters rejected by IsDecimalInput are marked handled and never reach the text
            // box.
            e.Handled = !e.Text.IsDecimalInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // LostFocus does not read its event args, so null is passed.
            SharpenRadiusTextBox_LostFocus(sender, null);
        }

        private void SharpenRadiusTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedSharpenRadius(SettingsHelper.ParseSharpenRadius(SharpenRadiusTextBox.Text));
        }

        private void SharpenRadiusSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSharedSharpenRadius(SharpenRadiusSlider.Value);
        }

        /// <summary>
        /// Updates the shared sharpenRadius
        /// </summary>
        /// <param name="radius"></param>
        private void UpdateSharedSharpenRadius(double radius)
        {
            // This equality check ends the round trip between the slider and the shared settings.
            // Without it, each refresh would send another update.
            if (SharedState.Settings.Preview.Image.SharpenRadius != radius)
            {
                SharedState.Settings.Preview.Image.SharpenRadius = radius;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the slider and text paths, reset sends an update even when the value already
            // equals the reset value.
            SharedState.Settings.Preview.Image.SharpenRadius = SharedState.Settings.Reset.Image.SharpenRadius;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // string.Format without a provider follows the current culture, while the text box
            // uses Culture.UICulture.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ImageEnhanceGroupPanel_SharpenLabel + " : " + Properties.Resources.SharpenRadiusPanel_Label,
               string.Format("{0:F1}", SharedState.Settings.Preview.Image.SharpenRadius));

        }
        #endregion Event Handlers
    }
}
