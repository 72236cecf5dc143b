/*
 * Lets the user choose where scans go: to a file, by email, or to one of the printers reported by
 * the shared printer interface. On each settings update, OnSettingsUpdated stops the status timer,
 * rebuilds the combo entries from the printer lists, reselects the entry that matches the stored
 * scan output, and restarts the timer when needed. Choosing an entry writes the output type and
 * printer name into the shared scan settings and broadcasts a ScanSetup update. Picking a printer
 * other than the current one first switches the printer through the printer helper. While a
 * printer with bidirectional support is the output, the timer polls bidirectional info every five
 * seconds and sends a Bidir update once UpdateBidirInfo returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.PropertyInterface.ResultTypes;
using JalvaRex.Dialogs;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaktionslogik für OutputPanel.xaml
    /// </summary>
    public partial class OutputPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();
        public ObservableCollection<ValueTextEntry<int>> OutputEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();
        /// <summary>
        /// Polls bidirectional printer status and is started only while printer output is selected
        /// and bidirectional communication is supported.
        /// </summary>
        private readonly DispatcherTimer timer = new DispatcherTimer();

        public OutputPanel()
        {
            InitializeComponent();
            DataContext = this;
            timer.Interval = TimeSpan.FromSeconds(5);
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// The values are negative so they never collide with printer entries, whose values are
        /// list indices starting at 0.
        /// </summary>
        private enum SpecialEntry
        {
            File = -10,
            Email = -20,
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Stopped first so that no tick fires during the refresh, and so that a restart below
            // begins a full five-second interval.
            timer.Stop();
            UpdateOutputEntries();
            SelectPrinterEntry();
            StartTimerIfNecessary();
            Helpers.FormattingHelper.Update(OutputComboBox);
        }

        public bool BidirSupported { get; set; }
        public bool BidirUp { get; set; }
        public EnumerationResult<string> Printers { get; set; }
        public EnumerationResult<string> DriverNames { get; set; }
        public ValueResult<string> CurrentPrinter { get; set; }

        /// <summary>
        /// The timer is stopped while the await runs so ticks cannot overlap. On true it stays
        /// stopped here and the Bidir update is sent; otherwise polling resumes.
        /// </summary>
        private async void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            if (await SharedState.PrinterInterface.UpdateBidirInfo())
            {
                SharedState.Update.SendSettingsUpdated(UpdateType.Bidir, "");
            }
            else
            {
                StartTimerIfNecessary();
            }
        }

        private void StartTimerIfNecessary()
        {
            if (SharedState.Settings.Scan.Output == OutputType.Printer && BidirSupported)
            {
                timer.Start();
            }
        }

        /// <summary>
        /// Reads the printer state on a pool thread and blocks until it is done, then builds the
        /// entries: File (-10), Email (-20), a null placeholder, and then one entry per localized
        /// printer name whose value is its list index.
        /// </summary>
        private void UpdateOutputEntries()
        {
            Task.Run(() =>
            {
                SharedState.PrinterInterface.UpdateIfNecessary().Wait();
                BidirSupported = SharedState.PrinterInterface.IsBidirCommunicationUp.IsSupported().Result;
                BidirUp = SharedState.PrinterInterface.IsBidirCommunicationUp.Get().Result;
            }).Wait();

            Printers = SharedState.PrinterInterface.Printers;
            DriverNames = SharedState.PrinterInterface.DriverNames;
            CurrentPrinter = SharedState.PrinterInterface.PrinterName;

            var entries = new List<ValueTextEntry<int>>
            {
                new ValueTextEntry<int>
                {
                    Value = (int)SpecialEntry.File,
                    Text = Properties.Resources.OutputPanel_FileEntry,
                },
                new ValueTextEntry<int>
                {
                    Value = (int)SpecialEntry.Email,
                    Text = Properties.Resources.OutputPanel_EmailEntry,
                },
                null,
            };
            // Entry value i is later used to index Printers.Hardcoded and DriverNames.Hardcoded,
            // so those lists must be in the same order as Printers.Localized.
            for (int i = 0; i < Printers.Localized.Count; ++i)
            {
                entries.Add(new ValueTextEntry<int>
                {
                    Value = i,
                    Text = Printers.Localized[i],
                });
            }
            OutputEntries.SetRange(entries);
        }

        private void SelectPrinterEntry()
        {
            switch (SharedState.Settings.Scan.Output)
            {
                case OutputType.File:
                    // Assigns only when the value differs, so a refresh that keeps the same choice
                    // leaves the selection untouched.
                    if (!((int)SpecialEntry.File).Equals(OutputComboBox.SelectedValue))
                    {
                        OutputComboBox.SelectedValue = (int)SpecialEntry.File;
                    }
                    break;
                case OutputType.Email:
                    if (!((int)SpecialEntry.Email).Equals(OutputComboBox.SelectedValue))
                    {
                        OutputComboBox.SelectedValue = (int)SpecialEntry.Email;
                    }
                    break;
                case OutputType.Printer:
                    // Falls back from the stored printer name to the interface's current printer,
                    // then to the first printer. With Hardcoded ["A","B"], a stored "B" gives 1. A
                    // missing name with current printer "A" gives 0. If neither is found the
                    // result is -1, which is clamped to 0.
                    int selected = Printers.Hardcoded.IndexOf(SharedState.Settings.Scan.Printer.Name);
                    if (selected < 0)
                    {
                        selected = Printers.Hardcoded.IndexOf(CurrentPrinter.Hardcoded);
                    }
                    selected = Math.Max(0, selected);
                    if (!selected.Equals(OutputComboBox.SelectedValue))
                    {
                        OutputComboBox.SelectedValue = selected;
                    }
                    break;
                default:
                    Log.WriteLine(Log.Level.Warning, $"Unknown output: {SharedState.Settings.Scan.Output}");
                    // An unknown output type is logged and then shown as file output.
                    goto case OutputType.File;
            }
        }

        private void OutputComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Returns early when no entry is selected, because the cast below needs a value.
            if (OutputComboBox.SelectedValue == null)
            {
                return;
            }

            int index = (int)OutputComboBox.SelectedValue;
            switch (index)
            {
                case (int)SpecialEntry.File:
                    if (SharedState.Settings.Scan.Output != OutputType.File)
                    {
                        SharedState.Settings.Scan.Output = OutputType.File;
                        SendSettingsUpdated();
                    }
                    break;
                case (int)SpecialEntry.Email:
                    if (SharedState.Settings.Scan.Output != OutputType.Email)
                    {
                        // Without an SMTP setup, the email settings dialog is shown modally first.
                        // The output is switched to Email whatever the dialog result.
                        if (!SharedState.Settings.System.Smtp.HasSetup())
                        {
                            new EmailSettingsDialog(SharedState) {Owner = Application.Current.MainWindow}.ShowDialog();
                        }
                        SharedState.Settings.Scan.Output = OutputType.Email;
                        SendSettingsUpdated();
                    }
                    break;
                default:
                    // Printer entries carry their list index, which is used for both the name list
                    // and the driver list.
                    string printer = Printers.Hardcoded[index];
                    string driverName = DriverNames.Hardcoded[index];
                    // The printer is switched through the helper only when it differs from the
                    // interface's current printer, and this call blocks until the switch
                    // completes.
                    if (CurrentPrinter.Hardcoded != printer)
                    {
                        Task.Run(() =>
                        {
                            Helpers.PrinterHelper.SelectPrinter(printer, driverName, SharedState).Wait();
                        }).Wait();
                    }
                    // The settings are written and the update is broadcast only when the output
                    // type or the stored printer name actually changes.
                    if (SharedState.Settings.Scan.Output != OutputType.Printer
                        || SharedState.Settings.Scan.Printer.Name != printer)
                    {
                        SharedState.Settings.Scan.Output = OutputType.Printer;
                        SharedState.Settings.Scan.Printer.Name = printer;
                        SendSettingsUpdated();
                    }
                    break;
            }
        }

        private void SendSettingsUpdated()
        {
            // The label falls back to an empty string when the resource is null, and the combo's
            // text is sent as the chosen value.
            SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.OutputPanel_Label ?? "", OutputComboBox.Text);
        }
    }
}
