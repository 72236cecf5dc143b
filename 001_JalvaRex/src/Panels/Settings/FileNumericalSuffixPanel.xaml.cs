/*
 * Edits the numerical suffix for auto-named files in a text box that only accepts unsigned-integer
 * keystrokes. Typed text is committed to the shared settings when the box loses focus or when the
 * typing assistant reports a pause. Both paths run the same commit method, which normalises the
 * text and broadcasts an update only on a real change. OnSettingsUpdated copies the stored value
 * back into the box and shows the field only while auto naming uses a numerical suffix.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.Helpers;
using JalvaRex.ExtensionMethods;

using JalvaRex.Properties;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for FileNumericalSuffixPanel.xaml
    /// </summary>
    public partial class FileNumericalSuffixPanel : BaseUpdatingPanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public FileNumericalSuffixPanel()
        {
            InitializeComponent();
            // The assistant watches this text box, so the setting is committed after a pause in
            // typing as well as on focus loss.
            typingAssistant = new TypingAssistant(NumericalSuffixTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            if (NumericalSuffixTextBox.Text != SharedState.Settings.Scan.File.NumericalSuffix)
            {
                NumericalSuffixTextBox.Text = SharedState.Settings.Scan.File.NumericalSuffix;
            }

            // The label and the box collapse together unless auto naming is set to
            // NumericalSuffix.
            NumericalSuffixLabel.Visibility = NumericalSuffixTextBox.Visibility = (SharedState.Settings.Scan.File.AutoNaming == AutoNaming.NumericalSuffix) ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(NumericalSuffixTextBox, false, false);
        }

        private void NumericalSuffixTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops any keystroke that is not unsigned-integer input.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // This reuses the focus-lost commit. The null event args are never read there.
            NumericalSuffixTextBox_LostFocus(sender, null);
        }

        private void NumericalSuffixTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The parsed value, not the raw text, is compared and stored, so text that parses to
            // the current value sends nothing.
            string numericalSuffix = SettingsHelper.ParseNumericalSuffix(NumericalSuffixTextBox.Text);
            if (SharedState.Settings.Scan.File.NumericalSuffix != numericalSuffix)
            {
                SharedState.Settings.Scan.File.NumericalSuffix = numericalSuffix;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.FileNumericalSuffixPanel_Label ?? "", SharedState.Settings.Scan.File.NumericalSuffix);
            }
        }
    }
}
