/*
 * Keeps a group of printer setting panels in step with printer readiness. When settings change,
 * the whole group is enabled or disabled by whether the printer is ready, and the child panels are
 * refreshed only when that state flips. A checkbox shows or collapses the group.
 */
using JalvaRex.Panels;
using JalvaRex.Panels.Settings;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JalvaRex.Panels.SettingGroups
{
    /// <summary>
    /// Interaction logic for PrinterGroupPanel.xaml
    /// </summary>
    public partial class PrinterGroupPanel : BaseUpdatingPanel
    {
        public PrinterGroupPanel() : base()
        {
            InitializeComponent();
            // This list is filled after InitializeComponent, since the named child panels are only
            // assigned during that call.
            UpdatingChildren = new List<BaseUpdatingPanel>
            {
                PaperSourcePanel,
                MediaTypePanel,
                PrintQualityPanel,
                CopiesPanel,
                CompensateForPrinterMarginsPanel
            };
        }

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            bool hasPrinter = SharedState.PrinterInterface.IsPrinterReady;
            // Children are refreshed only on a change in readiness, so repeated updates with the
            // same state do no work.
            if (CollapsibleGroup.IsEnabled != hasPrinter)
            {
                CollapsibleGroup.IsEnabled = hasPrinter;

                foreach (BaseUpdatingPanel child in UpdatingChildren)
                {
                    child.UpdateSettings();
                }
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The guard covers the handler running before CollapsibleGroup has been assigned.
            if (CollapsibleGroup != null)
            {
                CollapsibleGroup.Visibility = Visibility.Visible;
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CollapsibleGroup != null)
            {
                // Collapsed, unlike Hidden, also gives up the group's layout space.
                CollapsibleGroup.Visibility = Visibility.Collapsed;
            }
        }
    }
}
