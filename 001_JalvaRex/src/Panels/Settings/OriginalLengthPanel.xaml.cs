/*
 * Edits the scan length in the user's chosen units and hides itself while automatic length is on.
 * A settings refresh converts the stored length into those units, shows it with two decimals and
 * names the units in the label. Typed characters are filtered to decimal input. A value is
 * committed either on losing focus or on the typing assistant's timeout, and both go through
 * LengthTextBox_LostFocus, which converts back, stores the length and sends a ScanSetup update.
 */
namespace JalvaRex.Panels.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using ExtensionMethods;

    using DataTypes.Enums;

    using GS.Logic.OS;

    using Helpers;

    using Properties;

    /// <summary>
    ///     OriginalLengthPanel.xaml
    /// </summary>
    public partial class OriginalLengthPanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public OriginalLengthPanel()
        {
            InitializeComponent();

            // The assistant watches the text box; its timeout is the second route by which typed
            // text is committed.
            typingAssistant = new TypingAssistant(LengthTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            float length = UnitsHelper.ToUnits(SharedState.Settings.Scan.Scan.Length, SharedState.Settings.System.Units);
            if (LengthTextBox.Text != length.ToString("F2", Culture.UICulture))
            {
                LengthTextBox.Text = length.ToString("F2", Culture.UICulture);
            }

            string lengthUnits = SharedState.Settings.System.Units.Text();
            LengthLabel.Content = $"{Properties.Resources.OriginalLengthPanel_Label} ({lengthUnits})";

            Visibility = SharedState.Settings.Scan.Scan.AutoLength ? Visibility.Collapsed : Visibility.Visible;

            FormattingHelper.Update(LengthTextBox);
        }

        private void LengthTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsDecimalInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The null event arguments do no harm because the focus handler never reads them.
            LengthTextBox_LostFocus(sender, null);
        }

        private void LengthTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            float typed = LengthTextBox.Text.ParseFloat().Default(0);
            float length = UnitsHelper.FromUnits(typed, SharedState.Settings.System.Units);
            // A typed value that shows the same with two decimals as the stored one is no change,
            // so the rounding of the display is not written back.
            if (typed.ToString("F2", Culture.UICulture) != SharedState.Settings.Scan.Scan.Length.ToUnits(SharedState.Settings.System.Units).ToString("F2", Culture.UICulture))
            {
                // Example: a stored length that converts to 11.694 shows as 11.69. Committing
                // 11.69 stores nothing and 11.694 stays, while committing 11.70 stores
                // FromUnits(11.70).
                SharedState.Settings.Scan.Scan.Length = length;
                SharedState.Update.SendSettingsUpdated(
                    UpdateType.ScanSetup,
                    Properties.Resources.OriginalLengthPanel_Label ?? "",
                    SharedState.Settings.Scan.Scan.Length.ToString(Culture.UICulture));
            }
        }
    }
}
