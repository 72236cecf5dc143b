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
    /// Interaction logic for JpegCompressionPanel.xaml
    /// </summary>
    public partial class JpegCompressionPanel : BaseUpdatingPanel
    {
        // Properties
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();


        // Variables
        private readonly TypingAssistant typingAssistant;


        // Constructor
        public JpegCompressionPanel()
        {
            InitializeComponent();

            // Controls
            JpegCompressionSlider.Minimum = SettingsHelper.JpegCompressionMin;
            // The slider does not snap to ticks, so a drag can give fractional values; the int
            // casts below truncate them.
            JpegCompressionSlider.Maximum = SettingsHelper.JpegCompressionMax;
            JpegCompressionSlider.TickFrequency = 1;
            JpegCompressionSlider.SmallChange = 1;
            JpegCompressionSlider.LargeChange = 10;

            // Typing Assistant
            typingAssistant = new TypingAssistant(JpegCompressionTextBox);
            // A pause in typing commits the text the same way as leaving the box.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }


        // Methods
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Each file type keeps its own compression, so this one is shown only while JPEG is
            // the chosen file type.
            Visibility = SharedState.Settings.Scan.File.FileType == FileType.Jpeg ? Visibility.Visible : Visibility.Collapsed;

            // Controls
            var compression = SharedState.Settings.Scan.File.JpegCompression.ToString(Culture.UICulture);
            // Each value is only written when it differs, and the update method ignores equal
            // values, so no feedback update is sent.
            if (JpegCompressionTextBox.Text != compression)
                JpegCompressionTextBox.Text = compression;

            if ((int)JpegCompressionSlider.Value != SharedState.Settings.Scan.File.JpegCompression)
                JpegCompressionSlider.Value = SharedState.Settings.Scan.File.JpegCompression;

            FormattingHelper.Update(JpegCompressionTextBox);
        }

        private void JpegCompressionTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects keystrokes that are not unsigned-integer input. Other text is left to the
            // parser.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Passes null event args, and the LostFocus handler never reads them.
            JpegCompressionTextBox_LostFocus(sender, null);
        }

        private void JpegCompressionTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateJpegCompression(SettingsHelper.ParseJpegCompression(JpegCompressionTextBox.Text));
        }

        private void JpegCompressionSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateJpegCompression((int)JpegCompressionSlider.Value);
        }

        private void UpdateJpegCompression(int compression)
        {
            // Only a real change writes the setting and broadcasts, which keeps slider and text
            // box edits from echoing. The setting clamps the value to its range.
            if (SharedState.Settings.Scan.File.JpegCompression != compression)
            {
                SharedState.Settings.Scan.File.JpegCompression = compression;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.JpegCompressionPanel_Label ?? "", SharedState.Settings.Scan.File.JpegCompression.ToString(Culture.UICulture));
            }
        }
    }
}
