/*
 * Turns one combo box choice into the scan size: automatic width and length, automatic width only,
 * manual entry, or one of the configured paper sizes. A further entry opens the paper-size setup
 * dialog. Each settings refresh rebuilds the entries from the paper sizes for the current system
 * settings and then selects the one that matches the stored auto flags or dimensions. A selection
 * writes the matching flags and dimensions and sends a ScanSetup update only when something
 * actually changes. Paper-size entries carry their index in PaperSizes as their value, so the list
 * and the entries must come from the same refresh.
 */
namespace JalvaRex.Panels.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using DataTypes;
    using DataTypes.Enums;

    using Dialogs;

    using ExtensionMethods;

    using Helpers;

    /// <summary>
    ///     OriginalSizePanel.xaml
    /// </summary>
    public partial class OriginalSizePanel
    {
        /// <summary>
        /// Negative values keep these entries apart from the paper-size entries, whose values are
        /// indices counting up from 0.
        /// </summary>
        private enum SpecialEntry
        {
            Auto = -10,
            AutoWidth = -20,
            Manual = -30,
            Setup = -40
        }

        /// <summary>
        /// Bound through the DataContext set in the constructor; UpdateSizeEntries refills this
        /// same instance.
        /// </summary>
        public ObservableCollection<ValueTextEntry<int>> SizeEntries { get; private set; } = new ObservableCollection<ValueTextEntry<int>>();

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        private List<PaperSize> PaperSizes { get; set; }

        public OriginalSizePanel()
        {
            InitializeComponent();

            DataContext = this;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            UpdateSizeEntries();
            SelectPaperSize();
            FormattingHelper.Update(SizeComboBox);
        }

        private void UpdateSizeEntries()
        {
            // The entries run in this order: Setup, a null, the three auto and manual choices,
            // another null, then one entry per paper size whose Value is its index.
            List<ValueTextEntry<int>> newEntries = new List<ValueTextEntry<int>>
            {
                new ValueTextEntry<int> { Value = (int)SpecialEntry.Setup, Text = Properties.Resources.List_SetupEntry },
                null,
                new ValueTextEntry<int> { Value = (int)SpecialEntry.Auto, Text = AutoSize.Auto.Text() },
                new ValueTextEntry<int> { Value = (int)SpecialEntry.AutoWidth, Text = AutoSize.AutoWidth.Text() },
                new ValueTextEntry<int> { Value = (int)SpecialEntry.Manual, Text = AutoSize.Manual.Text() },
                null
            };

            PaperSizes = SharedState.PaperSizes.Get(SharedState.Settings.System);
            for (int i = 0; i < PaperSizes.Count; i++)
            {
                newEntries.Add(new ValueTextEntry<int> { Value = i, Text = PaperSizes[i].Name });
            }

            SizeEntries.SetRange(newEntries);
        }

        private void SelectPaperSize()
        {
            // Both flags set picks Auto, and AutoWidth alone picks AutoWidth. Automatic length on
            // its own has no entry and falls through to the dimension match or Manual.
            if (SharedState.Settings.Scan.Scan.AutoWidth && SharedState.Settings.Scan.Scan.AutoLength)
            {
                SizeComboBox.SelectedValue = (int)SpecialEntry.Auto;
                return;
            }

            if (SharedState.Settings.Scan.Scan.AutoWidth)
            {
                SizeComboBox.SelectedValue = (int)SpecialEntry.AutoWidth;
                return;
            }

            for (int i = 0; i < PaperSizes.Count; i++)
            {
                float width = UnitsHelper.FromUnits(PaperSizes[i].Width, PaperSizes[i].Units);
                float length = UnitsHelper.FromUnits(PaperSizes[i].Length, PaperSizes[i].Units);
                // Each paper size is converted out of its own units before the comparison. A
                // difference under 0.001 in stored units counts as equal, so rounding from the
                // conversion still gives a match.
                if ((Math.Abs(width - SharedState.Settings.Scan.Scan.Width) < .001) && (Math.Abs(length - SharedState.Settings.Scan.Scan.Length) < .001))
                {
                    SizeComboBox.SelectedValue = i;
                    return;
                }
            }

            // this will cause a "manual"
            SizeComboBox.SelectedValue = (int)SpecialEntry.Manual;
        }

        private void SizeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no valued entry selected there is nothing to apply.
            if (SizeComboBox.SelectedValue == null)
            {
                return;
            }

            switch ((int)SizeComboBox.SelectedValue)
            {
                case (int)SpecialEntry.Setup:
                    PaperSizesDialog paperSizesDialog = new PaperSizesDialog(SharedState)
                    {
                        Owner = Application.Current.MainWindow
                    };

                    paperSizesDialog.ShowDialog();

                    // After the modal dialog closes, a System update with empty texts is sent and
                    // the selection is worked out again, so the box does not stay on Setup.
                    SharedState.Update.SendSettingsUpdated(UpdateType.System, "", "");

                    SelectPaperSize();

                    break;
                case (int)SpecialEntry.Manual:
                    // Manual clears both auto flags but keeps the width and length as stored; the
                    // width and length panels show themselves again once their flags are off.
                    if (SharedState.Settings.Scan.Scan.AutoWidth || SharedState.Settings.Scan.Scan.AutoLength)
                    {
                        SharedState.Settings.Scan.Scan.AutoWidth = false;
                        SharedState.Settings.Scan.Scan.AutoLength = false;

                        SendSettingsUpdated();
                    }

                    break;
                case (int)SpecialEntry.Auto:
                    if (!SharedState.Settings.Scan.Scan.AutoWidth || !SharedState.Settings.Scan.Scan.AutoLength)
                    {
                        SharedState.Settings.Scan.Scan.AutoWidth = true;
                        SharedState.Settings.Scan.Scan.AutoLength = true;

                        SendSettingsUpdated();
                    }

                    break;
                case (int)SpecialEntry.AutoWidth:
                    // Example: from Auto, with both flags set, choosing AutoWidth clears only
                    // AutoLength and sends one update; choosing it again finds nothing to change.
                    if (!SharedState.Settings.Scan.Scan.AutoWidth || SharedState.Settings.Scan.Scan.AutoLength)
                    {
                        SharedState.Settings.Scan.Scan.AutoWidth = true;
                        SharedState.Settings.Scan.Scan.AutoLength = false;

                        SendSettingsUpdated();
                    }

                    break;
                default:
                    PaperSize paperSize = PaperSizes[(int)SizeComboBox.SelectedValue];

                    float width = UnitsHelper.FromUnits(paperSize.Width, paperSize.Units);
                    float length = UnitsHelper.FromUnits(paperSize.Length, paperSize.Units);
                    // Any auto flag, or a dimension off by more than 0.001, counts as a change;
                    // picking the size already in effect sends nothing.
                    if (SharedState.Settings.Scan.Scan.AutoWidth || SharedState.Settings.Scan.Scan.AutoLength ||
                        ((Math.Abs(SharedState.Settings.Scan.Scan.Width - width) > 0.001) ||
                         (Math.Abs(SharedState.Settings.Scan.Scan.Length - length) > 0.001)))
                    {
                        SharedState.Settings.Scan.Scan.AutoWidth = false;
                        SharedState.Settings.Scan.Scan.AutoLength = false;
                        SharedState.Settings.Scan.Scan.Width = width;
                        SharedState.Settings.Scan.Scan.Length = length;

                        SendSettingsUpdated();
                    }

                    break;
            }
        }

        private void SendSettingsUpdated()
        {
            // The update carries the text shown in the combo box as its value.
            SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.OriginalSizePanel_Label ?? "", SizeComboBox.Text);
        }
    }
}
