/*
 * Edits the scan width in the user's chosen units and hides itself while automatic width is on. A
 * settings refresh converts the stored width into those units, shows it with two decimals and
 * names the units in the label. Typed characters are filtered to decimal input. Losing focus and
 * the typing assistant's timeout both commit through WidthTextBox_LostFocus, which converts back,
 * caps the width at the scanner's maximum and sends a ScanSetup update.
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
    ///     OriginalWidthPanel.xaml
    /// </summary>
    public partial class OriginalWidthPanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public OriginalWidthPanel()
        {
            InitializeComponent();

            // The assistant's timeout is a second way to commit typed text, besides losing focus.
            typingAssistant = new TypingAssistant(WidthTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            float width = UnitsHelper.ToUnits(SharedState.Settings.Scan.Scan.Width, SharedState.Settings.System.Units);
            if (WidthTextBox.Text != width.ToString("F2", Culture.UICulture))
            {
                WidthTextBox.Text = width.ToString("F2", Culture.UICulture);
            }

            string widthUnits = SharedState.Settings.System.Units.Text();
            WidthLabel.Content = $"{Properties.Resources.OriginalWidthPanel_Label} ({widthUnits})";

            Visibility = SharedState.Settings.Scan.Scan.AutoWidth ? Visibility.Collapsed : Visibility.Visible;

            FormattingHelper.Update(WidthTextBox);
        }

        private void WidthTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsDecimalInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The null event arguments do no harm because the focus handler never reads them.
            WidthTextBox_LostFocus(sender, null);
        }

        private void WidthTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            float typed = WidthTextBox.Text.ParseFloat().Default(0);
            float width = UnitsHelper.FromUnits(typed, SharedState.Settings.System.Units);
            // A typed value that shows the same with two decimals as the stored one is no change,
            // so the rounding of the display is not written back.
            if (typed.ToString("F2", Culture.UICulture) != SharedState.Settings.Scan.Scan.Width.ToUnits(SharedState.Settings.System.Units).ToString("F2", Culture.UICulture))
            {
                // The cap is applied after conversion, so MaxWidth is compared in stored units. If
                // the typed width converts to more than MaxWidth, MaxWidth itself is stored and
                // the update reports it instead of the typed value.
                SharedState.Settings.Scan.Scan.Width = Math.Min(width, (float)SharedState.ScannerInterface.MaxWidth);
                SharedState.Update.SendSettingsUpdated(
                    UpdateType.ScanSetup,
                    Properties.Resources.OriginalWidthPanel_Label ?? "",
                    SharedState.Settings.Scan.Scan.Width.ToString(Culture.UICulture));
            }
        }
    }
}
