/*
 * Binds the language and units lists to two combo boxes that start on the values in the system
 * settings. On OK, any difference is written back to those settings and serialized once. Cancel
 * and the close button end the dialog with false and change nothing. A remote client sees only the
 * dialog title and the Cancel button.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using JalvaRex.State;

namespace JalvaRex.Dialogs
{
    /// <summary>
    /// Sets the program language and the units sizes are shown in. ShowDialog returns true when
    /// OK saved a change.
    /// </summary>
    public partial class RegionalSettingsDialog : BaseDialogWindow
    {
        private readonly SharedState sharedState;

        /// <summary>
        /// A new collection is built for each dialog; each entry's Value is what the combo box's
        /// SelectedValue is matched against.
        /// </summary>
        public ObservableCollection<ValueTextEntry<Language>> LanguageEntries { get; } = EntryCollectionHelper.GetLanguageCollection();

        public ObservableCollection<ValueTextEntry<Units>> UnitsEntries { get; } = EntryCollectionHelper.GetUnitsCollection();

        public RegionalSettingsDialog(SharedState sharedState)
        {
            InitializeComponent();
            DataContext = this;

            this.sharedState = sharedState;

            // Language None has no entry, so nothing is selected until the user picks one.
            LanguageComboBox.SelectedValue = sharedState.Settings.System.Language;
            UnitsComboBox.SelectedValue = sharedState.Settings.System.Units;
        }

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        /// <summary>
        /// A changed language is announced with the notice that it needs a restart.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            var system = sharedState.Settings.System;
            // With nothing selected, SelectedValue is null, the cast gives null and the saved
            // value is kept; for example, a None language with no pick stays None and counts as
            // unchanged.
            var language = LanguageComboBox.SelectedValue as Language? ?? system.Language;
            var units = UnitsComboBox.SelectedValue as Units? ?? system.Units;

            var languageChanged = language != system.Language;
            // Either difference causes one serialization of the whole system settings; choosing
            // the same values writes nothing.
            var changed = languageChanged || units != system.Units;

            if (changed)
            {
                system.Language = language;
                system.Units = units;
                system.Serialize();
            }

            // The notice comes after saving, is owned by this dialog and is shown only for a
            // language change, never for units alone.
            if (languageChanged)
            {
                StyledMessageBox.Show(this, Properties.Resources.RegionalSettingsDialog_LanguageChangedText, Properties.Resources.RegionalSettingsDialog_LanguageChangedTitle);
            }

            // ShowDialog returns this value, so the caller learns whether anything was saved.
            DialogResult = changed;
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
            // Only Cancel is offered remotely, so a remote client cannot change the language or
            // units.
            return new List<Button>() { CancelButton };
        }

        public override List<string> GetRemoteTexts()
        {
            return new List<string>() { Properties.Resources.RegionalSettingsDialog_Title };
        }
    }
}
