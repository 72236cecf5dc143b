/*
 * Builds the file output settings group and registers thirteen child setting panels as
 * UpdatingChildren. On each settings update it hides the folder, auto-naming and numerical-suffix
 * panels when the scan output is email. A checkbox shows or collapses the group's body.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using JalvaRex.Panels.Settings;
using JalvaRex.DataTypes;

namespace JalvaRex.Panels.SettingGroups
{
	/// <summary>
	/// Interaction logic for FileGroupPanel.xaml
	/// </summary>
	public partial class FileGroupPanel : BaseUpdatingPanel
	{
		public FileGroupPanel()
		{
			InitializeComponent();

			// Assigned after InitializeComponent so that none of the thirteen named panels is
			// null.
			UpdatingChildren = new List<BaseUpdatingPanel>
			{
				FileFolderPanel,
				FilenamePanel,
				FileAutoNamingPanel,
				FileNumericalSuffixPanel,
				FileTypePanel,
				TiffCompressionPanel,
				TiffBwCompressionPanel,
				JpegCompressionPanel,
				PngCompressionPanel,
				PdfLossyCompressionPanel,
				DwfCompressionPanel,
				DwfBwCompressionPanel,
				FileExamplePanel
			};
		}

		// Updating Roles
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

		protected override void OnSettingsUpdated(object sender, System.EventArgs e)
		{
			// If Output is Email, all three panels below collapse. Any other output makes them
			// visible again, which undoes an earlier hiding. This method leaves the other file
			// panels alone.
			var isEmail = SharedState.Settings.Scan.Output == OutputType.Email;
			FileFolderPanel.Visibility = isEmail ? Visibility.Collapsed : Visibility.Visible;
			FileAutoNamingPanel.Visibility = isEmail ? Visibility.Collapsed : Visibility.Visible;
			FileNumericalSuffixPanel.Visibility = isEmail ? Visibility.Collapsed : Visibility.Visible;
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Visible; }
		}

		private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			// Collapsed, unlike Hidden, gives back the layout space the group took.
			if (CollapsibleGroup != null) { CollapsibleGroup.Visibility = Visibility.Collapsed; }
		}
	}
}
