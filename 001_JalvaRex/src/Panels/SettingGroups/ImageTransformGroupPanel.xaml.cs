/*
 * Builds the image transform group and registers six mirror, rotate and scale setting panels as
 * UpdatingChildren. A checkbox shows or collapses the group's body, and settings updates trigger
 * no extra work here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using JalvaRex.Panels.Settings;

namespace JalvaRex.Panels.SettingGroups
{
	/// <summary>
	/// Interaction logic for ImageTransformGroupPanel.xaml
	/// </summary>
	public partial class ImageTransformGroupPanel : BaseUpdatingPanel
	{
		public ImageTransformGroupPanel()
		{
			InitializeComponent();

			// Assigned after InitializeComponent, which creates the named panels; before that call
			// they would be null.
			UpdatingChildren = new List<BaseUpdatingPanel>
			{
				MirrorPanel,
				RotatePanel,
				ScalePanel,
				ScalePercentagePanel,
				ScaleWidthPanel,
				ScaleLengthPanel
			};
		}

		// Updating Roles
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

		protected override void OnSettingsUpdated(object sender, System.EventArgs e)
		{
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			// The null check covers Checked firing while the XAML is still loading.
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Visible; }
		}

		private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Collapsed; }
		}

	}
}
