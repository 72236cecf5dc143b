/*
 * Shows the current document's pages in a list and sets the panel's header, visibility and button
 * states from the scan output settings. OnSettingsUpdated reloads PageEntries from
 * SharedState.DocumentHandler and then calls UpdateEnabling, which reads the Save button
 * visibility set just before it. The buttons either act on SharedState.DocumentHandler directly or
 * raise events through SharedState.Events. Selecting a page acts as a delete request: it asks for
 * confirmation, sends the page's image path, and clears the selection. The panel is its own
 * DataContext, so the XAML binds to these properties.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.Dialogs;
using JalvaRex.Document;
using JalvaRex.ExtensionMethods;
using JalvaRex.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Linq;
using Page = JalvaRex.Document.Page;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Interaction logic for the DocumentPanel.xaml
    /// </summary> 
    public partial class DocumentPanel : BaseUpdatingPanel
    {
        /// <summary>
        /// Bound list of pages; the ObservableCollection lets the ListView follow changes without a
        /// manual refresh.
        /// </summary>
        public ObservableCollection<Page> PageEntries { get; } = new ObservableCollection<Page>();

        /// <summary>
        /// A 2 px border on each side; ItemWidth subtracts both sides from the viewport width.
        /// </summary>
        public Thickness ItemBorderThickness { get; } = new Thickness(2);

        public DocumentPanel()
        {
            InitializeComponent();

            this.DataContext = this;

            // No child panels are registered here.
            UpdatingChildren = new List<BaseUpdatingPanel>();
        }

        protected override List<BaseUpdatingPanel> UpdatingChildren { get; }

        /// <summary>
        /// Get the width of a ListViewItem
        /// </summary>
        public double ItemWidth
        {
            // Needs the ListView template applied; before that the child lookup throws
            // ArgumentOutOfRangeException. Example: a 300 wide viewport with the 2 px border gives
            // 300 - 2 - 2 = 296.
            get
            {
                // Get the border of the listview (first child of a listview) 
                Border border = VisualTreeHelper.GetChild(PageListView, 0) as Border;

                // Get the scrollviewer of the border, and calculate the viewportwidth
                ScrollViewer scrollViewer = border.Child as ScrollViewer;

                return scrollViewer.ViewportWidth - ItemBorderThickness.Left - ItemBorderThickness.Right;
            }
        }

        public void UpdateState()
        {
            // The whole panel is disabled unless the action state is Idle, so it stays disabled
            // while scanning, saving, printing or emailing.
            IsEnabled = SharedState.ActionState == ActionState.Idle;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Pages whose Image path no longer exists on disk are left out of the list.
            PageEntries.SetRange(SharedState.DocumentHandler.Pages.Where(x => File.Exists(x.Image)).ToList());

            SaveButton.Visibility = SharedState.Settings.Scan.Output == OutputType.File ? Visibility.Visible : Visibility.Collapsed; ;

            // Called after SaveButton.Visibility is set because UpdateEnabling reads
            // SaveButton.IsVisible.
            UpdateEnabling();

            switch (SharedState.Settings.Scan.Output)
            {
                case OutputType.File:
                case OutputType.Email:
                    HeaderLabel.Content = Properties.Resources.DocumentPanel_MultiPageHeader;
                    // The panel is shown only when the multipage scan setting is on; otherwise it
                    // is collapsed and takes no layout space.
                    Visibility = SharedState.Settings.Scan.Scan.Multipage ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case OutputType.Printer:
                    HeaderLabel.Content = Properties.Resources.DocumentPanel_SetPrintingHeader;
                    Visibility = SharedState.Settings.Scan.Scan.Multipage ? Visibility.Visible : Visibility.Collapsed;
                    break;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown output: {SharedState.Settings.Scan.Output}");
                    // Hidden rather than Collapsed, so the panel keeps its layout space while
                    // showing nothing.
                    Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void UpdateEnabling()
        {
            // Save needs a visible button and at least one listed page, so an empty list disables
            // it.
            SaveButton.IsEnabled = SaveButton.IsVisible && PageEntries.Count > 0;
            // New depends on the document handler's current mode, while Close depends on the
            // multipage setting.
            NewButton.IsEnabled = SharedState.DocumentHandler.Mode == DocumentMode.Multipage;
            CloseButton.IsEnabled = SharedState.Settings.Scan.Scan.Multipage;
        }

        private void NewButton_Click(object sender, RoutedEventArgs e)
        {
            switch (SharedState.Settings.Scan.Output)
            {
                case OutputType.File:
                case OutputType.Email:
                    // Returns without changes unless the user confirms with OK.
                    if (UnsavedChangesDialog.ShowNewMultipage(SharedState) != MessageBoxResult.OK) return;
                    break;
                case OutputType.Printer:
                    if (UnsavedChangesDialog.ShowNewCollate(SharedState) != MessageBoxResult.OK) return;
                    break;
                default:
                    // For an unknown output the error is logged and the reset goes ahead with no
                    // confirmation.
                    Log.WriteLine(Log.Level.Error, $"Unsupported output: {SharedState.Settings.Scan.Output}");
                    break;
            }

            // Change DocumentHandler to Off and Send Scan Update Flag
            SharedState.DocumentHandler.Mode = DocumentMode.Off;
            // Mode is set to Off before the refresh is sent, so anything handling the refresh sees
            // the document as off.
            SharedState.Update.SendSettingsUpdated(UpdateType.Refresh, "", "");

            // Send Close Scan Pressed
            SharedState.Events.SendCloseScanPressed(this);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Close the Document
            SharedState.DocumentHandler.Close(this, SharedState);
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Send Save Print Document Pressed Event
            SharedState.Events.SendSavePrintDocumentPressed(sender);
        }

        private void PageListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection below raises this handler again with a null item, which skips
            // this block and only re-runs UpdateEnabling.
            if (PageListView.SelectedItem != null)
            {
                // Delete Scan Confirmation Dialog
                if (StyledMessageBox.Show(Properties.Resources.DocumentPanel_DeleteText, Properties.Resources.DocumentPanel_DeleteTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Cast selected item
                    Page page = (Page)PageListView.SelectedItem;

                    // Send delete document pressed event
                    SharedState.Events.SendDeleteScanPressed(sender, page.Image);
                }

                // Resets the selection whether the answer was Yes or No, so the same page can be
                // clicked again.
                PageListView.SelectedItem = null;
            }

            UpdateEnabling();
        }
    }
}
