/*
 * Edits the vertical scan offset in the user's chosen units. A settings refresh converts the
 * stored offset into those units, shows it with two decimals and names the units in the label;
 * unlike the width and length panels, this panel never hides itself. Typed characters are filtered
 * to decimal input. Losing focus or the typing assistant's timeout commits the value through
 * YOffsetTextBox_LostFocus, which converts back, stores it and sends a ScanSetup update.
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
    ///     OriginalYOffsetPanel.xaml
    /// </summary>
    public partial class OriginalYOffsetPanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public OriginalYOffsetPanel()
        {
            InitializeComponent();

            typingAssistant = new TypingAssistant(YOffsetTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            float yOffset = UnitsHelper.ToUnits(SharedState.Settings.Scan.Scan.YOffset, SharedState.Settings.System.Units);
            // Writing only when the text differs leaves alone a text box that already shows the
            // two-decimal value.
            if (YOffsetTextBox.Text != yOffset.ToString("F2", Culture.UICulture))
            {
                YOffsetTextBox.Text = yOffset.ToString("F2", Culture.UICulture);
            }

            string yOffsetUnits = SharedState.Settings.System.Units.Text();
            YOffsetLabel.Content = $"{Properties.Resources.OriginalYOffset_Label} ({yOffsetUnits})";

            FormattingHelper.Update(YOffsetTextBox);
        }

        private void YOffsetTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsDecimalInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The null event arguments do no harm because the focus handler never reads them.
            YOffsetTextBox_LostFocus(sender, null);
        }

        private void YOffsetTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            float typed = YOffsetTextBox.Text.ParseFloat().Default(0);
            float yOffset = UnitsHelper.FromUnits(typed, SharedState.Settings.System.Units);
            // A typed value that shows the same with two decimals as the stored one is no change,
            // so the rounding of the display is not written back.
            if (typed.ToString("F2", Culture.UICulture) != SharedState.Settings.Scan.Scan.YOffset.ToUnits(SharedState.Settings.System.Units).ToString("F2", Culture.UICulture))
            {
                SharedState.Settings.Scan.Scan.YOffset = yOffset;
                // The update reports the stored offset in stored units and general format, not the
                // two-decimal text shown in the box.
                SharedState.Update.SendSettingsUpdated(
                    UpdateType.ScanSetup,
                    Properties.Resources.OriginalYOffset_Label ?? "",
                    SharedState.Settings.Scan.Scan.YOffset.ToString(Culture.UICulture));
            }
        }
    }
}
