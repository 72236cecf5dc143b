using JalvaRex.DataTypes;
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
    /// Interaction logic for ScalePercentagePanel.xaml
    /// </summary>
    public partial class ScalePercentagePanel : BaseUpdatingPanel
    {
        // Properties
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();


        // Variables
        private readonly TypingAssistant typingAssistant;


        // Constructor
        public ScalePercentagePanel()
        {
            InitializeComponent();

            // Controls
            ScalePercentageSlider.Minimum = SettingsHelper.ScalePercentageMin;
            ScalePercentageSlider.Maximum = SettingsHelper.ScalePercentageMax;
            ScalePercentageSlider.TickFrequency = 1;
            ScalePercentageSlider.SmallChange = 1;
            ScalePercentageSlider.LargeChange = 10;

            // Typing Assistant
            typingAssistant = new TypingAssistant(ScalePercentageTextBox);
            // A pause in typing commits the text the same way as leaving the box.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }


        // Methods
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // The percentage only applies to percentage scaling; size scaling uses the width and
            // length panels instead.
            Visibility = SharedState.Settings.Preview.Image.Scale == ScaleType.Percentage ? Visibility.Visible : Visibility.Collapsed;

            // Controls
            // Shown with two decimals, as in the preset summary.
            var percentage = SharedState.Settings.Preview.Image.ScalePercentage.ToString("F2", Culture.UICulture);
            // Each value is only written when it differs, and UpdateSharedScalePercentage ignores
            // equal values, so no feedback update is sent.
            if (ScalePercentageTextBox.Text != percentage)
                ScalePercentageTextBox.Text = percentage;

            if ((float)ScalePercentageSlider.Value != SharedState.Settings.Preview.Image.ScalePercentage)
                ScalePercentageSlider.Value = SharedState.Settings.Preview.Image.ScalePercentage;

            var update = SharedState.Settings.Preview.Image.ScalePercentage != SharedState.Settings.Reset.Image.ScalePercentage;
            ResetButton.Visibility = update ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(ScalePercentageLabel, update);
            FormattingHelper.Update(ScalePercentageTextBox, update, false);
        }

        private void ScalePercentageTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The percentage may have decimals, so decimal input is allowed.
            e.Handled = !e.Text.IsDecimalInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Passes null event args, and the LostFocus handler never reads them.
            ScalePercentageTextBox_LostFocus(sender, null);
        }

        private void ScalePercentageTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text that does not parse falls back to the default of 100 percent.
            UpdateSharedScalePercentage(ScalePercentageTextBox.Text.ParseFloat().Default(SettingsHelper.ScalePercentageDefault));
        }

        private void ScalePercentageSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSharedScalePercentage((float)ScalePercentageSlider.Value);
        }

        private void UpdateSharedScalePercentage(float percentage)
        {
            percentage = SettingsHelper.ClampScalePercentage(percentage);
            // Only a real change writes the setting and broadcasts, which keeps slider and text
            // box edits from echoing.
            if (SharedState.Settings.Preview.Image.ScalePercentage != percentage)
            {
                SharedState.Settings.Preview.Image.ScalePercentage = percentage;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.ScalePercentage = SharedState.Settings.Reset.Image.ScalePercentage;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // The label is the scale panel's label plus this panel's label, for example "Scale :
            // Percentage", as in the preset summary.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ScalePanel_Label + " : " + Properties.Resources.ScalePercentagePanel_Label, SharedState.Settings.Preview.Image.ScalePercentage.ToString("F2", Culture.UICulture));
        }
    }
}
