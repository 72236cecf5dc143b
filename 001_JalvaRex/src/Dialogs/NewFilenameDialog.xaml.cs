/*
 * Shows a modal window where the user confirms a target file path or picks another one. The caller
 * sets CurrentPath first, and the Loaded handler writes it into the path label. Browse opens a
 * save dialog seeded from that path and replaces it on confirmation. OK sets DialogResult to true,
 * while Close and Cancel set it to false.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using JalvaRex.ExtensionMethods;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Res = JalvaRex.Properties.Resources;

namespace JalvaRex.Dialogs
{
    public partial class NewFilenameDialog : BaseDialogWindow
    {
        public NewFilenameDialog()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// The label is filled by Update rather than bound, so each assignment must be followed by
        /// Update.
        /// </summary>
        public string CurrentPath { get; set; }

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void Update()
        {
            this.PathLabel.Content = Res.SaveAsDialog_PathLabel + ": " + CurrentPath;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            using (CommonSaveFileDialog dlg = new CommonSaveFileDialog())
            {
                dlg.OverwritePrompt = true;
                dlg.AlwaysAppendDefaultExtension = true;
                // For "C:\docs\report.txt" the dialog gets directory "C:\docs", name "report" and
                // extension "txt"; Substring(1) drops the leading dot.
                dlg.InitialDirectory = Path.GetDirectoryName(CurrentPath);
                dlg.DefaultFileName = Path.GetFileNameWithoutExtension(CurrentPath);
                dlg.DefaultExtension = Path.GetExtension(CurrentPath).Substring(1);
                if (dlg.ShowDialog(this) == CommonFileDialogResult.Ok)
                {
                    // The path and label change only when the save dialog returns Ok.
                    this.CurrentPath = dlg.CorrectedFileName();
                    Update();
                }
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        public override List<Button> GetRemoteButtons()
        {
            return new List<Button>() { CancelButton };
        }

        public override List<string> GetRemoteTexts()
        {
            // Reads the label, so the text reflects the path as of the last Update.
            return new List<string>() { Res.NewFilenameDialog_Title, Res.NewFilenameDialog_DescriptionLabel, (string)PathLabel.Content };
        }

    }
}
