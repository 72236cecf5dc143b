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
    /// Interaction logic for PdfLossyCompressionPanel.xaml
    /// </summary>
    public partial class PdfLossyCompressionPanel : BaseUpdatingPanel
    {
        // Properties
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();


        // Variables
        private readonly TypingAssistant typingAssistant;


        // Constructor
        public PdfLossyCompressionPanel()
        {
            InitializeComponent();

            // Controls
            PdfLossyCompressionSlider.Minimum = SettingsHelper.JpegCompressionMin;
            // The slider does not snap to ticks, so a drag can give fractional values; the int
            // casts below truncate them.
            PdfLossyCompressionSlider.Maximum = SettingsHelper.JpegCompressionMax;
            PdfLossyCompressionSlider.TickFrequency = 1;
            PdfLossyCompressionSlider.SmallChange = 1;
            PdfLossyCompressionSlider.LargeChange = 10;

            // Typing Assistant
            typingAssistant = new TypingAssistant(PdfLossyCompressionTextBox);
            // A pause in typing commits the text the same way as leaving the box.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }


        // Methods
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Each file type keeps its own compression, so this one is shown only while PDF is
            // the chosen file type.
            Visibility = SharedState.Settings.Scan.File.FileType.IsPdf() ? Visibility.Visible : Visibility.Collapsed;

            // Controls
            var compression = SharedState.Settings.Scan.File.PdfLossyCompression.ToString(Culture.UICulture);
            // Each value is only written when it differs, and the update method ignores equal
            // values, so no feedback update is sent.
            if (PdfLossyCompressionTextBox.Text != compression)
                PdfLossyCompressionTextBox.Text = compression;

            if ((int)PdfLossyCompressionSlider.Value != SharedState.Settings.Scan.File.PdfLossyCompression)
                PdfLossyCompressionSlider.Value = SharedState.Settings.Scan.File.PdfLossyCompression;

            FormattingHelper.Update(PdfLossyCompressionTextBox);
        }

        private void PdfLossyCompressionTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects keystrokes that are not unsigned-integer input. Other text is left to the
            // parser.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Passes null event args, and the LostFocus handler never reads them.
            PdfLossyCompressionTextBox_LostFocus(sender, null);
        }

        private void PdfLossyCompressionTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdatePdfLossyCompression(SettingsHelper.ParseJpegCompression(PdfLossyCompressionTextBox.Text));
        }

        private void PdfLossyCompressionSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdatePdfLossyCompression((int)PdfLossyCompressionSlider.Value);
        }

        private void UpdatePdfLossyCompression(int compression)
        {
            // Only a real change writes the setting and broadcasts, which keeps slider and text
            // box edits from echoing. The setting clamps the value to its range.
            if (SharedState.Settings.Scan.File.PdfLossyCompression != compression)
            {
                SharedState.Settings.Scan.File.PdfLossyCompression = compression;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.PdfLossyCompressionPanel_Label ?? "", SharedState.Settings.Scan.File.PdfLossyCompression.ToString(Culture.UICulture));
            }
        }
    }
}
