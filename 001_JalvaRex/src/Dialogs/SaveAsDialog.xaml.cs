/*
 * Lets the user choose a save path and file type, sets the compression for that type, and writes
 * the choices into the shared settings when OK is pressed. The constructor takes the path from the
 * current page or a generated one, then calls UpdateFormat. UpdateFormat maps the path's extension
 * to a FileType and calls one SelectFormat method, which shows a slider, a combo box or nothing.
 * The slider, the text box and Update keep currentCompression and both controls in step. The text
 * box is parsed on a typing timeout or on lost focus. OKButton_Click repeats the same per-type and
 * colour-mode tests so it reads back whichever control was live.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using CtxLog;
using JalvaRex.ExtensionMethods;
using JalvaRex.DataTypes;
using JalvaRex.State;
using JalvaRex.Helpers;
using SW = JalvaRex.Properties.Resources;
using Microsoft.WindowsAPICodePack.Dialogs;
using GS.Logic.OS;


namespace JalvaRex.Dialogs
{
    public partial class SaveAsDialog : BaseDialogWindow
    {

        /// <summary>
        /// Refilled by UpdateCompressionEntries only for the combo-box formats. The slider formats
        /// and the no-compression formats leave its old content in place behind a collapsed combo
        /// box.
        /// </summary>
        public ObservableCollection<ValueTextEntry<object>> CompressionEntries { get; } = new ObservableCollection<ValueTextEntry<object>>();

        public SaveAsDialog(SharedState sharedState)
        {
            InitializeComponent();
            // On a null state it logs and returns before DataContext, the path and the typing
            // assistant are set up.
            if (sharedState == null)
            {
                Log.WriteLine(Log.Level.Error, "sharedState == null");
                return;
            }
            // Bindings declared for this window resolve against the dialog's own properties.
            DataContext = this;

            this.sharedState = sharedState;
            // A scan to the printer or to e-mail has no current page; it starts from the path a
            // save would write.
            this.currentPath = sharedState.Settings.Temporary.CurrentPage?.Image ?? sharedState.Settings.Preview.File.GeneratePath(false);
            // Must run after currentPath is set, because the file type is derived from its
            // extension.
            this.UpdateFormat(true);

            // TextChangedTimeout is routed to the same parsing as losing focus, so a typed value
            // is applied without leaving the box.
            this.compressionAssistant = new TypingAssistant(this.CompressionTextBox);
            this.compressionAssistant.TextChangedTimeout += CompressionAssistant_TextChangedTimeout;
        }

        public string PresetName { get; private set; }

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only left button
            if (e.ChangedButton == MouseButton.Left)
            {
                // WPF's DragMove throws unless the left mouse button is down, which the check
                // above ensures.
                DragMove();
            }
        }

        /// <summary>
        /// Pushes the path and currentCompression into the label, text box and slider. Each control
        /// is written only when it differs, because writing the slider raises
        /// CompressionSlider_ValueChanged, which calls Update again. Example: moving the slider to
        /// 75 sets currentCompression to 75, and Update writes "75" into the text box. The slider
        /// already equals 75, so the loop ends after one round.
        /// </summary>
        private void Update()
        {
            this.PathLabel.Content =
                SW.SaveAsDialog_PathLabel + ": " + this.currentPath;

            String compression =
                this.currentCompression.ToString(Culture.UICulture);

            if (this.CompressionTextBox.Text != compression)
            {
                this.CompressionTextBox.Text = compression;
            }

            if ((int)this.CompressionSlider.Value != this.currentCompression)
            {
                this.CompressionSlider.Value = this.currentCompression;
            }
        }

        /// <summary>
        /// The extension from Path.GetExtension includes its leading dot and is compared ignoring
        /// case, so "scan.JPG" and "scan.jpg" resolve to the same type.
        /// </summary>
        private void UpdateFormat(Boolean firstTime = false)
        {
            String ext =
                Path.GetExtension(this.currentPath);

            // First throws if no known file type has this extension, in any case. The Browse
            // filters limit choices to these same extensions.
            FileType newType =
                EntryCollectionHelper.GetFileTypeCollection()
                .First(x => string.Equals(x.Value.Extension(), ext, StringComparison.OrdinalIgnoreCase)).Value;

            // When the type is unchanged, the controls keep whatever the user set. firstTime
            // bypasses this check because currentFileType starts at the enum's default value.
            // Without it, a file of that default type would never get its controls configured.
            if (
                this.currentFileType == newType &&
                !firstTime)
            {
                // Same type
                return;
            }

            this.currentFileType =
                newType;

            switch (this.currentFileType)
            {
                case FileType.Bmp:

                    SelectFormatBmp();
                    break;

                case FileType.Dwf:
                    SelectFormatDwf();
                    break;

                case FileType.Jpeg:

                    SelectFormatJpeg();
                    break;

                // Pdf and PdfA share one layout.
                case FileType.Pdf:
                case FileType.PdfA:

                    SelectFormatPdf();
                    break;

                case FileType.Png:

                    SelectFormatPng();
                    break;

                case FileType.Tiff:

                    SelectFormatTiff();
                    break;

                // An unrecognised type is logged and falls back to the Bmp layout, with every
                // compression control hidden.
                default:

                    Log.WriteLine(Log.Level.Error,
                        $@"Unknown file type: {currentFileType}");
                    SelectFormatBmp();
                    break;
            }
            // Refreshes the path label and compression text after the controls have been switched.
            this.Update();
        }

        private void SelectFormatBmp()
        {
            // No compression
            this.CompressionLabel.Visibility = Visibility.Collapsed;
            this.CompressionSliderGroup.Visibility = Visibility.Collapsed;
            this.CompressionComboBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The range is set before Value so the new value is coerced against the new range rather
        /// than the old one. Changing Minimum or Maximum can itself coerce Value and raise
        /// ValueChanged, which updates currentCompression. Png steps by 1 within its own bounds;
        /// the Jpeg-bounded formats step by 10.
        /// </summary>
        private void UpdateSlider(
            int min, int max, int largeStep, int value)
        {
            this.CompressionSlider.Minimum = min;
            this.CompressionSlider.Maximum = max;
            this.CompressionSlider.TickFrequency = 1;
            this.CompressionSlider.SmallChange = 1;
            this.CompressionSlider.LargeChange = largeStep;
            this.CompressionSlider.Value = value;
        }

        /// <summary>
        /// Black-and-white colour modes get a combo box of DwfBwCompression choices. Other modes
        /// get a slider with the same Jpeg bounds used by Jpeg and Pdf, seeded from DwfCompression.
        /// </summary>
        private void SelectFormatDwf()
        {
            this.CompressionLabel.Visibility = Visibility.Visible;

            if (sharedState.Settings.Preview.Image.ColorMode.IsBwGroup())
            {
                this.CompressionSliderGroup.Visibility = Visibility.Collapsed;
                this.CompressionComboBox.Visibility = Visibility.Visible;

                this.CompressionLabel.Content = SW.DwfBwCompressionPanel_Label;

                // Bw compression
                UpdateCompressionEntries<DwfBwCompression>(
                    EntryCollectionHelper.GetDwfBwCompressionCollection(),
                    this.sharedState.Settings.Preview.File.DwfBwCompression);
                return;
            }

            this.CompressionSliderGroup.Visibility = Visibility.Visible;
            this.CompressionComboBox.Visibility = Visibility.Collapsed;

            this.CompressionLabel.Content =
                SW.DwfCompressionPanel_Label;

            UpdateSlider(
                SettingsHelper.JpegCompressionMin, SettingsHelper.JpegCompressionMax,
                10,
                this.sharedState.Settings.Preview.File.DwfCompression);
        }

        private void SelectFormatJpeg()
        {
            this.CompressionLabel.Visibility = Visibility.Visible;
            this.CompressionSliderGroup.Visibility = Visibility.Visible;
            this.CompressionComboBox.Visibility = Visibility.Collapsed;

            this.CompressionLabel.Content =
                SW.JpegCompressionPanel_Label;

            UpdateSlider(
                SettingsHelper.JpegCompressionMin, SettingsHelper.JpegCompressionMax,
                10,
                this.sharedState.Settings.Preview.File.JpegCompression);
        }

        private void SelectFormatPdf()
        {
            if (
                this.sharedState.Settings.Preview.Image.ColorMode.IsBwGroup() ||
                this.sharedState.Settings.Preview.Image.ColorMode == ColorMode.ColorIndexed)
            {
                // No lossy compression for bw or index
                this.CompressionLabel.Visibility = Visibility.Collapsed;
                this.CompressionSliderGroup.Visibility = Visibility.Collapsed;
                this.CompressionComboBox.Visibility = Visibility.Collapsed;
                return;
            }

            // Colour modes other than black-and-white or indexed show a slider with the Jpeg
            // bounds, seeded from PdfLossyCompression.
            this.CompressionLabel.Visibility = Visibility.Visible;
            this.CompressionSliderGroup.Visibility = Visibility.Visible;
            this.CompressionComboBox.Visibility = Visibility.Collapsed;

            this.CompressionLabel.Content =
                SW.PdfLossyCompressionPanel_Label;

            UpdateSlider(
                SettingsHelper.JpegCompressionMin, SettingsHelper.JpegCompressionMax,
                10,
                this.sharedState.Settings.Preview.File.PdfLossyCompression);
        }

        private void SelectFormatPng()
        {
            this.CompressionLabel.Visibility = Visibility.Visible;
            this.CompressionSliderGroup.Visibility = Visibility.Visible;
            this.CompressionComboBox.Visibility = Visibility.Collapsed;

            this.CompressionLabel.Content =
                SW.PngCompressionPanel_Label;

            UpdateSlider(
                SettingsHelper.PngCompressionMin, SettingsHelper.PngCompressionMax,
                1,
                this.sharedState.Settings.Preview.File.PngCompression);
        }

        /// <summary>
        /// Both branches use the combo box and differ only in the enum: TiffBwCompression for
        /// black-and-white modes, TiffCompression otherwise.
        /// </summary>
        private void SelectFormatTiff()
        {
            this.CompressionLabel.Visibility = Visibility.Visible;

            if (sharedState.Settings.Preview.Image.ColorMode.IsBwGroup())
            {
                this.CompressionSliderGroup.Visibility = Visibility.Collapsed;
                this.CompressionComboBox.Visibility = Visibility.Visible;

                this.CompressionLabel.Content = SW.TiffBwCompressionPanel_Label;

                // Bw compression
                UpdateCompressionEntries<TiffBwCompression>(
                    EntryCollectionHelper.GetTiffBwCompressionCollection(),
                    this.sharedState.Settings.Preview.File.TiffBwCompression);
                return;
            }

            this.CompressionSliderGroup.Visibility = Visibility.Collapsed;
            this.CompressionComboBox.Visibility = Visibility.Visible;

            this.CompressionLabel.Content =
                SW.TiffCompressionPanel_Label;

            UpdateCompressionEntries<TiffCompression>(
               EntryCollectionHelper.GetTiffCompressionCollection(),
               this.sharedState.Settings.Preview.File.TiffCompression);
        }

        /// <summary>
        /// Fills the combo box with the entries, their values boxed so one list serves every
        /// compression enum (OK casts the selected value back), and selects the current value.
        /// </summary>
        private void UpdateCompressionEntries<T>(IEnumerable<ValueTextEntry<T>> entries, T current)
        {
            this.CompressionEntries.Clear();
            foreach (ValueTextEntry<T> entry in entries)
            {
                this.CompressionEntries.Add(new ValueTextEntry<object> { Value = entry.Value, Text = entry.Text });
            }

            // The selection is assigned after the list is refilled, so the entry holding the
            // current value already exists.
            this.CompressionComboBox.SelectedValue = current;
        }

        /// <summary>
        /// Commits the path, the type and the compression from whichever control the matching
        /// SelectFormat method left visible. The colour-mode tests here must stay identical to
        /// those in the SelectFormat methods, or a value would be read from a hidden control.
        /// Slider values are cast to Int32, dropping any fraction, and combo values are unboxed
        /// back to their enum.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // File; without a current page the saved file becomes it
            this.sharedState.Settings.Temporary.CurrentPage ??=
                new Document.Page { ImageFileType = this.currentFileType };
            // Set even when the page already existed, so the page now points at the chosen path.
            this.sharedState.Settings.Temporary.CurrentPage.Image =
                this.currentPath;

            this.sharedState.Settings.Preview.File.FileType =
                this.currentFileType;

            switch (this.currentFileType)
            {
                case FileType.Bmp:

                    // No compression
                    break;

                case FileType.Dwf:

                    if (this.sharedState.Settings.Preview.Image.ColorMode.IsBwGroup())
                    {
                        // Bw compression
                        this.sharedState.Settings.Preview.File.DwfBwCompression =
                            (DwfBwCompression)this.CompressionComboBox.SelectedValue;
                        break;
                    }
                    this.sharedState.Settings.Preview.File.DwfCompression =
                        (Int32)this.CompressionSlider.Value;

                    break;

                case FileType.Jpeg:

                    this.sharedState.Settings.Preview.File.JpegCompression =
                        (Int32)this.CompressionSlider.Value;

                    break;

                case FileType.Pdf:
                case FileType.PdfA:

                    if (
                        this.sharedState.Settings.Preview.Image.ColorMode.IsBwGroup() ||
                        this.sharedState.Settings.Preview.Image.ColorMode == ColorMode.ColorIndexed)
                    {
                        // No lossy compression
                        break;
                    }

                    this.sharedState.Settings.Preview.File.PdfLossyCompression =
                        (Int32)this.CompressionSlider.Value;

                    break;

                case FileType.Png:

                    this.sharedState.Settings.Preview.File.PngCompression =
                        (Int32)this.CompressionSlider.Value;

                    break;

                case FileType.Tiff:

                    if (this.sharedState.Settings.Preview.Image.ColorMode.IsBwGroup())
                    {
                        // Bw compression
                        this.sharedState.Settings.Preview.File.TiffBwCompression =
                            (TiffBwCompression)this.CompressionComboBox.SelectedValue;
                        break;
                    }
                    this.sharedState.Settings.Preview.File.TiffCompression =
                        (TiffCompression)this.CompressionComboBox.SelectedValue;
                    break;

                default:
                    Log.WriteLine(Log.Level.Error,
                        $@"Unknown file type: {currentFileType}");
                    break;
            }
            // true tells the caller of ShowDialog that the settings were committed. Close and
            // Cancel both return false and change no setting.
            DialogResult = true;
            Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Opens a save dialog at the current folder and file name, with one filter per known file
        /// type. When the user confirms, the chosen name replaces currentPath. UpdateFormat then
        /// reconfigures the controls only if the type changed.
        /// </summary>
        private void BrowseButton_Click(
            object sender, RoutedEventArgs e)
        {

            using (CommonSaveFileDialog dialog = new CommonSaveFileDialog())
            {
                // The picker asks before overwriting, so OK here performs no existence check.
                dialog.OverwritePrompt = true;
                dialog.AlwaysAppendDefaultExtension = true;
                dialog.InitialDirectory =
                    Path.GetDirectoryName(this.currentPath);

                dialog.DefaultFileName =
                    Path.GetFileNameWithoutExtension(this.currentPath);

                foreach (ValueTextEntry<FileType> fileTypeEntry in EntryCollectionHelper.GetFileTypeCollection())
                {
                    dialog.Filters.Add(
                        new CommonFileDialogFilter(fileTypeEntry.Text, fileTypeEntry.Value.Extension()));
                }
                // The default extension is given without its dot, so ".png" becomes "png".
                dialog.DefaultExtension =
                    Path.GetExtension(this.currentPath).Substring(1);

                // Passing this window makes it the owner of the picker.
                if (dialog.ShowDialog(this) == CommonFileDialogResult.Ok)
                {
                    // Set path
                    this.currentPath =
                        dialog.CorrectedFileName();

                    this.UpdateFormat();
                }
            }
        }

        private void CompressionTextBox_PreviewTextInput(
            object sender, TextCompositionEventArgs e)
        {
            // A keystroke is marked handled, and so dropped, whenever IsUIntInput rejects its
            // text.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void CompressionAssistant_TextChangedTimeout(
            object sender, EventArgs e)
        {
            // Parse
            this.CompressionTextBox_LostFocus(sender, null);
        }

        private void CompressionTextBox_LostFocus(
            object sender, RoutedEventArgs e)
        {
            // Every format parses its text through ParseJpegCompression. Update then writes the
            // value into the slider, which coerces it to the slider's range and may raise
            // ValueChanged.
            this.currentCompression =
                SettingsHelper.ParseJpegCompression(this.CompressionTextBox.Text);

            this.Update();
        }

        private void CompressionSlider_ValueChanged(
            object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // Truncates the slider value to an integer; Update then mirrors it into the text box.
            this.currentCompression =
                (Int32)this.CompressionSlider.Value;

            this.Update();
        }

        /// <summary>
        /// Cancel is the only button this dialog exposes through the base class.
        /// </summary>
        public override List<Button> GetRemoteButtons() =>
            new List<Button>() { this.CancelButton };

        /// <summary>
        /// The cast holds because Update always assigns a string to the label.
        /// </summary>
        public override List<String> GetRemoteTexts() =>
            new List<String>()
            {
                SW.SaveAsDialog_Title,
                (string)this.PathLabel.Content
            };

        private String currentPath;
        private readonly SharedState sharedState;

        /// <summary>
        /// Holds the enum's default value until UpdateFormat(true) sets it.
        /// </summary>
        private FileType currentFileType;
        /// <summary>
        /// The last value taken from the slider or from the parsed text; Update keeps both controls
        /// in step with it.
        /// </summary>
        private Int32 currentCompression;

        private readonly TypingAssistant compressionAssistant;
    }
}
