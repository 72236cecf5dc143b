/*
 * Shows the user's custom presets in a modal dialog and lets them remove, rename, export to a zip
 * archive, or import from one. Each change goes through sharedState.Presets and is followed by
 * Update, which rebuilds the bound PresetEntries list from the current custom presets and
 * re-checks which buttons are enabled. Export writes each selected preset's file as a flat zip
 * entry. Import extracts entries into the custom preset folder, skipping any whose resolved path
 * falls outside it, then calls ResetCustomPresets before refreshing.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GS.Logic.IO.FileSystem;

using CtxLog;

using JalvaRex.ExtensionMethods;
using JalvaRex.State;

namespace JalvaRex.Dialogs
{
    /// <summary>
    /// Logic for PresetDialog.xaml
    /// </summary>
    public partial class PresetDialog : BaseDialogWindow
    {
        private readonly SharedState sharedState;

        /// <summary>
        /// Names captured by the last Update. The list is replaced on every refresh, and
        /// PresetEntries is filled from it.
        /// </summary>
        private List<string> existingNames;

        public ObservableCollection<string> PresetEntries { get; private set; } = new ObservableCollection<string>();

        public PresetDialog(SharedState sharedState)
        {
            InitializeComponent();

            this.sharedState = sharedState;

            // Setting the DataContext to the dialog itself lets the XAML bind directly to
            // PresetEntries.
            DataContext = this;

            Initialize();
        }

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void Initialize()
        {
            Update();
        }

        private void Update()
        {
            existingNames = sharedState.Presets.GetCustomPresets().Select(x => x.PresetName).ToList();

            // The same collection instance is cleared and refilled in place, so the bound list
            // sees the changes through the collection's own notifications.
            PresetEntries.Clear();
            existingNames.ForEach(PresetEntries.Add);

            UpdateButtons();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PresetListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Remove and export accept any non-empty selection, but rename needs exactly one,
            // because it maps one old name to one new name.
            RemoveButton.IsEnabled = PresetListBox.SelectedItems.Count > 0;
            RenameButton.IsEnabled = PresetListBox.SelectedItems.Count == 1;
            ExportButton.IsEnabled = PresetListBox.SelectedItems.Count > 0;
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied into a list before Update clears PresetEntries, since that
            // clear also empties the selection.
            List<string> selected = PresetListBox.SelectedItems.Cast<string>().ToList();
            sharedState.Presets.RemoveCustom(selected);

            Update();
        }

        private void RenameButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SavePresetDialog(sharedState, true)
            {
                Owner = this,
            };
            bool confirm = dialog.ShowDialog().Value;

            if (confirm)
            {
                // The selection is read after the rename dialog closes. The button is enabled only
                // with exactly one selected item, so index 0 is that item.
                string originalName = (string)PresetListBox.SelectedItems[0];
                sharedState.Presets.RenameCustom(originalName, dialog.PresetName);

                Update();
            }
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            string filename = null;
            using (CommonSaveFileDialog dialog = new CommonSaveFileDialog())
            {
                dialog.OverwritePrompt = true;
                dialog.AlwaysAppendDefaultExtension = true;
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                dialog.DefaultFileName = Properties.Resources.PresetDialog_ExportFilename;
                dialog.DefaultExtension = "zip";
                dialog.Filters.Add(new CommonFileDialogFilter("zip", "*.zip"));
                if (dialog.ShowDialog(this) != CommonFileDialogResult.Ok)
                {   // cancelled
                    return;
                }

                filename = dialog.CorrectedFileName();
            }

            // ZipFile.Open in Create mode fails if the file already exists. The save dialog has
            // already asked the user to confirm overwriting, so the old file is deleted first.
            FileUtility.DeleteFile(filename);

            using (var archive = ZipFile.Open(filename, ZipArchiveMode.Create))
            {
                List<string> selected = PresetListBox.SelectedItems.Cast<string>().ToList();
                foreach (string item in selected)
                {
                    string itemPath = sharedState.Presets.GetCustomPath(item);

                    // Only the file name is used as the entry name, so the archive has no folders
                    // and import puts everything straight into the preset folder.
                    _ = archive.CreateEntryFromFile(itemPath, Path.GetFileName(itemPath));
                }
            }
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            string importFilename = null;
            using (CommonOpenFileDialog dialog = new CommonOpenFileDialog())
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                dialog.DefaultFileName = Properties.Resources.PresetDialog_ExportFilename + ".zip";
                dialog.Filters.Add(new CommonFileDialogFilter("", "*.zip"));
                if (dialog.ShowDialog(this) != CommonFileDialogResult.Ok)
                {
                    return;
                }

                importFilename = dialog.CorrectedFileName();
            }

            string presetsPath = sharedState.Presets.GetCustomPath();

            // Failures are only logged. Entries extracted before the failure stay on disk, and the
            // reset and refresh below still run.
            try
            {
                using (var archive = ZipFile.OpenRead(importFilename))
                {
                    foreach (var entry in archive.Entries)
                    {
                        string targetPath = GetExtractionPath(presetsPath, entry.FullName);
                        if (targetPath == null)
                        {
                            Log.WriteLine(Log.Level.Error, "Skipping entry outside preset folder: " + entry.FullName);
                            continue;
                        }

                        // Passing true overwrites an existing preset file with the same name.
                        entry.ExtractToFile(targetPath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLine(Log.Level.Error, "Unable to import: " + importFilename);
                Log.LogException(ex);
            }

            sharedState.Presets.ResetCustomPresets();

            Update();
        }

        /// <summary>
        /// Returns the full target path when it stays inside basePath, otherwise null. For example,
        /// with base C:\P, entry a.json resolves to C:\P\a.json and is returned, while ..\x.json
        /// resolves to C:\x.json and gives null. The trailing separator stops a sibling such as
        /// C:\PX from matching C:\P. An empty or null base means the current directory.
        /// </summary>
        private static string GetExtractionPath(string basePath, string entryName)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }

            string targetPath = Path.GetFullPath(Path.Combine(baseFull, entryName));
            return targetPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) ? targetPath : null;
        }

        /// <summary>
        /// Supplies the base window with the OK button as its only remote button.
        /// </summary>
        public override List<Button> GetRemoteButtons()
        {
            return new List<Button>()
            {
                OKButton,
            };
        }

        /// <summary>
        /// Supplies the base window with the dialog title as its only remote text.
        /// </summary>
        public override List<string> GetRemoteTexts()
        {
            return new List<string>()
            {
                Properties.Resources.PresetDialog_Title,
            };
        }
    }
}
