using System.Windows;
using System.Collections.Generic;
using JalvaRex.Panels.Settings;

namespace JalvaRex.Panels.SettingGroups
{
	/// <summary>
	/// Interaction logic for ScannerGroupPanel.xaml
	/// </summary>
	public partial class ScannerGroupPanel : BaseUpdatingPanel
	{
		/// <summary>
		/// Groups the scanner settings (resolution, anti-aliasing, quality, position after scan and
		/// justification) under a collapsible "Scanner" header.
		/// </summary>
		public ScannerGroupPanel()
		{
			InitializeComponent();

			// Getter-only property, so it can only be assigned here, after InitializeComponent.
			UpdatingChildren = new List<BaseUpdatingPanel>
			{
				ResolutionPanel,
				AntiAliasingPanel,
				ScanQualityPanel,
				PositionAfterScanPanel,
				JustificationPanel
			};
		}

		// Updating Roles
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

		/// <summary>
		/// Each child decides its own visibility from the scanner, so nothing to do here.
		/// </summary>
		protected override void OnSettingsUpdated(object sender, System.EventArgs e)
		{
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			// Guards against the handler running before CollapsibleGroup is assigned during XAML
			// loading.
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Visible; }
		}

		private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Collapsed; }
		}
	}
}
