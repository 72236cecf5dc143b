using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GS.Logic.OS;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    ///     ScaleLengthPanel.xaml
    /// </summary>
    public partial class ScaleLengthPanel : BaseUpdatingPanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ScaleLengthPanel()
        {
            InitializeComponent();

            typingAssistant = new TypingAssistant(ScaleLengthTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // The length is stored in base units (1/1200 inch) and shown in the user's units with
            // two decimals.
            float length = UnitsHelper.ToUnits(SharedState.Settings.Preview.Image.ScaleLength, SharedState.Settings.System.Units);
            if (ScaleLengthTextBox.Text != length.ToString("F2", Culture.UICulture))
            {
                ScaleLengthTextBox.Text = length.ToString("F2", Culture.UICulture);
            }

            string lengthUnits = SharedState.Settings.System.Units.Text();
            ScaleLengthLabel.Content = $"{Properties.Resources.ScaleLengthPanel_Label} ({lengthUnits})";

            // Only size scaling uses a target length; percentage scaling hides it.
            Visibility = SharedState.Settings.Preview.Image.Scale == ScaleType.Size ? Visibility.Visible : Visibility.Collapsed;

            bool changed = SharedState.Settings.Preview.Image.ScaleLength != SharedState.Settings.Reset.Image.ScaleLength;
            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

            FormattingHelper.Update(ScaleLengthLabel, changed);
            FormattingHelper.Update(ScaleLengthTextBox, changed, false);
        }

        private void ScaleLengthTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsDecimalInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // A typing pause commits the value as though focus had been lost.
            ScaleLengthTextBox_LostFocus(sender, null);
        }

        private void ScaleLengthTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text that does not parse keeps the current length.
            float current = UnitsHelper.ToUnits(SharedState.Settings.Preview.Image.ScaleLength, SharedState.Settings.System.Units);
            float typed = ScaleLengthTextBox.Text.ParseFloat().Default(current);
            float length = UnitsHelper.FromUnits(typed, SharedState.Settings.System.Units);
            // A typed value that shows the same with two decimals as the stored one is no change,
            // so the rounding of the display is not written back.
            if (typed.ToString("F2", Culture.UICulture) != current.ToString("F2", Culture.UICulture))
            {
                SharedState.Settings.Preview.Image.ScaleLength = length;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.ScaleLength = SharedState.Settings.Reset.Image.ScaleLength;
            SendSettingsUpdated();
        }

        /// <summary>
        /// Announced as a current-image update so the preview is redrawn, labelled and worded as
        /// in the preset summary, for example "Scale : Length : 210.00 mm".
        /// </summary>
        private void SendSettingsUpdated()
        {
            float length = UnitsHelper.ToUnits(SharedState.Settings.Preview.Image.ScaleLength, SharedState.Settings.System.Units);
            SharedState.Update.SendSettingsUpdated(
                UpdateType.CurrentImage,
                Properties.Resources.ScalePanel_Label + " : " + Properties.Resources.ScaleLengthPanel_Label,
                string.Format(Culture.UICulture, "{0:F2} {1}", length, SharedState.Settings.System.Units.Text()));
        }
    }
}
