/*
 * Shows the startup help prompt. Help opens the help website, and every way of closing stores the
 * inverse of the don't-show-again box as ShowStartupHelp and serializes the system settings before
 * the window closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalvaRex.Helpers;
using JalvaRex.State;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Dialogs
{
    public partial class StartupHelpDialog : BaseDialogWindow
    {
        private readonly SharedState sharedState;

        public StartupHelpDialog(SharedState sharedState)
        {
            InitializeComponent();

            this.sharedState = sharedState;
        }

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private async void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            // Resumes on the UI thread, so HandleClose can read the checkbox and close the window.
            await WebsiteHelper.OpenHelp(this).ConfigureAwait(true);
            HandleClose();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            HandleClose();
        }
        
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            HandleClose();
        }

        private void HandleClose()
        {
            // An unset or unchecked box keeps startup help enabled.
            sharedState.Settings.System.ShowStartupHelp = !DontShowAgainCheckBox.IsChecked.GetValueOrDefault();
            sharedState.Settings.System.Serialize();
            Close();
        }

        public override List<Button> GetRemoteButtons()
        {
            // For PressRemoteButton, index 0 is Help and index 1 is Cancel.
            return new List<Button> { HelpButton, CancelButton };
        }

        public override List<string> GetRemoteTexts()
        {
            return new List<string> { Properties.Resources.StartupHelpDialog_Title, Properties.Resources.StartupHelpDialog_Text };
        }

        private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the label toggles the box; an unset state counts as unchecked, so it
            // becomes checked.
            DontShowAgainCheckBox.IsChecked = !DontShowAgainCheckBox.IsChecked.GetValueOrDefault();
        }
    }
}
