/*
 * Connects a sharpen-amount text box and slider to the shared preview settings in both directions.
 * Slider moves, focus loss and typing pauses all go through UpdateSharedSharpenAmount, which
 * writes a changed amount and broadcasts an update for the current image. On each settings update,
 * OnSettingsUpdated copies the shared amount back into both controls. It also shows the reset
 * button and highlighting while the amount differs from its reset value.
 */
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GS.Logic.OS;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for SharpenAmountPanel.xaml
    /// </summary>
    public partial class SharpenAmountPanel : BaseUpdatingPanel
    {
        // Properties
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();


        // Variables
        private readonly TypingAssistant typingAssistant;


        // Constructor
        public SharpenAmountPanel()
        {
            // The named controls configured below exist only after this call.
            InitializeComponent();

            // Controls
            SharpenAmountSlider.Minimum = SettingsHelper.SharpenAmountMin;
            // The slider does not snap to ticks, so a drag can give fractional values; the int
            // casts below truncate them.
            SharpenAmountSlider.Maximum = SettingsHelper.SharpenAmountMax;
            SharpenAmountSlider.TickFrequency = 1;
            SharpenAmountSlider.SmallChange = 1;
            // Arrow keys step the slider by 1, and Page Up and Page Down step it by 10.
            SharpenAmountSlider.LargeChange = 10;

            // Typing Assistant
            typingAssistant = new TypingAssistant(SharpenAmountTextBox);
            // When typing pauses, the text is applied as if focus had left the box.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }


        // Methods
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Controls
            var amount = SharedState.Settings.Preview.Image.SharpenAmount.ToString(Culture.UICulture);
            // The text is rewritten only when it differs, which avoids extra text-change events.
            if (SharpenAmountTextBox.Text != amount)
                SharpenAmountTextBox.Text = amount;

            // The integer comparison leaves a fractional slider position such as 5.4 in place when
            // the amount is 5. When the slider is set, ValueChanged calls back with an equal
            // value, so nothing is resent.
            if ((int)SharpenAmountSlider.Value != SharedState.Settings.Preview.Image.SharpenAmount)
                SharpenAmountSlider.Value = SharedState.Settings.Preview.Image.SharpenAmount;

            // The reset button and the highlighting of the label and box follow whether the amount
            // differs from its reset value.
            var update = SharedState.Settings.Preview.Image.SharpenAmount != SharedState.Settings.Reset.Image.SharpenAmount;
            ResetButton.Visibility = update ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(SharpenAmountLabel, update);
            FormattingHelper.Update(SharpenAmountTextBox, update, false);
        }

        private void SharpenAmountTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Non-digit input is rejected by marking it handled before it changes the text.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The focus-loss handler ignores its event args, so passing null is fine.
            SharpenAmountTextBox_LostFocus(sender, null);
        }

        private void SharpenAmountTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Typed text is parsed and then takes the same update path as a slider move.
            UpdateSharedSharpenAmount(SettingsHelper.ParseSharpenAmount(SharpenAmountTextBox.Text));
        }

        private void SharpenAmountSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSharedSharpenAmount((int)SharpenAmountSlider.Value);
        }

        private void UpdateSharedSharpenAmount(int amount)
        {
            // The update is skipped when the amount is unchanged, which ends the echo from
            // OnSettingsUpdated setting the controls.
            if (SharedState.Settings.Preview.Image.SharpenAmount != amount)
            {
                SharedState.Settings.Preview.Image.SharpenAmount = amount;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // The reset amount is written and broadcast unconditionally, since the button shows
            // only while the amounts differ.
            SharedState.Settings.Preview.Image.SharpenAmount = SharedState.Settings.Reset.Image.SharpenAmount;
            SendSettingsUpdated();
        }

        /// <summary>
        /// The amount is sent as plain text, so 25 becomes "25", and tagged as a current-image
        /// update.
        /// </summary>
        private void SendSettingsUpdated()
        {
            // The label is the sharpen group name plus this panel's label, for example "Sharpen :
            // Amount". There is no null fallback.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ImageEnhanceGroupPanel_SharpenLabel + " : " + Properties.Resources.SharpenAmountPanel_Label, string.Format("{0}", SharedState.Settings.Preview.Image.SharpenAmount));
        }
    }
}
