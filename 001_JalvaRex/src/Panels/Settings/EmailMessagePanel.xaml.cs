/*
 * Edits the email message text in the scan settings. Typing is committed either after the
 * TypingAssistant's pause timeout or on loss of focus, and both go through one handler that writes
 * the text and broadcasts a ScanSetup update. OnSettingsUpdated copies the stored message into the
 * box.
 */
using JalvaRex.DataTypes.Enums;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
    public partial class EmailMessagePanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public EmailMessagePanel()
        {
            InitializeComponent();
            typingAssistant = new TypingAssistant(MessageTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (MessageTextBox.Text != SharedState.Settings.Scan.Email.Message)
            {
                MessageTextBox.Text = SharedState.Settings.Scan.Email.Message;
            }

            FormattingHelper.Update(MessageTextBox, false, false);
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The timeout reuses the lost-focus handler, passing null event args, which that
            // handler never reads.
            MessageTextBox_LostFocus(sender, null);
        }

        private void MessageTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // If the timeout and a later loss of focus both fire for the same text, the second
            // finds no change and sends nothing.
            if (SharedState.Settings.Scan.Email.Message != MessageTextBox.Text)
            {
                SharedState.Settings.Scan.Email.Message = MessageTextBox.Text;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.EmailMessagePanel_Label ?? "", SharedState.Settings.Scan.Email.Message);
            }
        }
    }
}
