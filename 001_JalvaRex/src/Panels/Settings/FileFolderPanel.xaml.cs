/*
 * Shows the stored scan output folder and lets the user replace it through a folder-picker dialog.
 * A settings refresh copies the folder into the text block and colours it by the block's enabled
 * state. The browse handler opens the picker at the shown folder. On OK it writes the chosen path
 * into the text block, stores it when it differs from the setting and sends a ScanSetup update
 * carrying the path.
 */
namespace JalvaRex.Panels.Settings
{
    using Microsoft.WindowsAPICodePack.Dialogs;

    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using DataTypes.Enums;

    using ExtensionMethods;

    using Helpers;

    using Properties;

    /// <summary>
    ///     FileFolderPanel.xaml
    /// </summary>
    public partial class FileFolderPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public FileFolderPanel()
        {
            InitializeComponent();
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (FolderTextBlock.Text != SharedState.Settings.Scan.File.Folder)
            {
                FolderTextBlock.Text = SharedState.Settings.Scan.File.Folder;
            }

            // The brush is chosen again on every refresh from IsEnabled at that moment, so the
            // text colour follows the enabled state.
            FolderTextBlock.Foreground = (Brush)(FolderTextBlock.IsEnabled
                                                 ? ResourceHelper.SettingValueComboBoxForegroundBrush
                                                 : ResourceHelper.SettingValueComboBoxDisabledForegroundBrush);
        }

        private void FolderBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            using (CommonOpenFileDialog commonOpenFileDialog = new CommonOpenFileDialog
            {
                IsFolderPicker = true,
                InitialDirectory = FolderTextBlock.Text
            })
            {
                // Cancelling the dialog leaves the text block and the setting untouched and sends
                // no update.
                if (commonOpenFileDialog.ShowDialog(Application.Current.MainWindow)
                    == CommonFileDialogResult.Ok)
                {
                    FolderTextBlock.Text = commonOpenFileDialog.CorrectedFileName();

                    // Picking the folder that is already stored may rewrite the text but sends no
                    // update.
                    if (SharedState.Settings.Scan.File.Folder != FolderTextBlock.Text)
                    {
                        SharedState.Settings.Scan.File.Folder = FolderTextBlock.Text;
                        SharedState.Update.SendSettingsUpdated(
                            UpdateType.ScanSetup,
                            Properties.Resources.FileFolderPanel_Label ?? "",
                            SharedState.Settings.Scan.File.Folder);
                    }
                }
            }
        }

    }
}
