/*
 * Provides the minimize, maximize, restore and close window buttons. Each button sends
 * SystemMenuButtonPressed through SharedState.Events with a matching SystemMenuButtonType, and the
 * receiver carries out the action. StateChanged swaps which of maximize and restore is shown, so
 * exactly one of them is visible for any window state.
 */
using System.Collections.Generic;
using System.Windows;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Interaction logic for the SystemControlPanel.xaml
    /// </summary>
    public partial class SystemControlPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public SystemControlPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Settings changes do not affect these buttons.
        /// </summary>
        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
           
        }

        public void StateChanged(WindowState state)
        {
            // Minimized and Normal both count as not maximized, so in either state Maximize shows
            // and Restore is collapsed.
            MaximizeButton.Visibility = state == WindowState.Maximized ? Visibility.Collapsed : Visibility.Visible;
            RestoreButton.Visibility = state == WindowState.Maximized ? Visibility.Visible : Visibility.Collapsed;
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Send System Menu Button Pressed Event
            SharedState.Events.SendSystemMenuButtonPressed(sender, DataTypes.Enums.SystemMenuButtonType.Minimize);
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Send System Menu Button Pressed Event
            SharedState.Events.SendSystemMenuButtonPressed(sender, DataTypes.Enums.SystemMenuButtonType.Maximize);
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Send System Menu Button Pressed Event
            SharedState.Events.SendSystemMenuButtonPressed(sender, DataTypes.Enums.SystemMenuButtonType.Restore);

        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Send System Menu Button Pressed Event
            SharedState.Events.SendSystemMenuButtonPressed(sender, DataTypes.Enums.SystemMenuButtonType.Close);
        }
    }
}
