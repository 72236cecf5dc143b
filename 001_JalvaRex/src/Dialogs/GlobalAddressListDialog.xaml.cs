/*
 * Lets the user pick one contact from a list loaded once by ADContacts.Search when the dialog is
 * built. The contacts are turned into EmailEntry objects and cached in allEmailEntries. Update
 * filters that cache against the search box and refills the bound EmailEntries collection, then
 * reselects the previously chosen item by its text. Selected returns an entry only when exactly
 * one item is selected, and the OK button is enabled under the same condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using GS.Logic.IO.Email;

namespace JalvaRex.Dialogs
{
	public partial class GlobalAddressListDialog : BaseDialogWindow
  {
    public ObservableCollection<ValueTextEntry<EmailEntry>> EmailEntries { get; private set; } = new ObservableCollection<ValueTextEntry<EmailEntry>>();
    private List<EmailEntry> allEmailEntries = new List<EmailEntry>();
    /// <summary>
    /// Starting at "*" makes the first Update rebuild the list, unless the box already holds "*".
    /// </summary>
    private string lastSearch = emptySearch;
    private const string emptySearch = "*";


    public GlobalAddressListDialog()
		{
			this.InitializeComponent();

      // Insert code required on object creation below this point.

      this.DataContext = this;

      Initialize();
    }

    public EmailEntry Selected
    {
      // Selecting zero or several items yields default, which matches the condition that disables
      // OK.
      get => EmailListBox.SelectedItems.Count == 1 ? (EmailEntry)EmailListBox.SelectedValue : default(EmailEntry);
    }

    private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton == MouseButton.Left)
        this.DragMove();
    }

    private void Initialize()
    {
      var contacts = ADContacts.Search();
      allEmailEntries = contacts.Select(x => EmailEntry.Create(x)).ToList();

      Update();
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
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

    private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
      Update();
    }

    private void EmailListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      Update();
    }

    private void Update()
    {
      // Upper-casing both sides invariantly gives a case-insensitive substring match: "ann"
      // matches a name "Joanne".
      var search = SearchTextBox.Text.ToUpperInvariant();
      // The rebuild is skipped when the text is unchanged, so selection changes only refresh the
      // OK button.
      if (search != lastSearch)
      {
        lastSearch = search;

        // The selection is captured before the collection is refilled, so it can be restored
        // afterwards.
        var entry = EmailListBox.SelectedItem;
        var filteredEntries = allEmailEntries
          .Where(x => x.Name.ToUpperInvariant().Contains(search) || x.Email.ToUpperInvariant().Contains(search))
          .Select(x => new ValueTextEntry<EmailEntry>() { Text = x.Text, Value = x })
          .ToList();

        EmailEntries.SetRange(filteredEntries);

        // Reselection matches on Text and takes the first hit, so with duplicate texts the
        // earliest one is chosen; if the entry was filtered out, nothing is selected.
        if (entry is ValueTextEntry<EmailEntry> sel)
        {
          var selectedText = sel.Text;
          var indices = EmailEntries
          .Select((x, index) => new { Text = x.Text, Index = index })
          .Where(x => x.Text == selectedText)
          .Select(x => x.Index)
          .ToList();

          if (indices.Count > 0)
            EmailListBox.SelectedIndex = indices[0];
        }
      }

      OKButton.IsEnabled = EmailListBox.SelectedItems.Count == 1;
    }

    public override List<Button> GetRemoteButtons()
    {
      return new List<Button>() { CancelButton };
    }

    public override List<string> GetRemoteTexts()
    {
      return new List<string>() { Properties.Resources.GlobalAddressListDialog_Title };
    }
  }
}
