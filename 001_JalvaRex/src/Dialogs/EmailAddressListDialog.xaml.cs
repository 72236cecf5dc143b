/*
 * Lets the user maintain the shared e-mail address list. Entries are added from the name and
 * address boxes, which start from the configured scan recipient or can be filled from the global
 * address list dialog, and are removed by selecting them in the list. After each add or remove,
 * the dialog reloads the list from shared state, refills the bound EmailEntries collection and
 * re-evaluates which buttons are enabled.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalvaRex.DataTypes;
using JalvaRex.State;

namespace JalvaRex.Dialogs
{
    public partial class EmailAddressListDialog : BaseDialogWindow
    {
        private readonly SharedState sharedState;

        /// <summary>
        /// Snapshot of the shared list and its display texts, kept at the same indices so that a
        /// selected text can be mapped back to its entry.
        /// </summary>
        private List<EmailEntry> addressList = new List<EmailEntry>();
        private List<string> textList = new List<string>();

        /// <summary>
        /// Bound to the list box through DataContext; it is refilled in place rather than replaced,
        /// so the binding sees the changes.
        /// </summary>
        public ObservableCollection<string> EmailEntries { get; private set; } = new ObservableCollection<string>();

        public EmailAddressListDialog(SharedState sharedState)
        {
            InitializeComponent();

            this.sharedState = sharedState;
            DataContext = this;

            Initialize();
        }

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void Initialize()
        {
            AddressTextBox.Text = sharedState.Settings.Scan.Email.ToAddress;
            NameTextBox.Text = sharedState.Settings.Scan.Email.ToName;

            UpdateAllSections();
        }

        private void UpdateAllSections()
        {
            UpdateRemoveSection();
            UpdateAddSection();
        }

        private void AddressTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateAddSection();
        }

        private void AddressTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateAddSection();
        }

        private void NameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateAddSection();
        }

        private void NameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateAddSection();
        }

        private void UpdateAddSection()
        {
            AddButton.IsEnabled = !addressList.Any(x => x.Name.ToUpperInvariant() == NameTextBox.Text.ToUpperInvariant() && x.Email.ToUpperInvariant() == AddressTextBox.Text.ToUpperInvariant());
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            sharedState.EmailAddressList.Add(new EmailEntry() { Name = NameTextBox.Text, Email = AddressTextBox.Text });

            // Reloads rather than appending locally, so the view reflects what the shared list
            // actually holds.
            UpdateAllSections();
        }

        private void GlobalAddressListButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new GlobalAddressListDialog() { Owner = this };

            var result = dialog.ShowDialog();
            if (result.Value)
            {
                AddressTextBox.Text = dialog.Selected.Email;
                NameTextBox.Text = dialog.Selected.Name;
                UpdateAddSection();
            }
        }

        private void UpdateRemoveSection()
        {
            addressList = sharedState.EmailAddressList.Get();
            textList = addressList.Select(x => x.Text).ToList();
            EmailEntries.Clear();
            textList.ForEach(x => EmailEntries.Add(x));

            UpdateRemoveButton();
        }

        private void EmailListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateRemoveButton();
        }

        private void UpdateRemoveButton()
        {
            RemoveButton.IsEnabled = EmailListBox.SelectedItems.Count > 0;
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // Each selected text is looked up in textList, indices outside addressList (such as -1
            // for a text not found) are dropped, and the remaining indices pick the entries to
            // remove.
            var removeEntries = EmailListBox.SelectedItems.Cast<string>().ToList()
                .Select(x => textList.IndexOf(x)).ToList()
                .Where(x => x >= 0 && x < addressList.Count).ToList()
                .Select(x => addressList[x]).ToList();
            sharedState.EmailAddressList.Remove(removeEntries);
            UpdateAllSections();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public override List<Button> GetRemoteButtons()
        {
            return new List<Button>() { CloseButton };
        }

        public override List<string> GetRemoteTexts()
        {
            return new List<string>() { Properties.Resources.EmailAddressListDialog_Title };
        }
    }
}
