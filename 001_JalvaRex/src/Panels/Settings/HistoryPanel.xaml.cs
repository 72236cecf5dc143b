/*
 * Shows the preview history as a combo box of steps, with undo and redo buttons. Each settings
 * update rebuilds the list and the button states from the shared update state. The user's picks
 * and clicks are only sent out as history events, and the state is not changed here. The panel is
 * disabled while the data size is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;

namespace JalvaRex.Panels.Settings
{

    /// <summary>
    /// Interaction logic for HistoryPanel.xaml
    /// </summary>
    public partial class HistoryPanel : BaseUpdatingPanel
    {

        protected override sealed List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();
        public ObservableCollection<ValueTextEntry<int>> HistoryEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

        public HistoryPanel()
        {
            InitializeComponent();

            // Makes the panel itself the binding source, so its public HistoryEntries can be
            // bound.
            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            IsEnabled = !SharedState.GetDataSize().IsEmpty;

            UndoButton.IsEnabled = SharedState.Update.HasUndo;
            RedoButton.IsEnabled = SharedState.Update.HasRedo;

            UpdateHistoryEntries();

            FormattingHelper.Update(HistoryComboBox, false, false);
        }

        private void UpdateHistoryEntries()
        {
            var history = SharedState.Update.GetPreviewHistory();

            // Entry 0 is always the reset entry, and history item 0 is never listed, so each
            // entry's Value equals its history index. For example, a history of 3 items gives
            // values 0, 1 and 2, with the reset text for 0 and "ID : Value" for 1 and 2.
            var entries = new List<ValueTextEntry<int>> { new ValueTextEntry<int> { Text = Properties.Resources.HistoryPanel_ResetEntry, Value = 0 } };

            for (int i = 1; i < history.Count; i++)
                entries.Add(new ValueTextEntry<int> { Text = $"{history[i].ID} : {history[i].Value}", Value = i });

            HistoryEntries.SetRange(entries);
            // Selecting the current PreviewIndex can raise SelectionChanged, but the handler sends
            // nothing when the index already matches.
            HistoryComboBox.SelectedIndex = SharedState.Update.PreviewIndex;
        }

        private void HistoryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null while nothing is selected, for example while the entries are
            // being replaced.
            if (HistoryComboBox.SelectedValue == null)
                return;

            int targetIndex = (int)HistoryComboBox.SelectedValue;
            if (targetIndex != SharedState.Update.PreviewIndex)
                SharedState.Events.SendHistoryEvent(this, HistoryEventType.Index, targetIndex);
        }

        private void UndoButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Events.SendHistoryEvent(this, HistoryEventType.Undo);
        }

        private void RedoButton_Click(object sender, RoutedEventArgs e)
        {
            SharedState.Events.SendHistoryEvent(this, HistoryEventType.Redo);
        }

    }
}
