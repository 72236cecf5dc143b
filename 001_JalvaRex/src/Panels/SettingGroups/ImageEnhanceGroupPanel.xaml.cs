/*
 * Builds the image enhancement group and registers its five sharpen and smoothen setting panels as
 * UpdatingChildren. Settings updates need no extra handling here, and a checkbox shows or
 * collapses the group's body.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using JalvaRex.Panels.Settings;

namespace JalvaRex.Panels.SettingGroups
{
	/// <summary>
	/// Interaction logic for ImageEnhanceGroupPanel.xaml
	/// </summary>
	public partial class ImageEnhanceGroupPanel : BaseUpdatingPanel
	{
		public ImageEnhanceGroupPanel()
		{
			InitializeComponent();

			UpdatingChildren = new List<BaseUpdatingPanel>
			{
				SharpenRadiusPanel,
				SharpenAmountPanel,
				SharpenThresholdPanel,
				SmoothenRadiusPanel,
				SmoothenAmountPanel
			};
		}

		// Updating Roles
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

		/// <summary>
		/// Does nothing, because this group changes no panel's visibility in response to settings.
		/// </summary>
		protected override void OnSettingsUpdated(object sender, System.EventArgs e)
		{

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
