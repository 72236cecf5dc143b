/*
 * Edits the recipient name stored as Scan.Email.ToName. A TypingAssistant pause timeout and a loss
 * of focus both commit the text through one handler, which writes it and broadcasts a ScanSetup
 * update. OnSettingsUpdated copies the stored name back into the box.
 */
using JalvaRex.DataTypes.Enums;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
    public partial class ToNamePanel
    {
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ToNamePanel()
        {
            InitializeComponent();
            typingAssistant = new TypingAssistant(NameTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (NameTextBox.Text != SharedState.Settings.Scan.Email.ToName)
            {
                NameTextBox.Text = SharedState.Settings.Scan.Email.ToName;
            }

            FormattingHelper.Update(NameTextBox, false, false);
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The timeout takes the lost-focus path, with null args that the handler does not use.
            NameTextBox_LostFocus(sender, null);
        }

        private void NameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unchanged text sends nothing, so a timeout and a later loss of focus on the same
            // name produce one update.
            if (SharedState.Settings.Scan.Email.ToName != NameTextBox.Text)
            {
                SharedState.Settings.Scan.Email.ToName = NameTextBox.Text;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ToNamePanel_Label ?? "", SharedState.Settings.Scan.Email.ToName);
            }
        }
    }
}
