/*
 * Edits the remote access settings: the enabled flag, a listening IP chosen from the IP-enabled
 * network adapters, and a port. It also shows a link and QR code for the saved configuration.
 * Control edits only set the changed flag, and Update then shows the unavailable placeholder and
 * hides the QR code, because both are built from saved settings, not pending ones. Apply and OK
 * write the settings, serialize them and raise the remote-settings-changed event; Apply also
 * rebuilds the QR code and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GS.Logic.OS.Setup;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.State;

namespace JalvaRex.Dialogs
{
    public partial class RemoteSettingsDialog : BaseDialogWindow
    {
        private readonly TypingAssistant typingAssistant;
        private readonly SharedState sharedState;

        private DrawingImage qrImage;
        /// <summary>
        /// True once any control has differed from the saved settings.
        /// </summary>
        private bool changed;

        public ObservableCollection<ValueTextEntry<string>> IpEntries { get; } = new ObservableCollection<ValueTextEntry<string>>();

        public RemoteSettingsDialog(SharedState sharedState)
        {
            InitializeComponent();
            DataContext = this;

            this.sharedState = sharedState;
            Initialize();
            UpdateQR();
            Update();

            // Typing pauses in the port box run the same normalization as leaving it.
            typingAssistant = new TypingAssistant(PortTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        /// <summary>
        /// The box text is parsed, given the fallback 8080, and clamped to the TCP port range 1 to
        /// 65535.
        /// </summary>
        public int ClampedPort => PortTextBox.Text.ParseInt().Default(8080).Clamp(1, 65535);

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void Initialize()
        {
            EnableCheckBox.IsChecked = sharedState.Settings.System.RemoteEnabled;
            PortTextBox.Text = $"{sharedState.Settings.System.RemotePort}";

            var ips = NetworkSetup.GetAdapters().Where(x => x.IPEnabled).Select(x => x.IPAddress).ToList();
            var entries = ips.Select(x => new ValueTextEntry<string>() { Text = x, Value = x }).ToList();

            IpEntries.SetRange(entries);

            // The saved IP is preselected only if an adapter still has it. With no saved IP and
            // exactly one adapter, that adapter is chosen; otherwise nothing is selected, and
            // Apply and OK stay disabled while remote access is checked.
            if (ips.Contains(sharedState.Settings.System.RemoteIp))
            {
                IpComboBox.SelectedValue = sharedState.Settings.System.RemoteIp;
            }
            else if (string.IsNullOrEmpty(sharedState.Settings.System.RemoteIp) && entries.Count == 1)
            {
                IpComboBox.SelectedIndex = 0;
            }

            // Setting the controls above can fire their change handlers and set the flag, so it is
            // cleared to treat the loaded values as unchanged.
            changed = false;
        }

        private void Update()
        {
            IpLabel.IsEnabled = EnableCheckBox.IsChecked.Value;
            IpComboBox.IsEnabled = EnableCheckBox.IsChecked.Value;
            PortLabel.IsEnabled = EnableCheckBox.IsChecked.Value;
            PortTextBox.IsEnabled = EnableCheckBox.IsChecked.Value;

            // Link and QR code are shown only when remote access is saved as enabled and nothing
            // is pending.
            var valid = sharedState.Settings.System.RemoteEnabled && !changed;
            QRImage.Visibility = valid && QRImage.Source != null ? Visibility.Visible : Visibility.Hidden;

            if (valid)
            {
                LinkTextBox.Text = Link;
            }
            else
            {
                LinkTextBox.Text = Properties.Resources.RemoteSettingsDialog_LinkNotAvailable;
            }

            // Saving is allowed when remote access is unchecked or an IP is selected.
            ApplyButton.IsEnabled = !EnableCheckBox.IsChecked.Value || !string.IsNullOrEmpty(IpComboBox.SelectedValue as string);
            OKButton.IsEnabled = !EnableCheckBox.IsChecked.Value || !string.IsNullOrEmpty(IpComboBox.SelectedValue as string);
        }

        private string Link => $"http://{sharedState.Settings.System.RemoteIp}:{sharedState.Settings.System.RemotePort}";

        private void UpdateQR()
        {
            try
            {
                qrImage = QRHelper.CreateImage(Link);
                QRImage.Source = qrImage;
            }
            catch (Exception)
            {
                // A QR image that cannot be built is cleared, which keeps it hidden in Update.
                QRImage.Source = null;
            }
        }

        private void EnableCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The change handlers only ever set the flag; toggling back to the saved value does not
            // clear it. Only applying resets it.
            changed |= EnableCheckBox.IsChecked.Value != sharedState.Settings.System.RemoteEnabled;
            Update();
        }

        private void IpComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            changed |= (string)IpComboBox.SelectedValue != sharedState.Settings.System.RemoteIp;
            Update();
        }

        private void PortTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text that IsUIntInput rejects is swallowed before it reaches the box.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Passes null event args; the LostFocus handler does not read them.
            PortTextBox_LostFocus(sender, null);
        }

        private void PortTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var port = ClampedPort;
            // Writes the normalized port back, so 70000 is shown as 65535.
            PortTextBox.Text = $"{port}";

            changed |= port != sharedState.Settings.System.RemotePort;
            Update();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (changed)
            {
                ApplyChanges();
            }
            // OK does not set DialogResult, while Cancel and Close set it to false.
            Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyChanges();
            // Cleared after the settings are written, so Update shows the new link and QR code.
            changed = false;
            UpdateQR();
            Update();
        }

        private void ApplyChanges()
        {
            sharedState.Settings.System.RemoteEnabled = EnableCheckBox.IsChecked.Value;
            sharedState.Settings.System.RemoteIp = (string)IpComboBox.SelectedValue;
            sharedState.Settings.System.RemotePort = ClampedPort;
            // Settings are persisted before the change event is sent.
            sharedState.Settings.System.Serialize();
            try
            {
                // The wait cursor covers only the event call and is removed in finally, even if a
                // listener throws.
                Mouse.OverrideCursor = Cursors.Wait;
                sharedState.Events.SendRemoteSettingsChanged(this, sharedState.Settings.System);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        public override List<System.Windows.Controls.Button> GetRemoteButtons()
        {
            return new List<System.Windows.Controls.Button>() { CancelButton };
        }

        public override List<string> GetRemoteTexts()
        {
            // The link line uses the box's current text, which is the placeholder while the link
            // is not valid.
            return new List<string>() { Properties.Resources.RemoteSettingsDialog_Title, Properties.Resources.RemoteSettingsDialog_LinkTitle + ": " + LinkTextBox.Text };
        }
    }
}
