/*
 * Code-behind for a settings group that holds four child setting panels and is visible only while
 * the scanner interface reports a color scanner. A checkbox in the group expands or collapses its
 * inner section. The child panels reach the base class through the overridden UpdatingChildren
 * property.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using JalvaRex.Helpers;

namespace JalvaRex.Panels.SettingGroups
{
    /// <summary>
    /// Interaction logic for ColorManagementGroupPanel.xaml
    /// </summary>
    public partial class ColorManagementGroupPanel : BaseUpdatingPanel
    {
        #region Constructors
        public ColorManagementGroupPanel()
        {
            InitializeComponent();
            // This list is built after InitializeComponent because the named child panels are
            // assigned only once the markup has loaded; before that they are null.
            UpdatingChildren = new List<BaseUpdatingPanel>() { ColorManagementPanel, ScannerProfilePanel, ColorSpacePanel, ColorSpaceIntentPanel };
        }
        #endregion

        #region Base Updating Class Overrides
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // The scanner check runs on every settings update, so the group hides or shows again
            // whenever the scanner interface changes.
            Visibility = SharedState.ScannerInterface.IsColorScanner ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region Event Handlers
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (CollapsibleGroup != null)
            {
                CollapsibleGroup.Visibility = Visibility.Visible;
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CollapsibleGroup != null)
            {
                CollapsibleGroup.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
