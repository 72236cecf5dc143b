using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for CompensateForPrinterMarginsPanel.xaml
	/// </summary>
	public partial class CompensateForPrinterMarginsPanel : BaseUpdatingPanel
	{
		/// <summary>
		/// The child panels that receive settings updates.
		/// </summary>
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		/// <summary>
		/// Initializes a new instance of the <see cref="CompensateForPrinterMarginsPanel"/> class.
		/// </summary>
		public CompensateForPrinterMarginsPanel() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// An overridable method called when the shared settings have been updated.
		/// The settings should always be checked when this method is called even if the <paramref name="sender"/> is this control.
		/// </summary>
		/// <param name="sender">The control that initiated the update.</param>
		/// <param name="e">The event's args.</param>
		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// IsChecked is a nullable bool; assigning only on a difference avoids raising the
			// checked handler during a refresh.
			if (AccountForPrinterMargins.IsChecked != SharedState.Settings.Scan.Printer.CompensateForMargins)
			{
				AccountForPrinterMargins.IsChecked = SharedState.Settings.Scan.Printer.CompensateForMargins;
			}

			FormattingHelper.Update(AccountForPrinterMargins, false);
		}

		private void AccountForPrinterMargins_CheckedChanged(object sender, RoutedEventArgs e)
		{
			// IsChecked.Value assumes the check box is never in the indeterminate state, where
			// Value would throw.
			if (SharedState.Settings.Scan.Printer.CompensateForMargins != AccountForPrinterMargins.IsChecked.Value)
			{
				SharedState.Settings.Scan.Printer.CompensateForMargins = AccountForPrinterMargins.IsChecked.Value;
				// Margin compensation is announced as a scan setup change, with the value shown as
				// yes or no text.
				SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.CompensateForPrinterMarginsPanel_Label ?? "", SharedState.Settings.Scan.Printer.CompensateForMargins.YesNoText());
			}
		}
	}
}
