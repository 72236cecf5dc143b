using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GS.Logic.OS;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.State;

namespace JalvaRex.Dialogs
{
    /// <summary>
    /// Chooses which paper series the size list offers and edits the custom sizes. Added and
    /// deleted custom sizes are saved at once (PaperSizes writes Custom.xml); the series choice is
    /// saved on OK only.
    /// </summary>
    public partial class PaperSizesDialog : BaseDialogWindow
    {
        private readonly SharedState sharedState;

        /// <summary>
        /// The custom sizes: Value is the name, Text the name with the size.
        /// </summary>
        public ObservableCollection<ValueTextEntry<string>> CustomEntries { get; } = new ObservableCollection<ValueTextEntry<string>>();

        public PaperSizesDialog(SharedState sharedState)
        {
            InitializeComponent();
            DataContext = this;

            this.sharedState = sharedState;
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
            var system = sharedState.Settings.System;
            ShowIsoCheckBox.IsChecked = system.ShowIso;
            ShowAnsiCheckBox.IsChecked = system.ShowAnsi;
            ShowArchCheckBox.IsChecked = system.ShowArch;
            ShowCustomCheckBox.IsChecked = system.ShowCustom;

            // New sizes are typed in the user's units.
            var units = system.Units.Text();
            WidthLabel.Content = $"{Properties.Resources.PaperSizesDialog_WidthLabel} ({units})";
            LengthLabel.Content = $"{Properties.Resources.PaperSizesDialog_LengthLabel} ({units})";

            UpdateCustomEntries();
            Update();
        }

        private void UpdateCustomEntries()
        {
            CustomEntries.Clear();
            foreach (var size in sharedState.PaperSizes.GetCustom())
            {
                // Each size is shown in the units it was entered in.
                CustomEntries.Add(new ValueTextEntry<string>
                {
                    Value = size.Name,
                    Text = $"{size.Name} ({size.Width.ToString(Culture.UICulture)} x {size.Length.ToString(Culture.UICulture)} {size.Units.Text()})"
                });
            }
        }

        private float? NewWidth => WidthTextBox.Text.ParseFloat();

        private float? NewLength => LengthTextBox.Text.ParseFloat();

        private string NewName => NameTextBox.Text.Trim();

        /// <summary>
        /// A size can be added with a name not yet in the custom list and a width and length above
        /// zero; a size can be deleted when one is selected.
        /// </summary>
        private void Update()
        {
            AddButton.IsEnabled = NewName.Length > 0
                && CustomEntries.All(x => x.Value != NewName)
                && NewWidth > 0
                && NewLength > 0;

            DeleteButton.IsEnabled = CustomListBox.SelectedItems.Count > 0;
        }

        private void SizeTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text changes fire while InitializeComponent is still building the controls.
            if (AddButton == null || DeleteButton == null)
                return;

            Update();
        }

        private void DecimalTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.IsDecimalInput();
        }

        private void CustomListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Update();
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            sharedState.PaperSizes.Add(new PaperSize
            {
                Name = NewName,
                Width = NewWidth.Value,
                Length = NewLength.Value,
                Units = sharedState.Settings.System.Units
            });

            NameTextBox.Text = "";
            WidthTextBox.Text = "";
            LengthTextBox.Text = "";

            UpdateCustomEntries();
            Update();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var names = CustomListBox.SelectedItems.Cast<ValueTextEntry<string>>().Select(x => x.Value).ToList();
            sharedState.PaperSizes.Remove(names);

            UpdateCustomEntries();
            Update();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            var system = sharedState.Settings.System;
            var showIso = ShowIsoCheckBox.IsChecked.Value;
            var showAnsi = ShowAnsiCheckBox.IsChecked.Value;
            var showArch = ShowArchCheckBox.IsChecked.Value;
            var showCustom = ShowCustomCheckBox.IsChecked.Value;

            if (system.ShowIso != showIso || system.ShowAnsi != showAnsi || system.ShowArch != showArch || system.ShowCustom != showCustom)
            {
                system.ShowIso = showIso;
                system.ShowAnsi = showAnsi;
                system.ShowArch = showArch;
                system.ShowCustom = showCustom;
                system.Serialize();
            }

            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        public override List<Button> GetRemoteButtons()
        {
            // A remote client is offered only Cancel, so it cannot change the sizes.
            return new List<Button>() { CancelButton };
        }

        public override List<string> GetRemoteTexts()
        {
            return new List<string>() { Properties.Resources.PaperSizesDialog_Title };
        }
    }
}
