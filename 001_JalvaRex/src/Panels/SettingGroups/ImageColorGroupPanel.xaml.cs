/*
 * Builds the image color settings group and registers seventeen child setting panels as
 * UpdatingChildren. On each settings update it shows the balance panel only for color modes that
 * IsColorGroup accepts. A checkbox shows or collapses the group's body.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using JalvaRex.ExtensionMethods;
using JalvaRex.Panels.Settings;

namespace JalvaRex.Panels.SettingGroups
{
	/// <summary>
	/// Interaction logic for ImageColorGroupPanel.xaml
	/// </summary>
	public partial class ImageColorGroupPanel : BaseUpdatingPanel
	{
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public ImageColorGroupPanel()
		{
			InitializeComponent();

			// Replaces the initializer's empty list, and runs after InitializeComponent so the
			// named panels are not null.
			UpdatingChildren = new List<BaseUpdatingPanel>
			{
				ColorModePanel,
				InvertPanel,
				BlackWhitePointMethodPanel,
				BlackPointPanel,
				WhitePointPanel,
				GammaPanel,
				BrightnessPanel,
				ContrastPanel,
				RedBalancePanel,
				GreenBalancePanel,
				BlueBalancePanel,
				BwThresholdPanel,
				BwAdaptive2006Panel,
				BwAdaptive2012Panel,
				DespecklePanel,
				HolefillPanel,
				PaletteSizePanel
			};
		}

		// Updating Roles
		protected override void OnSettingsUpdated(object sender, System.EventArgs e)
		{
			// This reads the preview image's color mode, not a scan setting. BalancePanel is not
			// in UpdatingChildren, and its visibility is set only here.
			this.BalancePanel.Visibility = SharedState.Settings.Preview.Image.ColorMode.IsColorGroup()
				? Visibility.Visible
				: Visibility.Collapsed;
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Visible; }
		}

		private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			// Collapsed, unlike Hidden, frees the layout space the group took.
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Collapsed; }
		}
	}
}
