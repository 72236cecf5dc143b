/*
 * Code-behind for the email settings group, which holds four child panels for address, name,
 * subject and message. A checkbox expands or collapses the inner section.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using JalvaRex.Helpers;

namespace JalvaRex.Panels.SettingGroups
{
    /// <summary>
    /// Interaction logic for EmailGroupPanel.xaml
    /// </summary>
    public partial class EmailGroupPanel : BaseUpdatingPanel
    {
        #region Constructors
        public EmailGroupPanel()
        {
            InitializeComponent();
            // The list is filled after InitializeComponent, once the named child panels exist.
            UpdatingChildren = new List<BaseUpdatingPanel>() { ToAddressPanel, ToNamePanel, EmailSubjectPanel, EmailMessagePanel };
        }
        #endregion

        #region Base Updating Class Overrides
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

        /// <summary>
        /// The group has no state of its own that depends on settings, so this hook does no work
        /// here.
        /// </summary>
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
        }
        #endregion

        #region Event Handlers
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can be raised while InitializeComponent is still applying the markup, before
            // CollapsibleGroup is assigned. The null check skips that case.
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
