/*
 * Keeps the multipage checkbox and the scan setting in step, and relabels the box as collate when
 * output goes to a printer. Turning the option off while a multipage document is open first asks
 * the document handler to close it. If the close fails, the box is put back to checked and the
 * setting is left unchanged. Clicking the label toggles the box, which runs the same handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Properties;

namespace JalvaRex.Panels.Settings
{

    /// <summary>
    /// Interaction logic for MultipagePanel.xaml
    /// </summary>
    public partial class MultipagePanel : BaseUpdatingPanel
    {

        protected override sealed List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public MultipagePanel()
        {
            InitializeComponent();
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (MultipageCheckBox.IsChecked != SharedState.Settings.Scan.Scan.Multipage)
                MultipageCheckBox.IsChecked = SharedState.Settings.Scan.Scan.Multipage;

            MultipageLabel.Content = SharedState.Settings.Scan.Output == OutputType.Printer ? Properties.Resources.MultipagePanel_CollateLabel : Properties.Resources.MultipagePanel_MultiPageLabel;
        }

        private void MultipageCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (SharedState.Settings.Scan.Scan.Multipage != MultipageCheckBox.IsChecked.Value)
            {
                if (!MultipageCheckBox.IsChecked.Value && SharedState.DocumentHandler.Mode == DocumentMode.Multipage)
                {
                    // The handlers are detached so that forcing the box back to checked below does
                    // not re-enter this method. The finally block re-attaches them even if Close
                    // throws.
                    MultipageCheckBox.Checked -= MultipageCheckBox_CheckedChanged;
                    MultipageCheckBox.Unchecked -= MultipageCheckBox_CheckedChanged;
                    try
                    {
                        if (!SharedState.DocumentHandler.Close(this, SharedState))
                        {
                            // Returning here skips the setting write, so the setting stays on,
                            // matching the box.
                            MultipageCheckBox.IsChecked = true;
                            return;
                        }
                    }
                    finally
                    {
                        MultipageCheckBox.Checked += MultipageCheckBox_CheckedChanged;
                        MultipageCheckBox.Unchecked += MultipageCheckBox_CheckedChanged;
                    }
                }


                // Reached when turning the option on, when turning it off with no multipage
                // document open, or after a successful close.
                SharedState.Settings.Scan.Scan.Multipage = MultipageCheckBox.IsChecked.Value;
                SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.MultipagePanel_MultiPageLabel ?? "", SharedState.Settings.Scan.Scan.Multipage.OnOffText());
            }
        }

        private void MultipageLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A disabled box is not toggled through its label either.
            if (MultipageCheckBox.IsEnabled)
                MultipageCheckBox.IsChecked = !MultipageCheckBox.IsChecked;
        }
    }
}
