/*
 * Edits the email subject in the scan settings. Text is committed after a typing pause reported by
 * TypingAssistant or when the box loses focus, and both paths write the subject and broadcast a
 * ScanSetup update. OnSettingsUpdated puts the stored subject back into the box.
 */
using JalvaRex.DataTypes.Enums;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
    public partial class EmailSubjectPanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public EmailSubjectPanel()
        {
            InitializeComponent();
            typingAssistant = new TypingAssistant(SubjectTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (SubjectTextBox.Text != SharedState.Settings.Scan.Email.Subject)
            {
                SubjectTextBox.Text = SharedState.Settings.Scan.Email.Subject;
            }

            FormattingHelper.Update(SubjectTextBox, false, false);
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Null event args are passed on, since the lost-focus handler uses neither argument.
            SubjectTextBox_LostFocus(sender, null);
        }

        private void SubjectTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The comparison keeps a typing pause followed by a loss of focus from broadcasting
            // the same subject twice.
            if (SharedState.Settings.Scan.Email.Subject != SubjectTextBox.Text)
            {
                SharedState.Settings.Scan.Email.Subject = SubjectTextBox.Text;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.EmailSubjectPanel_Label ?? "", SharedState.Settings.Scan.Email.Subject);
            }
        }
    }
}
