/*
 * Keeps the action panel's scan, print, send, copy and email buttons and their cancel buttons in
 * step with the shared state, and turns their clicks into shared events. Each refresh runs
 * UpdateButtons, which reads the panel mode once from SharedState.GetActionPanelState and the
 * running action from SharedState.ActionState. Each button gets its Visibility before its
 * IsEnabled, because enabling is read from IsVisible. Refreshes come from settings updates, from
 * the base class's IsEnabledChanged handler and from UpdateState. Clicks do no work here; they
 * only forward to SharedState.Events.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.State;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Interaction logic for ActionPanel.xaml
    /// </summary>
    public partial class ActionPanel : BaseUpdatingPanel
    {
        /// <summary>
        /// Empty, so the base class's InitializeSharedState recursion has no child panels to reach
        /// from here.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ActionPanel()
        {
            // Builds the XAML-defined buttons; every Update method touches them directly, so none
            // may run before this.
            InitializeComponent();
        }

        /// <remarks>This guy does exist.</remarks>
        public void UpdateState() { UpdateButtons(); }
        /// <summary>
        /// Setting IsEnabled in UpdateButtons can raise IsEnabledChanged, which the base class
        /// routes back here; the nested pass assigns the same value, so the event does not fire
        /// again and the recursion ends after one extra refresh.
        /// </summary>
        protected override void OnSettingsUpdated(object sender, EventArgs e) { UpdateButtons(); }
        /// <summary>
        /// Sets the panel-wide enabled flag first, then each button; a button's IsEnabled below is
        /// read from IsVisible, and IsVisible is false while the panel itself is hidden.
        /// </summary>
        private void UpdateButtons()
        {
            // The panel stays disabled during initialization or when no scanner is present; each
            // button's own IsEnabled is still computed below.
            IsEnabled = SharedState.ActionState != ActionState.Initializing && SharedState.ScannerInterface.HasScanner;

            // Read once and passed to every method, so all ten buttons are decided from one mode
            // value.
            var state = SharedState.GetActionPanelState();

            // Each action button is updated before its cancel partner; no method reads another
            // button's result, so the order only groups them.
            UpdateScanButton(state);
            UpdateCancelScanButton(state);
            UpdatePrintButton(state);
            UpdateCancelPrintButton(state);
            UpdateSendButton(state);
            UpdateCancelSendButton(state);
            UpdateCopyButton(state);
            UpdateCancelCopyButton(state);
            UpdateEmailButton(state);
            UpdateCancelEmailButton(state);
        }
        private void UpdateScanButton(ActionPanelState state)
        {
            // The mode decides whether Scan may appear: direct print and direct email hide it, and
            // file, preview or any other mode shows it.
            switch (state)
            {
                case ActionPanelState.DirectPrint:
                case ActionPanelState.DirectEmail:
                    ScanButton.Visibility = Visibility.Collapsed;
                    break;

                case ActionPanelState.File:
                default:
                    ScanButton.Visibility = Visibility.Visible;
                    break;
            }

            // Starts disabled; only Idle below enables it, so every other action state leaves it
            // greyed or hidden.
            ScanButton.IsEnabled = false;
            switch (SharedState.ActionState)
            {
                // While scanning, Scan is hidden and CancelScanButton is shown instead.
                case ActionState.Scanning:
                    ScanButton.Visibility = Visibility.Collapsed;
                    break;

                case ActionState.Idle:
                    // Uses IsVisible, not the Visibility just set, so a collapsed button or one
                    // inside a hidden panel stays disabled.
                    ScanButton.IsEnabled = ScanButton.IsVisible;
                    break;

                case ActionState.Initializing:
                case ActionState.Printing:
                case ActionState.Emailing:
                case ActionState.Saving:
                    break;

                // An ActionState value not listed here is logged and leaves the button disabled.
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown state: {SharedState.ActionState}");
                    break;
            }
        }
        private void UpdateCancelScanButton(ActionPanelState state)
        {
            switch (state)
            {
                case ActionPanelState.DirectPrint:
                case ActionPanelState.DirectEmail:
                    CancelScanButton.Visibility = Visibility.Collapsed;
                    break;

                case ActionPanelState.File:
                default:
                    // The scan cancel button shows only while a scan runs in file or preview mode; in
                    // direct modes the copy and email cancel buttons take its place.
                    CancelScanButton.Visibility = SharedState.ActionState == ActionState.Scanning ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }

            // Enabled exactly when shown; every cancel button follows this same rule.
            CancelScanButton.IsEnabled = CancelScanButton.IsVisible;
        }

        private void UpdatePrintButton(ActionPanelState state)
        {
            // Only preview-print mode shows Print; in File mode, for example, it is collapsed and
            // so never enabled.
            PrintButton.Visibility = state == ActionPanelState.PreviewPrint ? Visibility.Visible : Visibility.Collapsed;

            PrintButton.IsEnabled = false;
            switch (SharedState.ActionState)
            {
                case ActionState.Initializing:
                case ActionState.Scanning:
                case ActionState.Emailing:
                case ActionState.Saving:
                    break;
                case ActionState.Printing:
                    // Hidden during printing, so that in preview-print mode only CancelPrintButton
                    // shows while a print runs.
                    PrintButton.Visibility = Visibility.Collapsed;
                    break;

                case ActionState.Idle:
                    // Multipage scans need at least one page in DocumentHandler, and single-page
                    // scans need nonempty data from GetDataSize. Either way the printer must be
                    // ready, so one page held with the printer not ready leaves Print disabled.
                    if (SharedState.Settings.Scan.Scan.Multipage)
                        PrintButton.IsEnabled = PrintButton.IsVisible && SharedState.PrinterInterface.IsPrinterReady && (SharedState.DocumentHandler.Pages.Count > 0);
                    else
                        PrintButton.IsEnabled = PrintButton.IsVisible && SharedState.PrinterInterface.IsPrinterReady && !SharedState.GetDataSize().IsEmpty;
                    break;

                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown state: {SharedState.ActionState}");
                    break;
            }
        }
        private void UpdateCancelPrintButton(ActionPanelState state)
        {
            // Shown only when both hold: a print is running and the mode is preview print.
            CancelPrintButton.Visibility = SharedState.ActionState == ActionState.Printing && state == ActionPanelState.PreviewPrint ? Visibility.Visible : Visibility.Collapsed;

            CancelPrintButton.IsEnabled = CancelPrintButton.IsVisible;
        }

        private void UpdateSendButton(ActionPanelState state)
        {
            // Send mirrors Print for preview-email mode, but has no printer check.
            SendButton.Visibility = state == ActionPanelState.PreviewEmail ? Visibility.Visible : Visibility.Collapsed;

            SendButton.IsEnabled = false;
            switch (SharedState.ActionState)
            {
                case ActionState.Initializing:
                case ActionState.Scanning:
                case ActionState.Printing:
                case ActionState.Saving:
                    break;
                case ActionState.Emailing:
                    SendButton.Visibility = Visibility.Collapsed;
                    break;

                case ActionState.Idle:
                    // Multipage mode tests only the page count, so zero pages leaves Send disabled
                    // even when GetDataSize is nonempty.
                    if (SharedState.Settings.Scan.Scan.Multipage)
                        SendButton.IsEnabled = SendButton.IsVisible && (SharedState.DocumentHandler.Pages.Count > 0);
                    else
                        SendButton.IsEnabled = SendButton.IsVisible && !SharedState.GetDataSize().IsEmpty;
                    break;

                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown state: {SharedState.ActionState}");
                    break;
            }
        }
        private void UpdateCancelSendButton(ActionPanelState state)
        {
            CancelSendButton.Visibility = SharedState.ActionState == ActionState.Emailing && state == ActionPanelState.PreviewEmail ? Visibility.Visible : Visibility.Collapsed;

            CancelSendButton.IsEnabled = CancelSendButton.IsVisible;
        }

        private void UpdateCopyButton(ActionPanelState state)
        {
            // Copy belongs to direct-print mode. Unlike Print, it is hidden while scanning rather
            // than while printing.
            CopyButton.Visibility = state == ActionPanelState.DirectPrint ? Visibility.Visible : Visibility.Collapsed;

            CopyButton.IsEnabled = false;
            switch (SharedState.ActionState)
            {
                case ActionState.Initializing:
                case ActionState.Printing:
                case ActionState.Emailing:
                case ActionState.Saving:
                    break;
                case ActionState.Scanning:
                    CopyButton.Visibility = Visibility.Collapsed;
                    break;

                case ActionState.Idle:
                    // Needs only a ready printer, with no page or data check.
                    CopyButton.IsEnabled = CopyButton.IsVisible && SharedState.PrinterInterface.IsPrinterReady;
                    break;

                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown state: {SharedState.ActionState}");
                    break;
            }
        }
        private void UpdateCancelCopyButton(ActionPanelState state)
        {
            // Shown only during the scanning phase of a copy; while Printing, Copy stays visible
            // but disabled and no cancel-copy button shows.
            CancelCopyButton.Visibility = SharedState.ActionState == ActionState.Scanning && state == ActionPanelState.DirectPrint ? Visibility.Visible : Visibility.Collapsed;

            CancelCopyButton.IsEnabled = CancelCopyButton.IsVisible;
        }

        private void UpdateEmailButton(ActionPanelState state)
        {
            // Email is the direct-email counterpart of Copy and is enabled whenever the state is
            // idle and the button is visible.
            EmailButton.Visibility = state == ActionPanelState.DirectEmail ? Visibility.Visible : Visibility.Collapsed;

            EmailButton.IsEnabled = false;
            switch (SharedState.ActionState)
            {
                case ActionState.Initializing:
                case ActionState.Printing:
                case ActionState.Emailing:
                case ActionState.Saving:
                    break;
                case ActionState.Scanning:
                    EmailButton.Visibility = Visibility.Collapsed;
                    break;

                case ActionState.Idle:
                    EmailButton.IsEnabled = EmailButton.IsVisible;
                    break;

                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown state: {SharedState.ActionState}");
                    break;
            }
        }
        private void UpdateCancelEmailButton(ActionPanelState state)
        {
            // Like CancelCopyButton, shown only while scanning, here in direct-email mode.
            CancelEmailButton.Visibility = SharedState.ActionState == ActionState.Scanning && state == ActionPanelState.DirectEmail ? Visibility.Visible : Visibility.Collapsed;

            CancelEmailButton.IsEnabled = CancelEmailButton.IsVisible;
        }

        /// <summary>
        /// Scan, Copy and Email clicks all raise the scan-pressed event with false; only the sender
        /// differs.
        /// </summary>
        private void ScanButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendScanPressed(sender, false);
        /// <summary>
        /// All five cancel buttons raise the same cancel event, with the sender as the only
        /// distinguishing value.
        /// </summary>
        private void CancelScanButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendCancelPressed(sender);

        private void PrintButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendPrintPressed(sender);
        private void CancelPrintButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendCancelPressed(sender);

        private void SendButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendEmailPressed(sender);
        private void CancelSendButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendCancelPressed(sender);

        private void CopyButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendScanPressed(sender, false);
        private void CancelCopyButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendCancelPressed(sender);

        private void EmailButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendScanPressed(sender, false);
        private void CancelEmailButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendCancelPressed(sender);
    }
}
