/*
 * Switches the viewer between a logo and the scrolled image view, based on the action state and
 * whether an image is loaded. ViewerActionPanel is registered as its only updating child.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;

namespace JalvaRex.Panels
{
	/// <summary>
	/// Interaction logic for ViewerPanel.xaml
	/// </summary>
	public partial class ViewerPanel
	{
		public ViewerPanel()
		{
			InitializeComponent();

			// Set after InitializeComponent, because the ViewerActionPanel element exists only
			// once the XAML is loaded.
			UpdatingChildren = new List<BaseUpdatingPanel>() { ViewerActionPanel };
		}

		protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

		public void UpdateState()
		{
			ViewerActionPanel.IsEnabled = SharedState.ActionState == ActionState.Idle;
		}

		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			var showLogo = ShouldShowLogo();
			// Hidden rather than Collapsed, so both elements keep their layout space while they
			// are swapped.
			LogoControl.Visibility = showLogo ? Visibility.Visible : Visibility.Hidden;
			ScrollViewerControl.Visibility = showLogo ? Visibility.Hidden : Visibility.Visible;
		}

		private bool ShouldShowLogo()
		{
			// The logo shows while initializing, or when idle with no image. Any busy state, or an
			// unknown state (which is logged), keeps the image view visible.
			switch (SharedState.ActionState)
			{
				case ActionState.Initializing:
					return true;

				case ActionState.Idle:
					return SharedState.GetDataSize().IsEmpty;

				case ActionState.Scanning:
				case ActionState.Printing:
				case ActionState.Emailing:
				case ActionState.Saving:
				case ActionState.Opening:
					return false;

				default:
					Log.WriteLine(Log.Level.Error, $"Unknown state: {SharedState.ActionState}");
					return false;
			}
		}
	}
}
