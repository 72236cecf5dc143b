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
using System.Windows.Controls;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for MediaTypePanel.xaml
	/// </summary>
	public partial class MediaTypePanel : BaseUpdatingPanel
	{
		/// <summary>
		/// The child panels that receive settings updates.
		/// </summary>
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		/// <summary>
		/// A collection of each of the media types available.
		/// </summary>
		public ObservableCollection<ValueTextEntry<int>> MediaTypeEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

		private EnumerationResult<string> MediaTypes { get; set; }
 		private ValueResult<string> CurrentMediaType { get; set; }

		private bool Supported { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="MediaTypePanel"/> class.
		/// </summary>
		public MediaTypePanel() : base()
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
			UpdateMediaTypeEntries();
			SelectMediaType();
			FormattingHelper.Update(MediaTypeComboBox, false, false);

			// The panel appears only when the printer supports media types and selection is by
			// media.
			bool show = Supported && SharedState.Settings.Scan.Printer.MediaSelection == MediaSelectionMethod.Media;
			Visibility = show ? Visibility.Visible : Visibility.Collapsed;
		}

		private void UpdateMediaTypeEntries()
		{
			// Run on a worker thread; Wait blocks the UI thread until it finishes
			Task.Run(() =>
			{
				// Get the media types from the printer
				Supported = SharedState.PrinterInterface.MediaType.IsSupported().Result;
				// Printer queries run on a worker thread but Wait blocks the UI thread until they
				// finish; Supported and the lists are read only after that.
				if (Supported)
				{
					EnumerationResult<string> enumeration = SharedState.PrinterInterface.MediaType.GetEnumeration().Result;
					string[] localized = enumeration.Localized.ToArray();
					string[] hardcoded = enumeration.Hardcoded.ToArray();
					// Sorting by the localized names reorders the hardcoded array in step, so both
					// arrays keep matching entries at the same index; the second sort leaves
					// localized order unchanged.
					Array.Sort(localized, hardcoded);
					Array.Sort(localized);
					MediaTypes = new EnumerationResult<string>(hardcoded, localized);

					// Get the media type from the printer
					CurrentMediaType = SharedState.PrinterInterface.MediaType.Get().Result;
				}
			}).Wait();

			// Create the combo box entries
			List<ValueTextEntry<int>> entries = new List<ValueTextEntry<int>>();
			// The combo box value is the index into MediaTypes, not the media name; an unsupported
			// printer gets an empty list.
			if (Supported)
			{
				for (int i = 0; i < MediaTypes.Hardcoded.Count; i++)
				{
					entries.Add(new ValueTextEntry<int> { Value = i, Text = MediaTypes.Localized[i] });
				}
			}
			MediaTypeEntries.SetRange(entries);
		}

		private void SelectMediaType()
		{
			if (!Supported)
			{
				return;
			}

			// The saved media type is preferred, then the printer's current one, then the first
			// entry.
			int index = MediaTypes.Hardcoded.IndexOf(SharedState.Settings.Scan.Printer.MediaType);
			if (index < 0)
			{
				index = MediaTypes.Hardcoded.IndexOf(CurrentMediaType.Hardcoded);
			}
			index = Math.Max(0, index);

			if (!index.Equals(MediaTypeComboBox.SelectedValue))
			{
				MediaTypeComboBox.SelectedValue = index;
			}
		}

		private void MediaTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection can be cleared while the entry list is replaced, or arrive before media
			// types are known.
			if (MediaTypeComboBox.SelectedValue == null || !Supported)
			{
				return;
			}
			int index = (int)MediaTypeComboBox.SelectedValue;
			string mediaType = MediaTypes.Hardcoded[index];

			// Run on a worker thread; Wait blocks the UI thread until it finishes
			if (CurrentMediaType.Hardcoded != mediaType)
			{
				Task.Run(() =>
				{
					// Update the printer and the ticket
					SharedState.PrinterInterface.MediaType.SetHardcoded(mediaType).Wait();
					SharedState.PrinterInterface.UpdateBidirInfo().Wait();
				}).Wait();
			}

			// Update the settings
			if (SharedState.Settings.Scan.Printer.MediaType != mediaType)
			{
				SharedState.Settings.Scan.Printer.MediaType = mediaType;
				// The announced text is the localized name shown in the combo box, not the
				// hardcoded value.
				SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.MediaTypePanel_Label ?? "", MediaTypeComboBox.Text);
			}
		}
	}
}
