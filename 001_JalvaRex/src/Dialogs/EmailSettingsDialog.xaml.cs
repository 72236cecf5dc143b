/*
 * Edits the SMTP mail settings kept in the shared state. The constructor copies the stored values
 * into the controls, and the user edits them, optionally picking the sender from the global
 * address list dialog. OK writes the values back and serializes the system settings, while Cancel
 * and Close leave the shared state unchanged. The port and size-limit fields reject text for which
 * IsUIntInput is false and are rewritten on focus loss. The computed SmtpPort and SizeLimit
 * properties feed both the test send and the save, so a test uses exactly the values OK would
 * store.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using JalvaRex.Helpers;
using JalvaRex.Settings;
using JalvaRex.State;
using JalvaRex.ExtensionMethods;
using System.Threading;

namespace JalvaRex.Dialogs
{
	public partial class EmailSettingsDialog : BaseDialogWindow
  {
    private readonly SharedState sharedState;

    public EmailSettingsDialog(SharedState sharedState)
		{
			this.InitializeComponent();

      // Insert code required on object creation below this point.

      this.sharedState = sharedState;

      // Bindings in the XAML resolve against the dialog itself.
      this.DataContext = this;

      // This must run after InitializeComponent and after sharedState is assigned, because it
      // reads the settings into the named controls.
      Initialize();
    }

    private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton == MouseButton.Left)
        this.DragMove();
    }

    /// <summary>
    /// This is read on demand from the current text, passing through ParseSmtpPort and then
    /// ClampSmtpPort, so every read gives the normalised number.
    /// </summary>
    private int SmtpPort => SettingsHelper.ClampSmtpPort(SettingsHelper.ParseSmtpPort(SmtpPortTextBox.Text));

    private int SizeLimit => SettingsHelper.ClampSmtpSizeLimit(SettingsHelper.ParseSmtpSizeLimit(SizeLimitTextBox.Text));

    private void Initialize()
    {
      this.FromAddressTextBox.Text = sharedState.Settings.System.Smtp.FromAddress;
      this.FromNameTextBox.Text = sharedState.Settings.System.Smtp.FromName;
      this.SmtpServerTextBox.Text = sharedState.Settings.System.Smtp.Server;
      this.SmtpPortTextBox.Text = $"{sharedState.Settings.System.Smtp.Port}";
      this.SmtpSslCheckBox.IsChecked = sharedState.Settings.System.Smtp.UseSsl;
      this.SmtpUserTextBox.Text = sharedState.Settings.System.Smtp.User;
      this.SmtpPasswordTextBox.Password = sharedState.Settings.System.Smtp.Password;
      this.SizeLimitTextBox.Text = $"{sharedState.Settings.System.Smtp.SizeLimit}";
    }

    private void AddressBrowseButton_Click(object sender, RoutedEventArgs e)
    {
      var dlg = new GlobalAddressListDialog
      {
        Owner = this
      };

      // Only a true result copies the pick, and the address list dialog enables its OK button only
      // when exactly one entry is selected.
      if (dlg.ShowDialog().Value)
      {
        FromAddressTextBox.Text = dlg.Selected.Email;
        FromNameTextBox.Text = dlg.Selected.Name;
      }
    }

    private void SmtpPortTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      // Marking the input handled discards the typed characters, so keystrokes failing IsUIntInput
      // never reach the box.
      e.Handled = !e.Text.IsUIntInput();
    }

    private void SmtpPortTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
      // Writing the normalised value back shows the user the number that OK or Test will actually
      // use.
      var port = SmtpPort;
      SmtpPortTextBox.Text = $"{port}";
    }

    private void SizeLimitTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      e.Handled = !e.Text.IsUIntInput();
    }

    private void SizeLimitTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
      var limit = SizeLimit;
      SizeLimitTextBox.Text = $"{limit}";
    }

    /// <summary>
    /// This builds a separate SmtpSettings from the controls, so a test send leaves the stored
    /// settings untouched.
    /// </summary>
    private SmtpSettings GetSettings()
    {
      return new SmtpSettings()
      {
        FromAddress = this.FromAddressTextBox.Text,
        FromName = this.FromNameTextBox.Text,
        Server = this.SmtpServerTextBox.Text,
        Port = this.SmtpPort,
        UseSsl = this.SmtpSslCheckBox.IsChecked.Value,
        User = this.SmtpUserTextBox.Text,
        Password = this.SmtpPasswordTextBox.Password,
        SizeLimit = this.SizeLimit
      };
    }

    private async void TestButton_Click(object sender, RoutedEventArgs e)
    {
      // Disabling the window blocks a second test or OK while the send runs, and the finally block
      // re-enables it even if SendTest throws; ConfigureAwait(true) resumes on the UI thread,
      // where IsEnabled may be set.
      this.IsEnabled = false;
      try
      {
        await EmailHelper.SendTest(GetSettings(), CancellationToken.None)
          .ConfigureAwait(true);
      }
      finally
      {
        this.IsEnabled = true;
      }
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
      sharedState.Settings.System.Smtp.FromAddress = FromAddressTextBox.Text;
      sharedState.Settings.System.Smtp.FromName = FromNameTextBox.Text;
      sharedState.Settings.System.Smtp.Server = SmtpServerTextBox.Text;
      sharedState.Settings.System.Smtp.Port = SmtpPort;
      sharedState.Settings.System.Smtp.UseSsl = SmtpSslCheckBox.IsChecked.Value;
      sharedState.Settings.System.Smtp.User = SmtpUserTextBox.Text;
      sharedState.Settings.System.Smtp.Password = SmtpPasswordTextBox.Password;
      sharedState.Settings.System.Smtp.SizeLimit = SizeLimit;
      // Serialization happens once, after every field is assigned, so the persisted settings are
      // complete.
      sharedState.Settings.System.Serialize();

      // A true result tells the caller the settings were saved; Cancel and Close leave the result
      // unset.
      this.DialogResult = true;
      this.Close();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    public override List<Button> GetRemoteButtons()
    {
      return new List<Button>() { CloseButton };
    }

    public override List<string> GetRemoteTexts()
    {
      return new List<string>() { Properties.Resources.EmailSettingsDialog_Title };
    }
  }
}
