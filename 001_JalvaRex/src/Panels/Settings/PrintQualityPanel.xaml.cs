using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.PropertyInterface.ResultTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for PrintQualityPanel.xaml
	/// </summary>
	public partial class PrintQualityPanel : BaseUpdatingPanel
	{
		/// <summary>
		/// The child panels that receive settings updates.
		/// </summary>
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		/// <summary>
		/// A collection of each of the print qualities available.
		/// </summary>
		public ObservableCollection<ValueTextEntry<int>> PrintQualityEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

		private EnumerationResult<string> PrintQualities { get; set; }
 		private ValueResult<string> CurrentPrintQuality { get; set; }

 		/// <summary>
		/// Initializes a new instance of the <see cref="PrintQualityPanel"/> class.
		/// </summary>
		public PrintQualityPanel() : base()
		{
			InitializeComponent();

			// Set the data context
			DataContext = this;
		}

		/// <summary>
		/// An overridable method called when the shared settings have been updated.
		/// The settings should always be checked when this method is called even if the <paramref name="sender"/> is this control.
		/// </summary>
		/// <param name="sender">The control that initiated the update.</param>
		/// <param name="e">The event's args.</param>
		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			UpdatePrintQualityEntries();
			SelectPrintQuality();

			FormattingHelper.Update(PrintQualityComboBox, false, false);
		}

		private void UpdatePrintQualityEntries()
		{
			// Run on a worker thread; Wait blocks the UI thread until it finishes
			Task.Run(() =>
			{
				// Get the print qualities from the printer
				PrintQualities = SharedState.PrinterInterface.Quality.GetEnumeration().Result;

				// Get the print quality from the printer
				CurrentPrintQuality = SharedState.PrinterInterface.Quality.Get().Result;
			}).Wait();

			// Create the combo box entries
			List<ValueTextEntry<int>> entries = new List<ValueTextEntry<int>>();
			// Each entry's value is its index into PrintQualities, which the selection handler
			// uses to find the hardcoded name.
			for (int i = 0; i < PrintQualities.Localized.Count; i++)
			{
				entries.Add(new ValueTextEntry<int> { Value = i, Text = PrintQualities.Localized[i] });
			}
			PrintQualityEntries.SetRange(entries);
		}

		private void SelectPrintQuality()
		{
			// Falls back from the saved quality to the printer's current quality, then to the
			// first entry.
			int index = PrintQualities.Hardcoded.IndexOf(SharedState.Settings.Scan.Printer.Quality);
			if (index < 0)
			{
				index = PrintQualities.Hardcoded.IndexOf(CurrentPrintQuality.Hardcoded);
			}
			index = Math.Max(0, index);

			// SelectedValue is boxed, so Equals compares the int contents; setting it only on a
			// difference avoids a redundant selection change.
			if (!index.Equals(PrintQualityComboBox.SelectedValue))
			{
				PrintQualityComboBox.SelectedValue = Math.Max(0, index);
			}
		}

		private void PrintQualityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A null selection occurs while entries are replaced and is ignored.
			if (PrintQualityComboBox.SelectedValue == null)
			{
				return;
			}
			int index = (int)PrintQualityComboBox.SelectedValue;
			string quality = PrintQualities.Hardcoded[index];

			// Run on a worker thread; Wait blocks the UI thread until it finishes
			if (CurrentPrintQuality.Hardcoded != quality)
			{
				Task.Run(() =>
				{
					// Update the printer
					SharedState.PrinterInterface.Quality.SetHardcoded(quality).Wait();
				}).Wait();
			}

			// Update the settings
			if (SharedState.Settings.Scan.Printer.Quality != quality)
			{
				SharedState.Settings.Scan.Printer.Quality = quality;
				// The localized combo box text is announced, while the setting stores the
				// hardcoded name.
				SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.PrintQualityPanel_Label ?? "", PrintQualityComboBox.Text);
			}
		}
	}
}
