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
    /// Interaction logic for DwfCompressionPanel.xaml
    /// </summary>
    public partial class DwfCompressionPanel : BaseUpdatingPanel
    {
        // Properties
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();


        // Variables
        private readonly TypingAssistant typingAssistant;


        // Constructor
        public DwfCompressionPanel()
        {
            InitializeComponent();

            // Controls
            DwfCompressionSlider.Minimum = SettingsHelper.JpegCompressionMin;
            // The slider does not snap to ticks, so a drag can give fractional values; the int
            // casts below truncate them.
            DwfCompressionSlider.Maximum = SettingsHelper.JpegCompressionMax;
            DwfCompressionSlider.TickFrequency = 1;
            DwfCompressionSlider.SmallChange = 1;
            DwfCompressionSlider.LargeChange = 10;

            // Typing Assistant
            typingAssistant = new TypingAssistant(DwfCompressionTextBox);
            // A pause in typing commits the text the same way as leaving the box.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }


        // Methods
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Each file type keeps its own compression, so this one is shown only while DWF is
            // the chosen file type and the scan is written in colour or grey.
            Visibility = SharedState.Settings.Scan.File.FileType == FileType.Dwf && !SharedState.Settings.Scan.Image.ColorMode.IsBwGroup() ? Visibility.Visible : Visibility.Collapsed;

            // Controls
            var compression = SharedState.Settings.Scan.File.DwfCompression.ToString(Culture.UICulture);
            // Each value is only written when it differs, and the update method ignores equal
            // values, so no feedback update is sent.
            if (DwfCompressionTextBox.Text != compression)
                DwfCompressionTextBox.Text = compression;

            if ((int)DwfCompressionSlider.Value != SharedState.Settings.Scan.File.DwfCompression)
                DwfCompressionSlider.Value = SharedState.Settings.Scan.File.DwfCompression;

            FormattingHelper.Update(DwfCompressionTextBox);
        }

        private void DwfCompressionTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects keystrokes that are not unsigned-integer input. Other text is left to the
            // parser.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Passes null event args, and the LostFocus handler never reads them.
            DwfCompressionTextBox_LostFocus(sender, null);
        }

        private void DwfCompressionTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateDwfCompression(SettingsHelper.ParseJpegCompression(DwfCompressionTextBox.Text));
        }

        private void DwfCompressionSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateDwfCompression((int)DwfCompressionSlider.Value);
        }

        private void UpdateDwfCompression(int compression)
        {
            // Only a real change writes the setting and broadcasts, which keeps slider and text
            // box edits from echoing. The setting clamps the value to its range.
            if (SharedState.Settings.Scan.File.DwfCompression != compression)
            {
                SharedState.Settings.Scan.File.DwfCompression = compression;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.DwfCompressionPanel_Label ?? "", SharedState.Settings.Scan.File.DwfCompression.ToString(Culture.UICulture));
            }
        }
    }
}
