/*
 * Backs the main menu: its handlers open modal dialogs owned by the main window, open the release
 * notes or online help, export a service package, exit, and toggle two system options. Each toggle
 * writes into SharedState.Settings.System, serializes it, then broadcasts a System update.
 * OnSettingsUpdated copies those settings back into the check marks and enables Save and Save As
 * only while there is data.
 */
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.Dialogs;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace JalvaRex.Panels
{
    public partial class MenuPanel
    {
        /// <summary>
        /// The menu has no nested updating panels, so this list stays empty.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public MenuPanel()
        {
            InitializeComponent();
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Each check mark is assigned only when it differs from the stored setting.
            var isSimple = SharedState.Settings.System.Layout == GuiLayout.Simple;
            if (SimpleLayoutMenuItem.IsChecked != isSimple)
            {
                SimpleLayoutMenuItem.IsChecked = isSimple;
            }

            if (UseDefaultSettingsOnStartupMenuItem.IsChecked != SharedState.Settings.System.UseDefaultSettingsOnStartup)
            {
                UseDefaultSettingsOnStartupMenuItem.IsChecked = SharedState.Settings.System.UseDefaultSettingsOnStartup;
            }

            // With an empty shared data size, as when nothing is loaded, both Save and Save As
            // stay disabled.
            var enabled = !SharedState.GetDataSize().IsEmpty;
            SaveMenuItem.IsEnabled = enabled;
            SaveAsMenuItem.IsEnabled = enabled;
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new AboutBoxDialog(SharedState) { Owner = Application.Current.MainWindow };
            dialog.ShowDialog();
        }

        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ShutdownHelper.CloseProgram();
        }

        private void RegionalSettingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new RegionalSettingsDialog(SharedState) { Owner = Application.Current.MainWindow };
            // ShowDialog returns bool?, so a false or null result sends nothing; only an accepted
            // dialog broadcasts a System update.
            if (dialog.ShowDialog() == true)
                SharedState.Update.SendSettingsUpdated(UpdateType.System);
        }

        private void SimpleLayoutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Checked maps to Simple and unchecked to Advanced; when the stored layout already
            // matches, nothing is written or broadcast.
            var layout = SimpleLayoutMenuItem.IsChecked ? GuiLayout.Simple : GuiLayout.Advanced;
            if (SharedState.Settings.System.Layout != layout)
            {
                SharedState.Settings.System.Layout = layout;
                SharedState.Settings.System.Serialize();
                SharedState.Update.SendSettingsUpdated(UpdateType.System);
            }
        }

        private void ReleaseNotesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute lets the shell open readme.htm from the program folder with whatever
            // program handles .htm files, rather than starting it as an executable.
            Process.Start(new ProcessStartInfo(Path.Combine(PathHelper.GetProgramPath(), "readme.htm")) { UseShellExecute = true });
        }

        private async void OnlineHelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // ConfigureAwait(true) resumes on the UI thread once the help call finishes.
            await WebsiteHelper.OpenHelp(Application.Current.MainWindow).ConfigureAwait(true);
        }

        private void RemoteSettingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new RemoteSettingsDialog(SharedState) { Owner = Application.Current.MainWindow };
            dialog.ShowDialog();
        }

        private void ServicePackageMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor spans the file dialog and the export, and the finally block restores
            // it even if the export throws.
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                var fileName = ServicePackageHelper.SaveFileDialog();
                // A null file name from the dialog skips the export.
                if (fileName != null)
                {
                    ServicePackageHelper.Export(fileName);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void UseDefaultSettingsOnStartupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // This follows the same compare, write, serialize and broadcast order as the layout
            // toggle.
            if (SharedState.Settings.System.UseDefaultSettingsOnStartup != UseDefaultSettingsOnStartupMenuItem.IsChecked)
            {
                SharedState.Settings.System.UseDefaultSettingsOnStartup = UseDefaultSettingsOnStartupMenuItem.IsChecked;
                SharedState.Settings.System.Serialize();
                SharedState.Update.SendSettingsUpdated(UpdateType.System);
            }
        }

        private void PipMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new PipDialog(SharedState) { Owner = Application.Current.MainWindow };
            dialog.ShowDialog();
        }

        private void EmailSettingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new EmailSettingsDialog(SharedState) { Owner = Application.Current.MainWindow };
            dialog.ShowDialog();
        }
    }
}
