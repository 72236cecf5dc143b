/*
 * Builds a read-only text summary of the current scan settings for each settings group the preset
 * covers, and flags the values that differ from the preset. When settings change,
 * OnSettingsUpdated first asks the printer interface for its paper-source method, its source list
 * and its media types, and stores them in fields. It then has GetSummary collect one Inline per
 * summary line, first from the next-scan groups and then from the per-image groups, and puts those
 * lines into the text block in place of the old ones. Each group handler reads the preset and the
 * current settings from SharedState and passes ToInline a flag that is true when the current value
 * differs from the preset. The per-image helpers also leave out values that equal both the preset
 * and the default. The printer fields must be filled before HandlePrinterGroupInPreset reads them,
 * and the blocking wait in OnSettingsUpdated sees to that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Panels.Settings;
using JalvaRex.PropertyInterface.ResultTypes;
using JalvaRex.Settings;
using Strings = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
    public partial class PresetSummaryPanel : BaseUpdatingPanel
    {
        /// <summary>
        /// This class never adds to this list, so the panel passes no updates down to child panels.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        /// <summary>
        /// These four fields cache printer capabilities. OnSettingsUpdated rewrites all of them on
        /// every call before it builds the summary, and only HandlePrinterGroupInPreset reads them.
        /// Until the first update they hold None, false and empty lists.
        /// </summary>
        private PrinterSourceMethod printerSourceMethod = PrinterSourceMethod.None;
        private EnumerationResult<string> printerSources = EnumerationResult<string>.Empty;
        private bool isMediaTypeSupported = false;
        private EnumerationResult<string> mediaTypes = EnumerationResult<string>.Empty;

        public PresetSummaryPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The scanner interface's list of ICC profiles. HandleColorManagementGroupInPreset looks
        /// up the stored profile value here to find its display text.
        /// </summary>
        public List<ValueTextEntry<string>> IccProfiles
        {
            get { return SharedState.ScannerInterface.IccProfiles; }
        }

        /// <summary>
        /// Rebuilds the whole summary in three steps: refresh the cached printer capabilities,
        /// build the lines, then swap them into SummaryTextBlock.
        /// </summary>
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // The printer queries run on a pool thread, and Wait blocks the calling thread until
            // all of them finish. This way every field is set before GetSummary reads it below.
            // Each .Result blocks that pool thread until its query completes.
            Task.Run(() =>
            {
                printerSourceMethod = SharedState.PrinterInterface.GetSourceMethod().Result;
                isMediaTypeSupported = SharedState.PrinterInterface.MediaType.IsSupported().Result;
                // If media types are not supported, the list is reset to Empty rather than left
                // alone. Otherwise a list fetched on an earlier update would still be used for the
                // media type line.
                if (isMediaTypeSupported)
                {
                    mediaTypes = SharedState.PrinterInterface.MediaType.GetEnumeration().Result;
                }
                else
                {
                    mediaTypes = EnumerationResult<string>.Empty;
                }
                // The source list depends on how the printer reports sources. BidirSource needs
                // the system units, and StaticSource enumerates fixed paper sources. For MediaName
                // and None the list is cleared, because the printer group then shows the media
                // selection or no source line at all.
                switch (printerSourceMethod)
                {
                    case PrinterSourceMethod.BidirSource:
                        printerSources = SharedState.PrinterInterface.GetCombinedBidirSource(SharedState.Settings.System.Units).Result;
                        break;
                    case PrinterSourceMethod.StaticSource:
                        printerSources = SharedState.PrinterInterface.StaticPaperSource.GetEnumeration().Result;
                        break;
                    case PrinterSourceMethod.MediaName:
                    case PrinterSourceMethod.None:
                        printerSources = EnumerationResult<string>.Empty;
                        break;
                }

            }).Wait();

            // If the panel is disabled, every summary line is recoloured with the disabled brush.
            // This happens before the lines are joined, so the newline runs keep their default
            // colour.
            var summaryTextBlockGroups = GetSummary();
            if (!IsEnabled)
            {
                foreach (var group in summaryTextBlockGroups)
                    group.Foreground = (Brush)ResourceHelper.SettingKeyDisabledForegroundBrush;
            }
            var inlines = new List<Inline>();
            foreach (var group in summaryTextBlockGroups)
            {
                inlines.Add(group);
                // A separate newline Run after each line puts every summary entry on its own line
                // inside the single text block.
                inlines.Add(new Run() {Text = Environment.NewLine});
            }
            // Each group is followed by a newline run, so the last one is a trailing break and is
            // dropped here. If GetSummary returned no inlines, inlines would be empty and
            // RemoveAt(-1) would throw, so this relies on at least one line always being produced;
            // FillImageColorSummary always adds the colour mode line.
            inlines.RemoveAt(inlines.Count-1);

            // The old inlines are cleared first, so each update fully replaces the previous
            // summary instead of appending to it.
            SummaryTextBlock.Inlines.Clear();
            SummaryTextBlock.Inlines.AddRange(inlines);
        }

        // conditional adding of summary items
        // make sure not to add the item if it currently has the default value, and hasn't been changed from the preset value
        private static void AddEnumSummaryIfImportant<T>(List<Inline> list, T current, T preset, T defaultValue, string text) where T : Enum
        {
            // Example: with current 90, preset 90 and default 0 the line is added but not flagged.
            // With current 0, preset 90 and default 0 it is added and flagged. With current 0,
            // preset 0 and default 0 nothing is added.
            if (current.Equals(preset) && current.Equals(defaultValue)) return;
            list.Add(text.ToInline(!current.Equals(preset)));
        }
        /// <summary>
        /// This is the same rule as the enum version, but for value types compared through
        /// IEquatable, such as numbers and booleans. The changed flag is true only when current
        /// differs from preset; the default only decides whether an unchanged value is hidden.
        /// </summary>
        private static void AddSummaryIfImportant<T>(List<Inline> list, T current, T preset, T defaultValue, string text) where T : IEquatable<T>
        {
            if (current.Equals(preset) && current.Equals(defaultValue)) return;
            list.Add(text.ToInline(!current.Equals(preset)));
        }

        // get summary of entire preset panel
        private List<Inline> GetSummary()
        {
            // Next-scan lines always come before per-image lines. The per-image part always
            // contributes at least the colour mode line.
            var list = new List<Inline>();
            GetNextScanSummary(list);
            GetCurrentImageSummary(list);
            return list;
        }
        // add extra inlines for the settings of the next scan
        private void GetNextScanSummary(List<Inline> list)
        {
            // Each preset flag is tested on its own, so any mix of groups can appear. The order of
            // the checks here is the order of the lines in the summary.
            if (SharedState.Settings.Preset.ResolutionInPreset)
            HandleResolutionInPreset(list);

            if (SharedState.Settings.Preset.FolderInPreset)
                HandleFolderInPreset(list);

            if (SharedState.Settings.Preset.FileTypeInPreset)
                HandleFileTypeInPreset(list);

            if (SharedState.Settings.Preset.DocumentGroupInPreset)
                HandleDocumentGroupInPreset(list);

            if (SharedState.Settings.Preset.ScannerGroupInPreset)
                HandleScannerGroupInPreset(list);

            if (SharedState.Settings.Preset.FileGroupInPreset)
                HandleFileGroupInPreset(list);

            if (SharedState.Settings.Preset.EmailGroupInPreset)
                HandleEmailGroupInPreset(list);

            if (SharedState.Settings.Preset.PrinterGroupInPreset)
                HandlePrinterGroupInPreset(list);

            if (SharedState.Settings.Preset.ColorManagementGroupInPreset)
                HandleColorManagementGroupInPreset(list);
        }

        /// <summary>
        /// Shows the current resolution and flags it when it differs from the preset's resolution.
        /// </summary>
        private void HandleResolutionInPreset(List<Inline> list)
        {
            var preset = SharedState.Settings.Preset.Scan;
            var current = SharedState.Settings.Scan.Scan;

            list.Add(
                string.Format("{0}: {1}", Strings.ResolutionPanel_Label, current.Resolution)
                    .ToInline(current.Resolution != preset.Resolution)
            );

        }

        private void HandleFolderInPreset(List<Inline> list)
        {
            var preset = SharedState.Settings.Preset.File;
            var current = SharedState.Settings.Scan.File;
            // The folder line is passed a grayed-out flag whenever output is not File, since the
            // folder only applies to file output.
            var grayedOut = (SharedState.Settings.Scan.Output != OutputType.File);

            list.Add(
                (Strings.FileFolderPanel_Label + ": " + current.Folder).ToInline(current.Folder != preset.Folder, grayedOut)
            );
        }

        private void HandleFileTypeInPreset(List<Inline> list)
        {
            var filePreset = SharedState.Settings.Preset.File;
            var fileCurrent = SharedState.Settings.Scan.File;
            // Here the grayed-out flag is set only when output is Printer, so with email or file
            // output the file type lines stay normal.
            var grayedOut = SharedState.Settings.Scan.Output == OutputType.Printer;
            // A changed file type is ORed into every compression line below. Example: preset Tiff
            // and current Jpeg flags the JPEG compression line even when its value equals the
            // preset's JpegCompression.
            var valueChanged = (fileCurrent.FileType != filePreset.FileType);
            list.Add(
                (Strings.FileTypePanel_Label + ": " + fileCurrent.FileType.Text()).ToInline(valueChanged, grayedOut)
            );
            switch (fileCurrent.FileType)
            {
                // Each file type adds only its own compression settings. DWF and TIFF add two
                // lines each, one of which is the black-and-white compression.
                case FileType.Dwf:
                    list.Add(
                        string.Format("{0}: {1}", Strings.DwfCompressionPanel_Label, fileCurrent.DwfCompression)
                            .ToInline(valueChanged || fileCurrent.DwfCompression != filePreset.DwfCompression, grayedOut)
                    );
                    list.Add(
                        (Strings.DwfBwCompressionPanel_Label + ": " + fileCurrent.DwfBwCompression.Text())
                            .ToInline(valueChanged || fileCurrent.DwfBwCompression != filePreset.DwfBwCompression, grayedOut)
                    );
                    break;
                case FileType.Jpeg:
                    list.Add(
                        string.Format("{0}: {1}", Strings.JpegCompressionPanel_Label, fileCurrent.JpegCompression)
                            .ToInline(valueChanged || fileCurrent.JpegCompression != filePreset.JpegCompression,
                                grayedOut)
                    );
                    break;
                case FileType.Pdf:
                // PDF and PDF/A share the lossy compression line.
                case FileType.PdfA:
                    list.Add(
                        string.Format("{0}: {1}", Strings.PdfLossyCompressionPanel_Label,
                            fileCurrent.PdfLossyCompression)
                            .ToInline(valueChanged || fileCurrent.PdfLossyCompression != filePreset.PdfLossyCompression,
                                grayedOut)
                    );
                    break;
                case FileType.Png:
                    list.Add(
                        string.Format("{0}: {1}", Strings.PngCompressionPanel_Label, fileCurrent.PngCompression)
                            .ToInline(valueChanged || fileCurrent.PngCompression != filePreset.PngCompression, grayedOut)
                    );
                    break;
                case FileType.Tiff:
                    list.Add(
                        (Strings.TiffCompressionPanel_Label + ": " + fileCurrent.TiffCompression.Text())
                            .ToInline(valueChanged || fileCurrent.TiffCompression != filePreset.TiffCompression, grayedOut)
                    );
                    list.Add(
                        (Strings.TiffBwCompressionPanel_Label + ": " + fileCurrent.TiffBwCompression.Text())
                            .ToInline(valueChanged || fileCurrent.TiffBwCompression != filePreset.TiffBwCompression, grayedOut)
                    );
                    break;
                // BMP has no compression setting, so only the file type line above is shown.
                case FileType.Bmp:
                    break;
                // For any other file type an error is logged. The file type line has already been
                // added, but no compression lines follow.
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown file type: {0}", fileCurrent.FileType),
                        "HandleFileTypeInPreset");
                    break;
            }
        }

        private void HandleDocumentGroupInPreset(List<Inline> list)
        {
            var preset = SharedState.Settings.Preset.Scan;
            var current = SharedState.Settings.Scan.Scan;

            // When auto width is on, "Auto" is shown and compared by the auto flag. Otherwise the
            // auto flag and the numeric width are compared, so a switch from auto to a fixed size
            // that keeps the stored width is marked too.
            if (current.AutoWidth)
            {
                list.Add(
                    (Strings.OriginalWidthPanel_Label + ": " + Strings.AutoSize_Auto).ToInline(
                        current.AutoWidth != preset.AutoWidth
                    )
                );
            }
            else
            {
                list.Add(
                    string.Format("{0}: {1}", Strings.OriginalWidthPanel_Label, current.Width).ToInline(
                        current.AutoWidth != preset.AutoWidth || current.Width != preset.Width
                    )
                );
            }
            if (current.AutoLength)
            {
                list.Add(
                    (Strings.OriginalLengthPanel_Label + ": " + Strings.AutoSize_Auto).ToInline(
                        current.AutoLength != preset.AutoLength
                    )
                );
            }
            else
            {
                list.Add(
                    string.Format("{0}: {1}", Strings.OriginalLengthPanel_Label, current.Length).ToInline(
                        current.AutoLength != preset.AutoLength || current.Length != preset.Length
                    )
                );
            }
            // The Y offset has no auto mode and is always listed.
            list.Add(
            string.Format("{0}: {1}", Strings.OriginalYOffset_Label, current.YOffset).ToInline(
                current.YOffset != preset.YOffset)
            );
        }

        /// <summary>
        /// Resolution is listed first for every scanner. The other scanner settings are listed only
        /// for a real scanner.
        /// </summary>
        private void HandleScannerGroupInPreset(List<Inline> list)
        {
            var preset = SharedState.Settings.Preset.Scan;
            var current = SharedState.Settings.Scan.Scan;
            list.Add(
                string.Format("{0}: {1}", Strings.ResolutionPanel_Label, current.Resolution)
                .ToInline(current.Resolution != preset.Resolution)
            );
            // With the demo scanner the group ends after the resolution line.
            if (SharedState.ScannerInterface.IsDemoScanner)
                return;
            list.Add(
            (Strings.AntiAliasingPanel_Label + ": " + current.AntiAliasing.OnOffText())
            .ToInline(current.AntiAliasing != preset.AntiAliasing)
            );
            list.Add(
            string.Format("{0}: {1}", Strings.ScanQualityPanel_Label, current.Quality)
            .ToInline(current.Quality != preset.Quality)
            );
            list.Add(
            (Strings.PositionAfterScanPanel_Label + ": " + current.PositionAfterScan.Text())
            .ToInline(current.PositionAfterScan != preset.PositionAfterScan)
            );
            // The justification line is added only when the scanner reports more than one scan
            // position.
            if (SharedState.ScannerInterface.MultipleScanPositions)
                list.Add(
                (Strings.JustificationPanel_Label + ": " + current.Justification.Text())
                .ToInline(current.Justification != preset.Justification)
            );
        }

        private void HandleFileGroupInPreset(List<Inline> list)
        {
            // If the output type differs from the preset, the group shows just one output line,
            // always flagged, and skips its own settings. The enum is formatted by string.Format,
            // which uses its default ToString rather than a Text() helper.
            if (SharedState.Settings.Scan.Output != SharedState.Settings.Preset.Output)
            {
                list.Add(
                    string.Format("{0}: {1}", Strings.OutputPanel_Label, SharedState.Settings.Scan.Output)
                        .ToInline(true)
                    );
                return;
            }

            var preset = SharedState.Settings.Preset.File;
            var current = SharedState.Settings.Scan.File;

            list.Add(
                    (Strings.FileFolderPanel_Label + ": " + current.Folder).ToInline(current.Folder != preset.Folder)
                );
            list.Add(
                (Strings.FilenamePanel_Label + ": " + current.Filename).ToInline(current.Filename != preset.Filename)
            );
            list.Add(
            (Strings.FileAutoNamingPanel_Label + ": " + current.AutoNaming.Text())
            .ToInline(current.AutoNaming != preset.AutoNaming)
            );
            // The numerical suffix line needs both current and preset to use NumericalSuffix. A
            // switch to numerical suffix therefore shows only the flagged auto-naming line.
            if (current.AutoNaming == preset.AutoNaming && current.AutoNaming == AutoNaming.NumericalSuffix)
            {
                list.Add(
                (Strings.FileNumericalSuffixPanel_Label + ": " + current.NumericalSuffix)
                .ToInline(current.NumericalSuffix != preset.NumericalSuffix)
                );
            }

            // The file group ends with the same file type and compression lines that
            // HandleFileTypeInPreset adds on its own.
            HandleFileTypeInPreset(list);
        }

        private void HandleEmailGroupInPreset(List<Inline> list)
        {
            // This is the same output-mismatch short cut as the file group. Only the output line
            // is shown and the email fields are skipped.
            if (SharedState.Settings.Scan.Output != SharedState.Settings.Preset.Output)
            {
                list.Add(
                    string.Format("{0}: {1}", Strings.OutputPanel_Label, SharedState.Settings.Scan.Output)
                        .ToInline(true)
                    );
                return;
            }

            var preset = SharedState.Settings.Preset.Email;
            var current = SharedState.Settings.Scan.Email;

            // Each of the four email fields is compared with the preset as a plain string.
            list.Add(
                (Strings.ToAddressPanel_Label + ": " + current.ToAddress).ToInline(current.ToAddress != preset.ToAddress)
            );
            list.Add(
                (Strings.ToNamePanel_Label + ": " + current.ToName).ToInline(current.ToName != preset.ToName)
            );
            list.Add(
                (Strings.EmailSubjectPanel_Label + ": " + current.Subject).ToInline(current.Subject != preset.Subject)
            );
            list.Add(
                (Strings.EmailMessagePanel_Label + ": " + current.Message).ToInline(current.Message != preset.Message)
            );
        }

        private void HandlePrinterGroupInPreset(List<Inline> list)
        {
            // This is the same output-mismatch short cut as the file and email groups.
            if (SharedState.Settings.Scan.Output != SharedState.Settings.Preset.Output)
            {
                list.Add(
                    string.Format("{0}: {1}", Strings.OutputPanel_Label, SharedState.Settings.Scan.Output)
                        .ToInline(true)
                    );
                return;
            }

            var preset = SharedState.Settings.Preset.Printer;
            var current = SharedState.Settings.Scan.Printer;
            // The printer name is shown under the output label and flagged when a different
            // printer is selected.
            list.Add(
                (Strings.OutputPanel_Label + ": " + current.Name).ToInline(current.Name != preset.Name)
            );

            // Paper source, media type and quality are listed only while the printer matches the
            // preset's printer. With a different printer these lines are left out, but copies and
            // margin compensation are still shown.
            if (current.Name == preset.Name)
            {
                switch (printerSourceMethod)
                {
                    case PrinterSourceMethod.BidirSource:
                    case PrinterSourceMethod.StaticSource:
                        // The stored paper source is turned into display text through the list
                        // cached by OnSettingsUpdated. Only BidirSource and StaticSource fill that
                        // list.
                        var sourceLocalized = printerSources.HardcodedToLocalized(current.PaperSource);
                        list.Add(
                            (Strings.PaperSourcePanel_Label + ": " + sourceLocalized).ToInline(current.PaperSource != preset.PaperSource)
                        );
                        break;
                    // For MediaName the source line shows the media selection setting instead of a
                    // paper source.
                    case PrinterSourceMethod.MediaName:
                        list.Add(
                        (Strings.PaperSourcePanel_Label + ": " + current.MediaSelection.Text())
                        .ToInline(current.MediaSelection != preset.MediaSelection)
                        );
                        break;
                }

                // The media type line needs both printer support, as cached above, and media
                // selection set to Media.
                if (isMediaTypeSupported && SharedState.Settings.Scan.Printer.MediaSelection == MediaSelectionMethod.Media)
                {
                    // Like the paper source, the stored media type is turned into display text
                    // through the cached media type list.
                    var mediaTypeLocalized = mediaTypes.HardcodedToLocalized(current.MediaType);
                    list.Add((Strings.MediaTypePanel_Label + ": " + mediaTypeLocalized).ToInline(current.MediaType != preset.MediaType));
                }

                list.Add(
                        (Strings.PrintQualityPanel_Label + ": " + current.Quality).ToInline(current.Quality != preset.Quality)
                    );
            }

            // Copies and margin compensation are listed for any selected printer, as long as the
            // output type matches the preset.
            list.Add(
                string.Format("{0}: {1}", Strings.CopiesPanel_Label, current.Copies).ToInline(
                    current.Copies != preset.Copies
                )
            );
            list.Add(
            (Strings.CompensateForPrinterMarginsPanel_Label + ": " + current.CompensateForMargins.YesNoText())
            .ToInline(current.CompensateForMargins != preset.CompensateForMargins)
            );
        }

        private void HandleColorManagementGroupInPreset(List<Inline> list)
        {
            var preset = SharedState.Settings.Preset.ColorManagement;
            var current = SharedState.Settings.Scan.ColorManagement;

            list.Add(
            (Strings.ColorManagementPanel_Label + ": " + current.Enabled.YesNoText())
            .ToInline(current.Enabled != preset.Enabled)
            );

            // With colour management off, only the enabled line is shown and the profile and
            // colour space lines are skipped.
            if (!current.Enabled)
                return;

            // With the automatic scanner profile, the line shows the Auto text and is marked by the
            // automatic flag, since the stored profile value is not used then.
            if (current.AutoScannerProfile)
            {
                list.Add(
                (Strings.ScannerProfilePanel_Label + ": " + Strings.List_AutoEntry)
                .ToInline(current.AutoScannerProfile != preset.AutoScannerProfile)
                );
            }
            else
            {
                // The profile's display text is taken from the first ICC entry whose Value equals
                // the stored profile. If none matches, FirstOrDefault gives null and the raw
                // stored profile string is shown.
                string profileName = IccProfiles.Where(x => x.Value == current.ScannerProfile).Select(x => x.Text).FirstOrDefault();
                string outputProfile = (string.IsNullOrEmpty(profileName)) ? current.ScannerProfile : profileName;
                list.Add(
                    (Strings.ScannerProfilePanel_Label + ": " + outputProfile)
                        .ToInline(current.AutoScannerProfile != preset.AutoScannerProfile || current.ScannerProfile != preset.ScannerProfile)
                );
            }
            // Colour space and intent are listed whenever colour management is on, whichever way
            // the profile is chosen.
            list.Add(
            (Strings.ColorSpacePanel_Label + ": " + current.ColorSpace.Text())
            .ToInline(current.ColorSpace != preset.ColorSpace)
            );
            list.Add(
            (Strings.ColorSpaceIntentPanel_Label + ": " + current.ColorSpaceIntent.Text())
            .ToInline(current.ColorSpaceIntent != preset.ColorSpaceIntent)
            );
        }

        // add extra inlines for summary-per-image settings
        private void GetCurrentImageSummary(List<Inline> list)
        {
            // The per-image settings are passed to the three fill helpers, so each helper compares
            // the same preset and current image objects.
            var preset = SharedState.Settings.Preset.Image;
            var current = SharedState.Settings.Scan.Image;

            FillImageTransformSummary(list, preset, current);
            FillImageEnhanceSummary(list, preset, current);
            FillImageColorSummary(list, preset, current);
        }

        // add new lines to summary per image transformation block
        private void FillImageTransformSummary(List<Inline> list, ImageSettings preset, ImageSettings current)
        {
            // Rotation, mirror and scale type are each hidden when they equal both the preset and
            // their default from SettingsHelper.
            AddEnumSummaryIfImportant(
            list, current.Rotation, preset.Rotation, SettingsHelper.RotationDefault,
            Strings.RotatePanel_Label + ": " + current.Rotation.Text()
            );

            AddSummaryIfImportant(
            list, current.Mirror, preset.Mirror, SettingsHelper.MirrorDefault,
            Strings.MirrorPanel_Label + ": " + current.Mirror.OnOffText()
            );

            AddEnumSummaryIfImportant(
            list, current.Scale, preset.Scale, SettingsHelper.ScaleDefault,
            Strings.ScalePanel_Label + ": " + current.Scale.Text()
            );
            // The switch uses the current scale type, even when the scale type line itself was
            // hidden because it matched the preset and the default.
            switch (current.Scale)
            {
                case ScaleType.Percentage:
                    // The percentage is shown with two decimals, for example 12.5 shows as 12.50.
                    AddSummaryIfImportant(
                    list, current.ScalePercentage, preset.ScalePercentage, SettingsHelper.ScalePercentageDefault,
                    string.Format("{0} : {1} : {2:F2}", Strings.ScalePanel_Label, Strings.ScalePercentagePanel_Label, current.ScalePercentage)
                    );
                    break;

                case ScaleType.Size:
                    // The text shows the scale width and length converted to the system units,
                    // while the show/changed test compares the raw width and length.
                    var widthInUnits = current.ScaleWidth.ToUnits(
                        SharedState.Settings.System.Units);
                    var lengthInUnits = current.ScaleLength.ToUnits(
                        SharedState.Settings.System.Units);
                    var unitText = SharedState.Settings.System.Units.Text();
                    // With -1 as the default, a size is hidden only when both current and preset
                    // are -1. Example: width 210 in both current and preset is still listed, not
                    // flagged, because 210 differs from -1.
                    AddSummaryIfImportant(
                    list, current.ScaleWidth, preset.ScaleWidth, -1,
                        string.Format("{0} : {1} : {2:F2} {3}"
                        , Strings.ScalePanel_Label, Strings.ScaleWidthPanel_Label
                        , widthInUnits, unitText)
                    );
                    AddSummaryIfImportant(
                    list, current.ScaleLength, preset.ScaleLength, -1,
                        string.Format("{0} : {1} : {2:F2} {3}"
                        , Strings.ScalePanel_Label, Strings.ScaleLengthPanel_Label
                        , lengthInUnits, unitText)
                    );
                    break;

                // For any other scale type an error is logged and no detail line is added. The
                // scale type line may already be in the list.
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown scale type: {0}", current.Scale),
                        ("FillImageTransformSummary"));
                    break;
            }
        }

        // add new lines to summary per image enhance block
        private void FillImageEnhanceSummary(List<Inline> list, ImageSettings preset, ImageSettings current)
        {
            // The sharpen radius is shown with one decimal. The other enhance values use their
            // default formatting.
            AddSummaryIfImportant(
            list, current.SharpenRadius, preset.SharpenRadius, SettingsHelper.SharpenRadiusDefault,
            string.Format("{0} : {1}: {2:F1}", Strings.ImageEnhanceGroupPanel_SharpenLabel, Strings.SharpenRadiusPanel_Label, current.SharpenRadius)
            );
            AddSummaryIfImportant(
            list, current.SharpenAmount, preset.SharpenAmount, SettingsHelper.SharpenAmountDefault,
            string.Format("{0} : {1}: {2}", Strings.ImageEnhanceGroupPanel_SharpenLabel, Strings.SharpenAmountPanel_Label, current.SharpenAmount)
            );
            AddSummaryIfImportant(
            list, current.SharpenThreshold, preset.SharpenThreshold, SettingsHelper.SharpenThresholdDefault,
            string.Format("{0} : {1}: {2}", Strings.ImageEnhanceGroupPanel_SharpenLabel, Strings.SharpenThresholdPanel_Label, current.SharpenThreshold)
            );
            AddSummaryIfImportant(
            list, current.SmoothenRadius, preset.SmoothenRadius, SettingsHelper.SmoothenRadiusDefault,
            string.Format("{0} : {1}: {2}", Strings.ImageEnhanceGroupPanel_SmoothenLabel, Strings.SmoothenRadiusPanel_Label, current.SmoothenRadius)
            );
            AddSummaryIfImportant(
            list, current.SmoothenAmount, preset.SmoothenAmount, SettingsHelper.SmoothenAmountDefault,
            string.Format("{0} : {1}: {2}", Strings.ImageEnhanceGroupPanel_SmoothenLabel, Strings.SmoothenAmountPanel_Label, current.SmoothenAmount)
            );
        }

        // add new lines to summary per image color block
        private void FillImageColorSummary(List<Inline> list, ImageSettings preset, ImageSettings current)
        {
            // The colour mode line is always added, whatever its value. OnSettingsUpdated relies
            // on the summary never being empty.
            list.Add(
            (Strings.ScanColorModePanel_Label + ": " + current.ColorMode.Text())
            .ToInline(current.ColorMode != preset.ColorMode)
            );
            // Palette size and the two adaptive levels each belong to one colour mode, so at most
            // one of these three blocks runs.
            if (current.ColorMode == ColorMode.ColorIndexed)
            {
                AddSummaryIfImportant(
                list, current.PaletteSize, preset.PaletteSize, SettingsHelper.PaletteSizeDefault,
                string.Format("{0}: {1}", Strings.PaletteSizePanel_Label, current.PaletteSize)
                );
            }
            if (current.ColorMode == ColorMode.BwAdaptive2006)
            {
                AddSummaryIfImportant(
                list, current.BwAdaptiveLevel2006, preset.BwAdaptiveLevel2006, SettingsHelper.BwAdaptiveLevel2006Default,
                string.Format("{0}: {1}", Strings.BwAdaptive2006Panel_Label, current.BwAdaptiveLevel2006)
                );
            }
            if (current.ColorMode == ColorMode.BwAdaptive2012)
            {
                AddSummaryIfImportant(
                list, current.BwAdaptiveLevel2012, preset.BwAdaptiveLevel2012, SettingsHelper.BwAdaptiveLevel2012Default,
                string.Format("{0}: {1}", Strings.BwAdaptive2012Panel_Label, current.BwAdaptiveLevel2012)
                );
            }
            // The threshold test and the negated test below cover every mode, so a mode gets
            // either the threshold line or the invert, gamma and point-method lines, never both.
            if (current.ColorMode.IsBwThresholdGroup())
            {
                AddSummaryIfImportant(
                list, current.BwThreshold, preset.BwThreshold, SettingsHelper.BwThresholdDefault,
                string.Format("{0}: {1}", Strings.BwThresholdPanel_Label, current.BwThreshold)
                );
            }
            if (!current.ColorMode.IsBwThresholdGroup())
            {
                AddSummaryIfImportant(
                list, current.Invert, preset.Invert, SettingsHelper.InvertDefault,
                Strings.InvertPanel_Label + ": " + current.Invert.OnOffText()
                );
                // Gamma is shown with one decimal, for example 1.8.
                AddSummaryIfImportant(
                list, current.Gamma, preset.Gamma, SettingsHelper.GammaDefault,
                string.Format("{0}: {1:F1}", Strings.GammaPanel_Label, current.Gamma)
                );
                AddEnumSummaryIfImportant(
                list, current.BwPointMethod, preset.BwPointMethod, SettingsHelper.BwPointMethodDefault,
                Strings.BlackWhitePointMethodPanel_Label + ": " + current.BwPointMethod.Text()
                );
                // Black and white points are listed only for the manual point method.
                if (current.BwPointMethod == BwPointMethod.Manual)
                {
                    AddSummaryIfImportant(
                    list, current.BlackPoint, preset.BlackPoint, SettingsHelper.BlackPointDefault,
                    string.Format("{0}: {1}", Strings.BlackPointPanel_Label, current.BlackPoint)
                    );
                    AddSummaryIfImportant(
                    list, current.WhitePoint, preset.WhitePoint, SettingsHelper.WhitePointDefault,
                    string.Format("{0}: {1}", Strings.WhitePointPanel_Label, current.WhitePoint)
                    );
                }
            }
            // Brightness, contrast and the three colour balances are listed only for modes in the
            // colour group. All three balances use the same BalanceDefault.
            if (current.ColorMode.IsColorGroup())
            {
                AddSummaryIfImportant(
                list, current.Brightness, preset.Brightness, SettingsHelper.BrightnessDefault,
                string.Format("{0}: {1}", Strings.BrightnessPanel_Label, current.Brightness)
                );
                AddSummaryIfImportant(
                list, current.Contrast, preset.Contrast, SettingsHelper.ContrastDefault,
                string.Format("{0}: {1}", Strings.ContrastPanel_Label, current.Contrast)
                );
                AddSummaryIfImportant(
                list, current.Red, preset.Red, SettingsHelper.BalanceDefault,
                string.Format("{0} : {1}: {2}", Strings.ImageColorGroupPanel_BalanceLabel, Strings.RedBalancePanel_Label, current.Red)
                );
                AddSummaryIfImportant(
                list, current.Green, preset.Green, SettingsHelper.BalanceDefault,
                string.Format("{0} : {1}: {2}", Strings.ImageColorGroupPanel_BalanceLabel, Strings.GreenBalancePanel_Label, current.Green)
                );
                AddSummaryIfImportant(
                list, current.Blue, preset.Blue, SettingsHelper.BalanceDefault,
                string.Format("{0} : {1}: {2}", Strings.ImageColorGroupPanel_BalanceLabel, Strings.BlueBalancePanel_Label, current.Blue)
                );
            }
            // only bw group
            if (current.ColorMode.IsBwGroup())
            {
                // Despeckle and hole fill are listed only when the colour mode is in the
                // black-and-white group.
                AddSummaryIfImportant(
                list, current.Despeckle, preset.Despeckle, SettingsHelper.DespeckleDefault,
                string.Format("{0}: {1}", Strings.DespecklePanel_Label, current.Despeckle)
                );
                AddSummaryIfImportant(
                list, current.Holefill, preset.Holefill, SettingsHelper.HolefillDefault,
                string.Format("{0}: {1}", Strings.HolefillPanel_Label, current.Holefill)
                );
            }
        }
    }
}
