/*
 * Offers the paper sources of the selected printer and hides the panel when the printer interface
 * reports no source method. Each settings update queries the source method and, depending on it, a
 * bidirectional or static source list plus the current source. It then rebuilds the combo entries
 * and selects the entry that matches the stored setting. Method, Source and CurrentSource are
 * shared between these steps and the selection handler, so the handler indexes the lists loaded by
 * the last refresh. Picking an entry writes the chosen source to the printer when it differs from
 * the current one, stores the media selection and paper source in the shared scan settings, and
 * broadcasts a ScanSetup update.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.PropertyInterface.ResultTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaktionslogik für PaperSourcePanel.xaml
    /// </summary>
    public partial class PaperSourcePanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();
        public ObservableCollection<ValueTextEntry<int>> PaperSourceEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

        public PaperSourcePanel()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// Set by UpdatePaperSourceEntries and read by every later step; None collapses the panel.
        /// </summary>
        private PrinterSourceMethod Method { get; set; }
        private EnumerationResult<string> Source { get; set; }
        private ValueResult<string> CurrentSource { get; set; }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            UpdatePaperSourceEntries();
            SelectPaperSource();
            // Set after the refresh, so the visibility reflects the method that was just queried.
            Visibility = Method == PrinterSourceMethod.None ? Visibility.Collapsed : Visibility.Visible;
            Helpers.FormattingHelper.Update(PaperSourceComboBox);
        }

        /// <summary>
        /// The printer interface is queried on a pool thread, and this call blocks until that work
        /// finishes.
        /// </summary>
        private void UpdatePaperSourceEntries()
        {
            Task.Run(() =>
            {
                Method = SharedState.PrinterInterface.GetSourceMethod().Result;

                switch (Method)
                {
                    // For None or an unknown method, Source and CurrentSource keep the values from
                    // the previous refresh.
                    default:
                        break;
                    case PrinterSourceMethod.MediaName:
                        // Media-name printers offer no source list, only the single
                        // media-selection entry built below. CurrentSource is left unchanged.
                        Source = EnumerationResult<string>.Empty;
                        break;
                    case PrinterSourceMethod.BidirSource:
                        // The combined source list depends on the configured system units.
                        Source = SharedState.PrinterInterface.GetCombinedBidirSource(SharedState.Settings.System.Units).Result;
                        CurrentSource = SharedState.PrinterInterface.BidirPaperSourceName.Get().Result;
                        break;
                    case PrinterSourceMethod.StaticSource:
                        Source = SharedState.PrinterInterface.StaticPaperSource.GetEnumeration().Result;
                        CurrentSource = SharedState.PrinterInterface.StaticPaperSource.Get().Result;
                        break;
                }
            }).Wait();

            var entries = new List<ValueTextEntry<int>>();

            switch (Method)
            {
                case PrinterSourceMethod.MediaName:
                    // This is the only entry, and its value is -10, outside the index range that
                    // source entries use.
                    entries.Add(new ValueTextEntry<int>
                    {
                        Value = (int)SpecialEntry.MediaSelection,
                        Text = MediaSelectionMethod.Media.Text()
                    });
                    break;
                case PrinterSourceMethod.BidirSource:
                case PrinterSourceMethod.StaticSource:
                    // Each entry's value is its index, so Source.Localized must be at least as
                    // long as Source.Hardcoded and in the same order.
                    for (int i = 0; i < Source.Hardcoded.Count; ++i)
                    {
                        entries.Add(new ValueTextEntry<int>
                        {
                            Value = i,
                            Text = Source.Localized[i],
                        });
                    }
                    break;
                case PrinterSourceMethod.None:
                    break;
                default:
                    Log.WriteLine(Log.Level.Warning, $"Unknown source method: {Method}");
                    break;
            }
            PaperSourceEntries.SetRange(entries);
        }

        private void SelectPaperSource()
        {
            // Selection works by SelectedIndex, which is valid because entries are added in list
            // order with no placeholders.
            switch (Method)
            {
                case PrinterSourceMethod.MediaName:
                    if (PaperSourceComboBox.SelectedIndex != 0)
                    {
                        PaperSourceComboBox.SelectedIndex = 0;
                    }
                    break;
                case PrinterSourceMethod.BidirSource:
                case PrinterSourceMethod.StaticSource:
                    // Falls back from the stored paper source to the printer's current source,
                    // then to the first entry. With Hardcoded ["Auto","Tray1"], a stored "Tray1"
                    // selects 1. If neither the stored nor the current source is listed, the -1 is
                    // clamped to 0.
                    int selected = Source.Hardcoded.IndexOf(SharedState.Settings.Scan.Printer.PaperSource);
                    if (selected < 0)
                    {
                        selected = Source.Hardcoded.IndexOf(CurrentSource.Hardcoded);
                    }
                    selected = Math.Max(0, selected);
                    // Writes only when the index differs, so a refresh with an unchanged choice
                    // leaves the selection alone.
                    if (PaperSourceComboBox.SelectedIndex != selected)
                    {
                        PaperSourceComboBox.SelectedIndex = selected;
                    }
                    break;
                case PrinterSourceMethod.None:
                    break;
                default:
                    Log.WriteLine(Log.Level.Warning, $"Unknown source method: {Method}");
                    break;
            }
        }

        private void PaperSourceComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (PaperSourceComboBox.SelectedValue == null)
            {
                return;
            }
            switch (Method)
            {
                case PrinterSourceMethod.MediaName:
                    // Switching to media selection pushes the configured media type to the printer
                    // and refreshes bidirectional info before broadcasting. Nothing happens if
                    // media selection is already stored.
                    if (SharedState.Settings.Scan.Printer.MediaSelection != MediaSelectionMethod.Media)
                    {
                        SharedState.Settings.Scan.Printer.MediaSelection = MediaSelectionMethod.Media;
                        Task.Run(() =>
                        {
                            SharedState.PrinterInterface.MediaType.SetHardcoded(SharedState.Settings.Scan.Printer.MediaType).Wait();
                            SharedState.PrinterInterface.UpdateBidirInfo().Wait();
                        }).Wait();
                        SendSettingsUpdated();
                    }
                    break;
                case PrinterSourceMethod.BidirSource:
                    // SelectedValue is the entry's index into Source.Hardcoded.
                    int index = (int)PaperSourceComboBox.SelectedValue;

                    string source = Source.Hardcoded[index];
                    // The printer is written only when the source differs from the one read during
                    // the last refresh, and bidirectional info is refreshed afterwards.
                    if (CurrentSource.Hardcoded != source)
                    {
                        Task.Run(() =>
                        {
                            SharedState.PrinterInterface.BidirPaperSourceName.SetHardcoded(source).Wait();
                            SharedState.PrinterInterface.UpdateBidirInfo().Wait();
                        }).Wait();
                    }

                    // The first bidirectional source entry counts as media selection and any other
                    // entry as an explicit source. Index 0 stores Media, while index 2 stores
                    // Source with Source.Hardcoded[2].
                    var selection = index == 0 ? MediaSelectionMethod.Media : MediaSelectionMethod.Source;
                    if (SharedState.Settings.Scan.Printer.MediaSelection != selection
                        || SharedState.Settings.Scan.Printer.PaperSource != source)
                    {
                        SharedState.Settings.Scan.Printer.MediaSelection = selection;
                        SharedState.Settings.Scan.Printer.PaperSource = source;
                        SendSettingsUpdated();
                    }
                    break;
                case PrinterSourceMethod.StaticSource:
                    int staticIndex = (int)PaperSourceComboBox.SelectedValue;
                    string staticSource = Source.Hardcoded[staticIndex];
                    // Static sources always store Source selection, and they do not refresh
                    // bidirectional info after the printer is written.
                    if (CurrentSource.Hardcoded != staticSource)
                    {
                        Task.Run(() =>
                        {
                            SharedState.PrinterInterface.StaticPaperSource.SetHardcoded(staticSource).Wait();
                        }).Wait();
                    }

                    if (SharedState.Settings.Scan.Printer.MediaSelection != MediaSelectionMethod.Source 
                        || SharedState.Settings.Scan.Printer.PaperSource != staticSource)
                    {
                        SharedState.Settings.Scan.Printer.MediaSelection = MediaSelectionMethod.Source;
                        SharedState.Settings.Scan.Printer.PaperSource = staticSource;
                        SendSettingsUpdated();
                    }
                    break;
                // There is nothing to store when the printer offers no source method.
                case PrinterSourceMethod.None:
                    break;
            }
        }

        private void SendSettingsUpdated()
        {
            // The selected entry's text, since the combo text still holds the old choice while the
            // selection changes.
            SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.PaperSourcePanel_Label ?? "", ((ValueTextEntry<int>)PaperSourceComboBox.SelectedItem).Text);
        }

        /// <summary>
        /// Negative so that it cannot collide with source entry values, which start at 0.
        /// </summary>
        private enum SpecialEntry
        {
            MediaSelection = -10,
        }
    }
}
