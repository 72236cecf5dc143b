using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.Dialogs;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// The e-mail recipient: typed in, or picked from the address book or the global address list.
    /// </summary>
    public partial class ToAddressPanel : BaseUpdatingPanel
    {
        /// <summary>
        /// Negative values keep these entries apart from address book indices, which start at 0.
        /// </summary>
        private enum SpecialEntry
        {
            Setup = -10,
            GlobalAddressList = -20
        }

        /// <summary>
        /// Raises TextChangedTimeout after typing pauses, so the address is committed without
        /// leaving the box.
        /// </summary>
        private readonly TypingAssistant typingAssistant;

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ObservableCollection<ValueTextEntry<int>> AddressEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

        /// <summary>
        /// Address book from the last rebuild; a combo value of 0 or more is an index into it.
        /// </summary>
        private List<EmailEntry> AddressList { get; set; } = new List<EmailEntry>();

        public ToAddressPanel()
        {
            InitializeComponent();
            DataContext = this;
            typingAssistant = new TypingAssistant(AddressComboBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // The address book can change in its dialog, so the list is rebuilt on every update.
            UpdateAddressEntries();
            ShowToAddress();

            FormattingHelper.Update(AddressComboBox, false, false);
        }

        private void UpdateAddressEntries()
        {
            // The null item stands between the two dialog entries and the address book.
            var entries = new List<ValueTextEntry<int>>
            {
                new ValueTextEntry<int> { Value = (int)SpecialEntry.Setup, Text = Properties.Resources.List_SetupEntry },
                new ValueTextEntry<int> { Value = (int)SpecialEntry.GlobalAddressList, Text = Properties.Resources.ToAddressPanel_GlobalAddressListEntry },
                null
            };

            AddressList = SharedState.EmailAddressList.Get();
            for (int i = 0; i < AddressList.Count; i++)
            {
                entries.Add(new ValueTextEntry<int> { Value = i, Text = AddressList[i].Text });
            }

            AddressEntries.SetRange(entries);
        }

        /// <summary>
        /// The list only offers choices: nothing stays selected, and the box shows the stored
        /// address.
        /// </summary>
        private void ShowToAddress()
        {
            // Clearing the selection also clears the text, so the address is written after it.
            if (AddressComboBox.SelectedIndex >= 0)
            {
                AddressComboBox.SelectedIndex = -1;
            }

            // Only overwrites the box when the stored address differs, so text being typed is not
            // replaced by its own echo.
            if (AddressComboBox.Text != SharedState.Settings.Scan.Email.ToAddress)
            {
                AddressComboBox.Text = SharedState.Settings.Scan.Email.ToAddress;
            }
        }

        private void AddressComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is null while the items are replaced or the selection is cleared;
            // ignore it.
            if (AddressComboBox.SelectedValue == null)
            {
                return;
            }

            switch ((int)AddressComboBox.SelectedValue)
            {
                case (int)SpecialEntry.Setup:
                    var addressListDialog = new EmailAddressListDialog(SharedState)
                    {
                        Owner = Application.Current.MainWindow
                    };

                    // The dialog may change the address book, so a system update follows to
                    // rebuild the entries.
                    addressListDialog.ShowDialog();

                    SharedState.Update.SendSettingsUpdated(UpdateType.System, "", "");
                    break;
                case (int)SpecialEntry.GlobalAddressList:
                    var globalAddressListDialog = new GlobalAddressListDialog()
                    {
                        Owner = Application.Current.MainWindow
                    };

                    // OK is only enabled with exactly one contact selected.
                    if (globalAddressListDialog.ShowDialog() == true)
                    {
                        UpdateToAddress(globalAddressListDialog.Selected);
                    }
                    break;
                default:
                    UpdateToAddress(AddressList[(int)AddressComboBox.SelectedValue]);
                    break;
            }

            // The combo box sets its text from the chosen entry after this handler returns, so
            // the stored address is shown again afterwards rather than here.
            Dispatcher.BeginInvoke(new Action(ShowToAddress));
        }

        /// <summary>
        /// A chosen entry sets both the address and the recipient's name.
        /// </summary>
        private void UpdateToAddress(EmailEntry entry)
        {
            if (SharedState.Settings.Scan.Email.ToAddress != entry.Email || SharedState.Settings.Scan.Email.ToName != entry.Name)
            {
                SharedState.Settings.Scan.Email.ToAddress = entry.Email;
                SharedState.Settings.Scan.Email.ToName = entry.Name;
                SendSettingsUpdated();
            }
        }

        /// <summary>
        /// Commits through the same path as losing focus; the event args are not used there, so
        /// null is passed.
        /// </summary>
        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            AddressComboBox_LostFocus(sender, null);
        }

        private void AddressComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // While an entry is selected the box holds that entry's text, not a typed address.
            if (AddressComboBox.SelectedIndex >= 0)
            {
                return;
            }

            // The comparison makes the timeout commit and a later focus loss send only one update
            // for the same text.
            if (SharedState.Settings.Scan.Email.ToAddress != AddressComboBox.Text)
            {
                SharedState.Settings.Scan.Email.ToAddress = AddressComboBox.Text;
                SendSettingsUpdated();
            }
        }

        private void SendSettingsUpdated()
        {
            SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ToAddressPanel_Label ?? "", SharedState.Settings.Scan.Email.ToAddress);
        }
    }
}
