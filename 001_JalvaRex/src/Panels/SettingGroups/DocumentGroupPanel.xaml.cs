/*
 * Builds the document settings group: once its XAML is loaded it hands four child setting panels
 * to BaseUpdatingPanel through UpdatingChildren. A checkbox shows or collapses the group's body.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using JalvaRex.Panels.Settings;

namespace JalvaRex.Panels.SettingGroups
{
	/// <summary>
	/// Interaction logic for DocumentGroupPanel.xaml
	/// </summary>
	public partial class DocumentGroupPanel : BaseUpdatingPanel
	{
		public DocumentGroupPanel()
		{
			InitializeComponent();

			// The list is built after InitializeComponent because the named XAML panels are null
			// until then.
			UpdatingChildren = new List<BaseUpdatingPanel>
			{
				OriginalSizePanel,
				OriginalWidthPanel,
				OriginalLengthPanel,
				OriginalYOffsetPanel
			};
		}

		// Updating Roles
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

		protected override void OnSettingsUpdated(object sender, System.EventArgs e)
		{

		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			// Checked can fire while the XAML is still loading, before CollapsibleGroup exists, so
			// the null check skips that call.
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Visible; }
		}

		private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Collapsed; }
		}
	}
}
