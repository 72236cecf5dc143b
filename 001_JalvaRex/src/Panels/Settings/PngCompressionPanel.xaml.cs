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
    /// Interaction logic for PngCompressionPanel.xaml
    /// </summary>
    public partial class PngCompressionPanel : BaseUpdatingPanel
    {
        // Properties
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();


        // Variables
        private readonly TypingAssistant typingAssistant;


        // Constructor
        public PngCompressionPanel()
        {
            InitializeComponent();

            // Controls
            PngCompressionSlider.Minimum = SettingsHelper.PngCompressionMin;
            // The slider does not snap to ticks, so a drag can give fractional values; the int
            // casts below truncate them.
            PngCompressionSlider.Maximum = SettingsHelper.PngCompressionMax;
            PngCompressionSlider.TickFrequency = 1;
            PngCompressionSlider.SmallChange = 1;
            PngCompressionSlider.LargeChange = 1;

            // Typing Assistant
            typingAssistant = new TypingAssistant(PngCompressionTextBox);
            // A pause in typing commits the text the same way as leaving the box.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }


        // Methods
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Each file type keeps its own compression, so this one is shown only while PNG is
            // the chosen file type.
            Visibility = SharedState.Settings.Scan.File.FileType == FileType.Png ? Visibility.Visible : Visibility.Collapsed;

            // Controls
            var compression = SharedState.Settings.Scan.File.PngCompression.ToString(Culture.UICulture);
            // Each value is only written when it differs, and the update method ignores equal
            // values, so no feedback update is sent.
            if (PngCompressionTextBox.Text != compression)
                PngCompressionTextBox.Text = compression;

            if ((int)PngCompressionSlider.Value != SharedState.Settings.Scan.File.PngCompression)
                PngCompressionSlider.Value = SharedState.Settings.Scan.File.PngCompression;

            FormattingHelper.Update(PngCompressionTextBox);
        }

        private void PngCompressionTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects keystrokes that are not unsigned-integer input. Other text is left to the
            // parser.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Passes null event args, and the LostFocus handler never reads them.
            PngCompressionTextBox_LostFocus(sender, null);
        }

        private void PngCompressionTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdatePngCompression(SettingsHelper.ParsePngCompression(PngCompressionTextBox.Text));
        }

        private void PngCompressionSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdatePngCompression((int)PngCompressionSlider.Value);
        }

        private void UpdatePngCompression(int compression)
        {
            // Only a real change writes the setting and broadcasts, which keeps slider and text
            // box edits from echoing. The setting clamps the value to its range.
            if (SharedState.Settings.Scan.File.PngCompression != compression)
            {
                SharedState.Settings.Scan.File.PngCompression = compression;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.PngCompressionPanel_Label ?? "", SharedState.Settings.Scan.File.PngCompression.ToString(Culture.UICulture));
            }
        }
    }
}
