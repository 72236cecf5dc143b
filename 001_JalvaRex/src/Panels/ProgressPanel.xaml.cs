/*
 * Shows a status message for the current action state and lets the user cancel through
 * CancelClicked. UpdateState has to be called by the owner whenever SharedState.ActionState
 * changes, because the text is not bound. The emailing, printing and saving states add a time
 * warning after a blank line. All other known states clear the text. Settings updates are ignored.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xaml;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Interaction logic for the ProgressPanel.xaml
    /// </summary>
    public partial class ProgressPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public ProgressPanel()
        {
            InitializeComponent();
        }

        public event EventHandler CancelClicked;

        public void UpdateState()
        {
            switch (SharedState.ActionState)
            {
                case ActionState.Initializing:
                case ActionState.Idle:
                case ActionState.Scanning:
                case ActionState.Opening:
                    // These states have no long-running work to describe, so the message is empty.
                    MessageTextBlock.Text = "";
                    break;
                case ActionState.Emailing:
                    // The message is the action text, two line breaks, and then the time warning.
                    MessageTextBlock.Text = Properties.Resources.ProgressPanel_EmailingText + Environment.NewLine + Environment.NewLine + Properties.Resources.ProgressPanel_TimeWarningText;
                    break;
                case ActionState.Printing:
                    MessageTextBlock.Text = Properties.Resources.ProgressPanel_PrintingText + Environment.NewLine + Environment.NewLine + Properties.Resources.ProgressPanel_TimeWarningText;
                    break;
                case ActionState.Saving:
                    MessageTextBlock.Text = Properties.Resources.ProgressPanel_SavingText + Environment.NewLine + Environment.NewLine + Properties.Resources.ProgressPanel_TimeWarningText;
                    break;
                default:
                    // An unknown state is logged and shows an empty message instead of throwing.
                    Log.WriteLine(Log.Level.Error, $"Unsupported state: {SharedState.ActionState}");
                    MessageTextBlock.Text = "";
                    break;
            }
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The event's sender is the clicked button, not this panel, and the args are null;
            // with no subscribers nothing happens.
            CancelClicked?.Invoke(sender, null);
        }
    }
}
