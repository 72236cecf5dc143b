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
    ///     ScaleWidthPanel.xaml
    /// </summary>
    public partial class ScaleWidthPanel : BaseUpdatingPanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ScaleWidthPanel()
        {
            InitializeComponent();

            typingAssistant = new TypingAssistant(ScaleWidthTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // The width is stored in base units (1/1200 inch) and shown in the user's units with
            // two decimals.
            float width = UnitsHelper.ToUnits(SharedState.Settings.Preview.Image.ScaleWidth, SharedState.Settings.System.Units);
            if (ScaleWidthTextBox.Text != width.ToString("F2", Culture.UICulture))
            {
                ScaleWidthTextBox.Text = width.ToString("F2", Culture.UICulture);
            }

            string widthUnits = SharedState.Settings.System.Units.Text();
            ScaleWidthLabel.Content = $"{Properties.Resources.ScaleWidthPanel_Label} ({widthUnits})";

            // Only size scaling uses a target width; percentage scaling hides it.
            Visibility = SharedState.Settings.Preview.Image.Scale == ScaleType.Size ? Visibility.Visible : Visibility.Collapsed;

            bool changed = SharedState.Settings.Preview.Image.ScaleWidth != SharedState.Settings.Reset.Image.ScaleWidth;
            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

            FormattingHelper.Update(ScaleWidthLabel, changed);
            FormattingHelper.Update(ScaleWidthTextBox, changed, false);
        }

        private void ScaleWidthTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsDecimalInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // A typing pause commits the value as though focus had been lost.
            ScaleWidthTextBox_LostFocus(sender, null);
        }

        private void ScaleWidthTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text that does not parse keeps the current width.
            float current = UnitsHelper.ToUnits(SharedState.Settings.Preview.Image.ScaleWidth, SharedState.Settings.System.Units);
            float typed = ScaleWidthTextBox.Text.ParseFloat().Default(current);
            float width = UnitsHelper.FromUnits(typed, SharedState.Settings.System.Units);
            // A typed value that shows the same with two decimals as the stored one is no change,
            // so the rounding of the display is not written back.
            if (typed.ToString("F2", Culture.UICulture) != current.ToString("F2", Culture.UICulture))
            {
                SharedState.Settings.Preview.Image.ScaleWidth = width;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Settings.Preview.Image.ScaleWidth = SharedState.Settings.Reset.Image.ScaleWidth;
            SendSettingsUpdated();
        }

        /// <summary>
        /// Announced as a current-image update so the preview is redrawn, labelled and worded as
        /// in the preset summary, for example "Scale : Width : 210.00 mm".
        /// </summary>
        private void SendSettingsUpdated()
        {
            float width = UnitsHelper.ToUnits(SharedState.Settings.Preview.Image.ScaleWidth, SharedState.Settings.System.Units);
            SharedState.Update.SendSettingsUpdated(
                UpdateType.CurrentImage,
                Properties.Resources.ScalePanel_Label + " : " + Properties.Resources.ScaleWidthPanel_Label,
                string.Format(Culture.UICulture, "{0:F2} {1}", width, SharedState.Settings.System.Units.Text()));
        }
    }
}
