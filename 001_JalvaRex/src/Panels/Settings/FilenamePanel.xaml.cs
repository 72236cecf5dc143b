/*
 * Edits the base filename in a text box whose keystrokes are filtered to filename input. The text
 * is committed when focus leaves the box or when the typing assistant signals a pause. Both paths
 * share one method, which parses the text and stores and broadcasts it only if it differs from the
 * setting. OnSettingsUpdated writes the stored filename back into the box, but only when it
 * differs, so the text is not reset without need.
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
    /// Interaction logic for FilenamePanel.xaml
    /// </summary>
    public partial class FilenamePanel : BaseUpdatingPanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public FilenamePanel()
        {
            InitializeComponent();
            // The typing assistant watches this box so that a pause in typing commits the filename
            // the same way leaving the box does.
            typingAssistant = new TypingAssistant(FilenameTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            if (FilenameTextBox.Text != SharedState.Settings.Scan.File.Filename)
            {
                FilenameTextBox.Text = SharedState.Settings.Scan.File.Filename;
            }

            FormattingHelper.Update(FilenameTextBox, false, false);
        }

        private void FilenameTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Handled keystrokes never reach the box, so only characters accepted by
            // IsFilenameInput can be typed.
            e.Handled = !e.Text.IsFilenameInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Passes null event args, which the commit method does not use.
            FilenameTextBox_LostFocus(sender, null);
        }

        private void FilenameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The comparison and the stored value both use the parsed filename, so text that
            // parses to the current name triggers no update.
            string filename = FilenameTextBox.Text.ParseFilename();
            if (SharedState.Settings.Scan.File.Filename != filename)
            {
                SharedState.Settings.Scan.File.Filename = filename;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.FilenamePanel_Label ?? "", SharedState.Settings.Scan.File.Filename);
            }
        }
    }
}
