/*
 * Keeps the preview smoothen amount in step across a slider, a text box and the shared settings.
 * Edits from either control go through UpdateSharedSmoothenAmount, which writes the value and
 * broadcasts only on a real change. The broadcast comes back through OnSettingsUpdated, which
 * refreshes both controls and shows the reset button and modified styling when the value differs
 * from its reset value.
 */
using System;
using System.Collections.Generic;
using JalvaRex.Controls;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;
using System.Windows.Controls;
using System.Windows.Input;
using GS.Logic.OS;

namespace JalvaRex.Panels.Settings
{
    public partial class SmoothenAmountPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();
        private readonly TypingAssistant typingAssistant;

        public SmoothenAmountPanel()
        {
            InitializeComponent();

            // Arrow keys step by 1 and page steps by 10, within SettingsHelper's bounds.
            SmoothenAmountSlider.Minimum = SettingsHelper.SmoothenAmountMin;
            SmoothenAmountSlider.Maximum = SettingsHelper.SmoothenAmountMax;
            SmoothenAmountSlider.TickFrequency = 1;
            SmoothenAmountSlider.SmallChange = 1;
            SmoothenAmountSlider.LargeChange = 10;

            // Typed text can be applied on the assistant's timeout, not only on focus loss.
            typingAssistant = new TypingAssistant(SmoothenAmountTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            var amount = SharedState.Settings.Preview.Image.SmoothenAmount.ToString(Culture.UICulture);

            // Controls are written only when they differ; a slider write raises ValueChanged,
            // which then finds the value equal and sends nothing.
            if (SmoothenAmountTextBox.Text != amount)
            {
                SmoothenAmountTextBox.Text = amount;
            }

            // The cast truncates, so a slider at 4.6 compares as 4.
            if (!Equals((int)SmoothenAmountSlider.Value, SharedState.Settings.Preview.Image.SmoothenAmount))
            {
                SmoothenAmountSlider.Value = SharedState.Settings.Preview.Image.SmoothenAmount;
            }

            var modified = SharedState.Settings.Preview.Image.SmoothenAmount != SharedState.Settings.Reset.Image.SmoothenAmount;

            ResetButton.Visibility = modified ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            SmoothenAmountLabel.Update(modified);
            SmoothenAmountTextBox.Update(modified, false);
        }

        private void SmoothenAmountTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled drops any input that IsUIntInput rejects.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Reuses the focus-loss path, which never reads the null args.
            SmoothenAmountTextBox_LostFocus(sender, null);
        }

        private void SmoothenAmountTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateSharedSmoothenAmount(SettingsHelper.ParseSmoothenAmount(SmoothenAmountTextBox.Text));
        }

        private void SmoothenAmountSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSharedSmoothenAmount((int)SmoothenAmountSlider.Value);
        }

        private void UpdateSharedSmoothenAmount(int amount)
        {
            // This guard stops the refresh in OnSettingsUpdated from echoing a second broadcast.
            if (!Equals(SharedState.Settings.Preview.Image.SmoothenAmount, amount))
            {
                SharedState.Settings.Preview.Image.SmoothenAmount = amount;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // There is no equality guard here, so each click broadcasts.
            SharedState.Settings.Preview.Image.SmoothenAmount = SharedState.Settings.Reset.Image.SmoothenAmount;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // The label is two resource strings joined by " : "; the amount is sent as text.
            SharedState.Update.SendSettingsUpdated(
                UpdateType.CurrentImage,
                Properties.Resources.ImageEnhanceGroupPanel_SmoothenLabel + " : " + Properties.Resources.SmoothenAmountPanel_Label,
                $"{SharedState.Settings.Preview.Image.SmoothenAmount}");
        }
    }
}
