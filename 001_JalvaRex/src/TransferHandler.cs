/*
 * Builds TransferOptions for the task engine and runs the transfers behind scanning, opening an
 * image file, re-rendering the in-memory image to a file, printer or memory, and writing a whole
 * collected document. A scan either goes straight to its target or, when a black/white point or a
 * palette must first be detected, goes to memory first. The detection then runs on that memory
 * image and SavePage or PrintPage finishes the job from memory using the Preview settings. All
 * methods share state through SharedState: the Scan, Preview, Reset and Temporary settings, and
 * the DocumentHandler mode and pages. Scan must fill the scannerInfo field before the scan options
 * are built.
 */
using CtxLog;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ctx.Errors;
using GS.Logic.TaskWrapper;
using GS.Logic.TaskWrapper.File;
using GS.Logic.TaskWrapper.Filter;
using GS.Logic.TaskWrapper.ImageTransfer;
using GS.Logic.TaskWrapper.Property;
using GS.Logic.TaskWrapper.TaskEngine;
using JalvaRex.DataTypes;
using JalvaRex.Document;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.PropertyInterface;
using JalvaRex.Settings;
using JalvaRex.State;

namespace JalvaRex
{
    /// <summary>
    /// One handler keeps one ScannerInfo, so every scan run through the same instance overwrites
    /// the saved width and offset values left by the previous scan.
    /// </summary>
    public class TransferHandler
    {
        #region Private Members

        /// <summary>
        /// Holds the scanner values of the current scan. The detected offset and width are only
        /// set when auto width is on and the scanner is not a demo scanner.
        /// </summary>
        private readonly ScannerInfo scannerInfo = new ScannerInfo();

        #endregion

        #region Private Methods

        /// <summary>
        /// Every options builder in this class starts here. It takes TransferOptions.Default and
        /// points the memory and scaled-memory writer caches at two fixed file names under the temp
        /// path, so all transfers reuse the same two cache files.
        /// </summary>
        private TransferOptions GetDefaultTransferOptions()
        {
            TransferOptions result = TransferOptions.Default;
            result.memoryWriterOptions.cachePath = Path.Combine(PathHelper.GetTempPath(true), "GS.Memory.dat");
            result.scaledMemoryWriterOptions.cachePath = Path.Combine(PathHelper.GetTempPath(true), "GS.ScaledMemory.dat");
            return result;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Picks the transfer target from the output type, then decides whether one transfer is
        /// enough. Auto black/white point or indexed colour forces two steps: scan to memory,
        /// detect, then save or print from memory. A null state or an unknown output is logged and
        /// reported as OK, with no transfer. Any error from auto width, the transfer, detection or
        /// the second step is returned at once, and later steps are skipped.
        /// </summary>
        public async Task<CtxResult> Scan(SharedState state, bool rescan)
        {
            if (state == null)
            {
                Log.WriteLine(Log.Level.Error, "state == null");
                return CtxResult.OK;
            }

            // Reset receives a clone, so later edits to Reset settings do not change the Scan
            // settings it was copied from.
            state.Settings.Reset = (TaskSettings)state.Settings.Scan.Clone(); // Set after loading the options and the scanner properties
            state.Update.Reset();

            //Save scanner values
            scannerInfo.MaxWidth = state.ScannerInterface.MaxWidth;
            scannerInfo.DemoScanner = state.ScannerInterface.IsDemoScanner;

            // Runs after MaxWidth and DemoScanner have been saved, because DetectAutoWidth writes
            // the detected offset and width into scannerInfo. GetTransferOptionsScan then reads
            // those values when it fills the scanner source options. Demo scanners skip detection
            // entirely.
            if (state.Settings.Scan.Scan.AutoWidth && !scannerInfo.DemoScanner)
            {
                CtxResult res = await DetectAutoWidth(state.Task, state.ScannerInterface);
                if (res.IsError)
                    return res;
            }

            bool preview = false;
            bool multipage = false;
            bool email = false;
            // Both the auto black/white point and the palette detection need a finished memory
            // image to analyse, so either setting makes the scan a two-step scan.
            bool twoSteps = state.Settings.Scan.Image.BwPointMethod == BwPointMethod.Auto || state.Settings.Scan.Image.ColorMode == ColorMode.ColorIndexed;
            TransferTargetType target = TransferTargetType.Memory;
            // Email falls through to the File case with email set, and that flag later becomes the
            // tempFile argument of the writer options. A multipage printer job is scanned into a
            // file-based document instead of being printed page by page.
            switch (state.Settings.Scan.Output)
            {
                case OutputType.File:
                    target = TransferTargetType.File;
                    multipage = state.Settings.Scan.Scan.Multipage;
                    break;
                case OutputType.Printer:
                    if (state.Settings.Scan.Scan.Multipage)
                    {
                        multipage = true;
                        target = TransferTargetType.File;
                    }
                    else
                    {
                        preview = state.Settings.Scan.Scan.Preview;
                        target = TransferTargetType.Printer;
                    }
                    break;
                case OutputType.Email:
                    email = true;
                    goto case OutputType.File;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown output: {0}", state.Settings.Scan.Output));
                    return CtxResult.OK;
            }
            // Example: Output Printer with Preview on gives target Printer but targetScan Memory,
            // so the scan stays in memory and no second step runs. Output File with BwPointMethod
            // Auto gives targetScan Memory and target File, so SavePage writes the file after
            // detection.
            TransferTargetType targetScan = (preview || twoSteps) ? TransferTargetType.Memory : target;

            // A null here means the writer options could not be filled; the scan ends as OK
            // without any transfer.
            TransferOptions? options = await GetTransferOptionsScan(state, targetScan, multipage, rescan, preview, email);
            if (options == null)
                return CtxResult.OK;
            Log.WriteLine(Log.Level.Trace, options.Value.Serialize());

            CtxResult result = await state.Task.Transfer(options.Value);
            if (result.IsError)
                return result;

            // The detections must follow the transfer because they read the memory image it
            // produced. Their results go into the Preview image settings and the Temporary
            // palette, which the memory-based SavePage and PrintPage then use.
            if (state.Settings.Scan.Image.BwPointMethod == BwPointMethod.Auto)
            {
                result = await DetectBwPoint(state);
                if (result.IsError)
                    return result;
            }

            if (state.Settings.Scan.Image.ColorMode == ColorMode.ColorIndexed)
            {
                result = await DetectPalette(state);
                if (result.IsError)
                    return result;
            }

            // With preview on, the second step is left out and the memory image stays for the
            // viewer. An unexpected target is only logged, and result keeps its earlier non-error
            // value.
            if (twoSteps && !preview)
            {
                switch (target)
                {
                    case TransferTargetType.File:
                        result = await SavePage(state);
                        break;
                    case TransferTargetType.Printer:
                        result = await PrintPage(state);
                        break;
                    default:
                        Log.WriteLine(Log.Level.Error, string.Format("Unknown target: {0}", target));
                        break;
                }
                if (result.IsError)
                    return result;
            }

            // On a remote display the crop x and y will still be left and right or top and bottom. We need to update this to what it will actually be.
            Size size = state.GetDataSize();
            // Example: a data size of 2480 × 3508 gives a crop of (0, 0, 2480, 3508), so the reset
            // crop covers the whole image from its origin.
            state.Settings.Reset.Image.Crop = new RectangleF(0, 0, size.Width, size.Height);
            state.Update.Reset();

            return CtxResult.OK;
        }

        /// <summary>
        /// Reads the file's document info first, so the reset settings take their resolution,
        /// colour mode and file type from the first page. This relies on info.pages holding at
        /// least one entry. The other settings come from TaskSettings.Default.
        /// </summary>
        public async Task<CtxResult> OpenFile(SharedState state, string path)
        {
            if (state == null)
            {
                Log.WriteLine(Log.Level.Error, "state == null");
                return CtxResult.OK;
            }

            //Get fileinformation
            (CtxResult result, FileDocumentInfo info) = await state.Task.GetFileDocumentInfo(path);
            if (result.IsError)
                return result;

            // Update scan settings
            state.Settings.Reset = TaskSettings.Default;
            state.Settings.Reset.Scan.Resolution = info.pages[0].resolution;
            state.Settings.Reset.Image.ColorMode = info.pages[0].colorDepth.Convert();
            state.Settings.Reset.File.FileType = info.format.Convert();
            state.Update.Reset();

            // Must be set before GetTransferOptionsOpen, which reads CurrentPage.Image as the
            // input path of the file source.
            state.Settings.Temporary.CurrentPage = new Page { Image = path, ImageFileType = state.Settings.Reset.File.FileType }; // Single page

            TransferOptions options = GetTransferOptionsOpen(state);
            Log.WriteLine(Log.Level.Trace, options.Serialize());

            result = await state.Task.Transfer(options);
            if (result.IsError)
                return result;

            // On a remote display the crop x and y will still be left and right or top and bottom. We need to update this to what it will actually be.
            Size size = state.GetDataSize();
            state.Settings.Reset.Image.Crop = new RectangleF(0, 0, size.Width, size.Height);
            state.Update.Reset();

            return CtxResult.OK;
        }

        /// <summary>
        /// Renders the current memory image to the printer with the Preview settings, which are
        /// first cloned into Reset. Printer job name, copies and margins are applied while the
        /// options are built.
        /// </summary>
        public async Task<CtxResult> PrintPage(SharedState state)
        {
            if (state == null)
            {
                Log.WriteLine(Log.Level.Error, "state == null");
                return CtxResult.OK;
            }

            state.Settings.Reset = (TaskSettings)state.Settings.Preview.Clone();
            state.Update.Reset();

            TransferOptions? options = await GetTransferOptionsMemory(state, TransferTargetType.Printer, false);
            if (options == null)
                return CtxResult.OK;
            Log.WriteLine(Log.Level.Trace, options.Value.Serialize());

            return await state.Task.Transfer(options.Value);
        }

        /// <summary>
        /// Writes the current memory image to a file with the Preview settings. An email output
        /// passes tempFile as true to the writer options. Whether a new file is created or the
        /// current page's file is replaced depends on CurrentPage, as decided in
        /// GetTransferOptionsMemory.
        /// </summary>
        public async Task<CtxResult> SavePage(SharedState state)
        {
            if (state == null)
            {
                Log.WriteLine(Log.Level.Error, "state == null");
                return CtxResult.OK;
            }

            state.Settings.Reset = (TaskSettings)state.Settings.Preview.Clone();
            state.Update.Reset();

            bool email = state.Settings.Scan.Output == OutputType.Email;
            TransferOptions? options = await GetTransferOptionsMemory(state, TransferTargetType.File, email);
            if (options == null)
                return CtxResult.OK;
            Log.WriteLine(Log.Level.Trace, options.Value.Serialize());

            return await state.Task.Transfer(options.Value);
        }

        /// <summary>
        /// Sends the pages collected by the DocumentHandler to a file or to the printer as one
        /// document transfer. The Reset settings are left unchanged.
        /// </summary>
        public async Task<CtxResult> SavePrintDocument(SharedState state)
        {
            if (state == null)
            {
                Log.WriteLine(Log.Level.Error, "state == null");
                return CtxResult.OK;
            }

            bool email = state.Settings.Scan.Output == OutputType.Email;
            TransferOptions? options = await GetTransferOptionsDocument(state, email);
            if (options == null)
                return CtxResult.OK;
            Log.WriteLine(Log.Level.Trace, options.Value.Serialize());

            return await state.Task.Transfer(options.Value);
        }

        /// <summary>
        /// Analyses the memory image, read through the Preview settings, and stores the detected
        /// black and white points back into Preview.Image. Every later memory transfer, such as the
        /// second step of a scan, then uses them.
        /// </summary>
        public async Task<CtxResult> DetectBwPoint(SharedState state)
        {
            if (state == null)
            {
                Log.WriteLine(Log.Level.Error, "state == null");
                return CtxResult.OK;
            }

            TransferOptions? options = await GetTransferOptionsMemory(state, TransferTargetType.Memory, false);
            if (options == null)
                return CtxResult.OK;

            (CtxResult result, byte blackPoint, byte whitePoint) = await state.Task.DetectBWPoint(options.Value);
            if (result.IsError)
                return result;

            state.Settings.Preview.Image.BlackPoint = blackPoint;
            state.Settings.Preview.Image.WhitePoint = whitePoint;

            return CtxResult.OK;
        }

        /// <summary>
        /// Asks the task for a palette of Preview.Image.PaletteSize entries. It converts each
        /// RGBQUAD into a WPF colour from its red, green and blue bytes only, and stores the list
        /// in the Temporary settings.
        /// </summary>
        public async Task<CtxResult> DetectPalette(SharedState state)
        {
            if (state == null)
            {
                Log.WriteLine(Log.Level.Error, "state == null");
                return CtxResult.OK;
            }

            TransferOptions? options = await GetTransferOptionsMemory(state, TransferTargetType.Memory, false);
            if (options == null)
                return CtxResult.OK;

            int size = state.Settings.Preview.Image.PaletteSize;
            (CtxResult result, RGBQUAD[] palette) = await state.Task.DetectPalette(options.Value, size);
            if (result.IsError)
                return result;

            state.Settings.Temporary.Palette = palette.Select(x => System.Windows.Media.Color.FromRgb(x.rgbRed, x.rgbGreen, x.rgbBlue)).ToList();

            return CtxResult.OK;
        }

        /// <summary>
        /// The options of a memory transfer for the viewer's preview of the memory image. Without
        /// the crop the whole image is shown unscaled, so that a new frame can be drawn on it.
        /// </summary>
        public async Task<TransferOptions> GetPreviewOptions(SharedState state, bool crop)
        {
            // For a Memory target, GetTransferOptionsMemory returns null only from its File case,
            // so Value is read without a null check here.
            TransferOptions options = (await GetTransferOptionsMemory(state, TransferTargetType.Memory, false)).Value;
            if (!crop)
            {
                // Clearing the source area together with the scale and fit options leaves the full
                // memory image at its own size.
                options.sourceOptions.memoryOptions.Area = RectangleF.Empty;
                options.filterOptions.scaleOptions = default;
                options.filterOptions.fitOptions = default;
            }

            return options;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the offset and width properties from the scanner task and doubles both before
        /// checking them against the scanner's MaxWidth. Example: offset 100 and width 2000 become
        /// 200 and 4000; with MaxWidth 5100, 200 + 4000 = 4200 fits, so both are kept. A negative
        /// value, or a sum above MaxWidth, falls back to offset 0 and the full MaxWidth. A failed
        /// property read returns its error and leaves scannerInfo unchanged.
        /// </summary>
        private async Task<CtxResult> DetectAutoWidth(ManagedTask task, ScannerInterface scanner)
        {
            PropertyValueResult<int> xoffset600 = await task.GetPropertyValue<int>("CTScanner_AutoWidthOffset");
            if (xoffset600.Result.IsError)
                return xoffset600.Result;

            PropertyValueResult<int> width600 = await task.GetPropertyValue<int>("CTScanner_AutoWidth");
            if (width600.Result.IsError)
                return width600.Result;

            int xoffset1200 = xoffset600.Value * 2;
            int width1200 = width600.Value * 2;

            Log.WriteLine(Log.Level.Trace, $"xoffset: {xoffset600.Value}, width: {width600.Value}, xoffset1200: {xoffset1200}, width1200: {width1200}, scanner.MaxWidth: {scanner.MaxWidth}");

            if (xoffset1200 < 0 || width1200 < 0 || xoffset1200 + width1200 > scanner.MaxWidth)
            {
                scannerInfo.DetectedXOffset = 0;
                scannerInfo.DetectedWidth = scanner.MaxWidth;
            }
            else
            {
                scannerInfo.DetectedXOffset = xoffset1200;
                scannerInfo.DetectedWidth = width1200;
            }

            return CtxResult.OK;
        }

        /// <summary>
        /// The document argument carries the multipage flag and tempFile carries the email flag
        /// from Scan. The scanner source, image filters and colour management all come from the
        /// Scan settings. A null return means the file writer options could not be filled. A target
        /// outside File, Printer and Memory is only logged, and the options are still returned.
        /// </summary>
        private async Task<TransferOptions?> GetTransferOptionsScan(SharedState state, TransferTargetType target, bool document, bool rescan, bool preview, bool tempFile)
        {
            TransferOptions options = GetDefaultTransferOptions();

            options.transferType = TransferType.Memory;

            options.sourceOptions.source = TransferSourceType.Scanner;
            state.Settings.Scan.Scan.FillSourceOptions(ref options.sourceOptions.scannerOptions, scannerInfo, state.ScannerInterface);
            state.Settings.Scan.Image.FillSourceOptions(ref options.sourceOptions.scannerOptions);
            state.Settings.Scan.Image.FillFilterOptions(state.Settings.Temporary, ref options.filterOptions);
            state.Settings.Scan.ColorManagement.FillFilterOptions(state.ScannerInterface.Model, ref options.filterOptions, target);

            // A Memory target keeps the image unscaled; scaling is applied when the memory image
            // is later transferred, in GetTransferOptionsMemory.
            if (target != TransferTargetType.Memory)
                state.Settings.Scan.Image.FillScaleOptions(state.Settings.Scan.Scan.Resolution, ref options.filterOptions);

            options.targetOptions.target = target;
            // In multipage mode, a rescan reuses the current page and only refreshes its file
            // info, whereas a first scan appends a new Tiff page with a Jpeg thumbnail. Either way
            // the page fills the file and thumbnail targets.
            if (document)
            {
                state.DocumentHandler.Mode = DocumentMode.Multipage;

                if (rescan)
                {
                    state.DocumentHandler.SetFileInfo(state.Settings.Temporary.CurrentPage, FileType.Tiff, FileType.Jpeg); // Update the thumb
                }
                else
                {
                    state.Settings.Temporary.CurrentPage = state.DocumentHandler.Add(FileType.Tiff, FileType.Jpeg); // New page added
                }

                state.Settings.Temporary.CurrentPage.FillTargetOptions(ref options.targetOptions, state.Settings.System.RemoteEnabled); // File only and thumbnail
            }
            else
            {
                switch (target)
                {
                    case TransferTargetType.File:
                        state.Settings.Scan.ColorManagement.FillAutoWriterOptions(state.ScannerInterface.Model, ref options.targetOptions.file1);
                        // Single files are tracked as document pages only when remote display is
                        // enabled; otherwise the mode is Off and the page below stays outside the
                        // DocumentHandler.
                        state.DocumentHandler.Mode = state.Settings.System.RemoteEnabled ? DocumentMode.Track : DocumentMode.Off;

                        if (state.DocumentHandler.Mode == DocumentMode.Track)
                        {
                            if (rescan)
                            {
                                // Filling the writer options also sets an output path, which is
                                // then replaced by the current page's image path so that the
                                // rescan overwrites the same file. This rescan path uses the
                                // Preview colour mode, while a first scan uses the Scan colour
                                // mode.
                                if (!state.Settings.Scan.File.FillAutoWriterOptions(ref options.targetOptions.file1, state.Settings.Preview.Image.ColorMode.IsBwGroup(), true, tempFile))
                                    return null;
                                options.targetOptions.file1.baseOptions.outputPath = state.Settings.Temporary.CurrentPage.Image;
                            }
                            else
                            {
                                if (!state.Settings.Scan.File.FillAutoWriterOptions(ref options.targetOptions.file1, state.Settings.Scan.Image.ColorMode.IsBwGroup(), false, tempFile))
                                    return null;
                                // The new page is added with the writer's output path, so the
                                // tracked page points to the file this transfer actually writes.
                                state.Settings.Temporary.CurrentPage = state.DocumentHandler.Add(state.Settings.Scan.File.FileType, FileType.Jpeg, options.targetOptions.file1.baseOptions.outputPath); // New page added
                            }

                            state.Settings.Temporary.CurrentPage.FillThumbnailOptions(ref options.targetOptions.thumbnail, state.Settings.System.RemoteEnabled);
                        }
                        else
                        {
                            if (!state.Settings.Scan.File.FillAutoWriterOptions(ref options.targetOptions.file1, state.Settings.Scan.Image.ColorMode.IsBwGroup(), false, tempFile))
                                return null;
                            state.Settings.Temporary.CurrentPage = new Page { Image = options.targetOptions.file1.baseOptions.outputPath, ImageFileType = options.targetOptions.file1.fileFormat.Convert() }; // Single page file output
                        }
                        break;
                    case TransferTargetType.Printer:
                        // The thumbnail tracking and the printer setup both run while the options
                        // are built, before the transfer starts. The printer margins become a crop
                        // filter.
                        SetupTrackLatest(state, ref options.targetOptions.thumbnail);
                        FilterCropOptions pmo = await SetupPrinter(state);
                        options.filterOptions.printerMarginOptions = pmo;
                        break;
                    case TransferTargetType.Memory:
                        if (preview) // AWARE NO FOR MULTIPAGE OUTPUTS
                            SetupTrackLatest(state, ref options.targetOptions.thumbnail);
                        break;
                    default:
                        Log.WriteLine(Log.Level.Error, string.Format("Unsupported target: {0}", target));
                        break;
                }
            }

            return options;
        }


        /// <summary>
        /// When pages are tracked, adds a page with the Scan file type and a Jpeg thumbnail and
        /// points the thumbnail writer at it. That page is not stored in CurrentPage. When the mode
        /// is Off, the thumbnail options stay untouched.
        /// </summary>
        private void SetupTrackLatest(SharedState state, ref ThumbnailWriterOptions options)
        {
            // Pages are tracked only when remote display is enabled. Otherwise the mode is Off
            // and no page is added.
            state.DocumentHandler.Mode = state.Settings.System.RemoteEnabled ? DocumentMode.TrackLatest : DocumentMode.Off;

            if (state.DocumentHandler.Mode == DocumentMode.TrackLatest)
            {
                Page page = state.DocumentHandler.Add(state.Settings.Scan.File.FileType, FileType.Jpeg);
                page.FillThumbnailOptions(ref options, state.Settings.System.RemoteEnabled);
            }
        }

        /// <summary>
        /// Reads the file at CurrentPage.Image through the Scan image and colour-management
        /// filters, with no scaling. The target is memory, unless the Multipage setting is on: then
        /// a new Tiff page is appended, its targets are filled, and the target is switched to File
        /// afterwards, which overrides the Memory set before.
        /// </summary>
        private TransferOptions GetTransferOptionsOpen(SharedState state)
        {
            TransferOptions options = GetDefaultTransferOptions();

            options.transferType = TransferType.Memory;

            options.sourceOptions.source = TransferSourceType.File;
            options.sourceOptions.fileOptions.pathOptions.inputPath = state.Settings.Temporary.CurrentPage?.Image;

            state.Settings.Scan.Image.FillFilterOptions(state.Settings.Temporary, ref options.filterOptions);

            state.Settings.Scan.ColorManagement.FillFilterOptions(state.ScannerInterface.Model, ref options.filterOptions, TransferTargetType.Memory);

            options.targetOptions.target = TransferTargetType.Memory;
            if (state.Settings.Scan.Scan.Multipage)
            {
                state.DocumentHandler.Mode = DocumentMode.Multipage;
                state.Settings.Temporary.CurrentPage = state.DocumentHandler.Add(FileType.Tiff, FileType.Jpeg); // New page added
                state.Settings.Temporary.CurrentPage.FillTargetOptions(ref options.targetOptions, state.Settings.System.RemoteEnabled);
                options.targetOptions.target = TransferTargetType.File;
            }

            return options;
        }

        /// <summary>
        /// Re-renders the memory image with the Preview settings, always scaled to the Preview
        /// resolution. For File output, a missing or empty CurrentPage image means a first save: a
        /// new path and a standalone page are created. Otherwise the existing page's file is
        /// replaced in place. Only the File case can return null.
        /// </summary>
        private async Task<TransferOptions?> GetTransferOptionsMemory(SharedState state, TransferTargetType target, bool tempFile)
        {
            TransferOptions options = GetDefaultTransferOptions();

            options.transferType = TransferType.Memory;

            options.sourceOptions.source = TransferSourceType.Memory;
            state.Settings.Preview.Image.FillMemoryOptions(ref options.sourceOptions.memoryOptions);
            state.Settings.Preview.Image.FillFilterOptions(state.Settings.Temporary, ref options.filterOptions);
            state.Settings.Preview.ColorManagement.FillFilterOptions(state.ScannerInterface.Model, ref options.filterOptions, target);

            state.Settings.Preview.Image.FillScaleOptions(state.Settings.Preview.Scan.Resolution, ref options.filterOptions);

            options.targetOptions.target = target;
            switch (target)
            {
                case TransferTargetType.File:
                    bool firstPage = string.IsNullOrEmpty(state.Settings.Temporary.CurrentPage?.Image);
                    if (!state.Settings.Preview.File.FillAutoWriterOptions(ref options.targetOptions.file1, state.Settings.Preview.Image.ColorMode.IsBwGroup(), !firstPage, tempFile))
                        return null;
                    state.Settings.Preview.ColorManagement.FillAutoWriterOptions(state.ScannerInterface.Model, ref options.targetOptions.file1);

                    if (firstPage)
                    {
                        state.Settings.Temporary.CurrentPage = new Page { Image = options.targetOptions.file1.baseOptions.outputPath, ImageFileType = options.targetOptions.file1.fileFormat.Convert() }; // Single page file output
                    }
                    else
                    {
                        // When pages are tracked, the old image and thumbnail are deleted before
                        // the page refills the targets. The output path is then forced back to the
                        // page's image path, so the page keeps its file name.
                        if (state.DocumentHandler.Mode != DocumentMode.Off)
                        {
                            state.Settings.Temporary.CurrentPage.DeleteFiles(PageDeleteType.DeleteImageAndThumbnail); // Delete old files
                            state.Settings.Temporary.CurrentPage.FillTargetOptions(ref options.targetOptions, state.Settings.System.RemoteEnabled); // Does not create new files
                        }

                        options.targetOptions.file1.baseOptions.outputPath = state.Settings.Temporary.CurrentPage.Image;
                    }
                    break;
                case TransferTargetType.Printer:
                    FilterCropOptions pmo = await SetupPrinter(state);
                    options.filterOptions.printerMarginOptions = pmo;
                    break;
                default:
                    // No output settings
                    break;
            }

            return options;
        }

        /// <summary>
        /// The source comes from the DocumentHandler's pages. The target is File for every output
        /// except Printer, so Email also writes a file. A file result is stored in CurrentDocument,
        /// leaving CurrentPage untouched, and colour-management writer options are added after the
        /// output path is fixed.
        /// </summary>
        private async Task<TransferOptions?> GetTransferOptionsDocument(SharedState state, bool tempFile)
        {
            TransferOptions options = GetDefaultTransferOptions();

            options.transferType = TransferType.Document;
            state.DocumentHandler.FillSourceOptions(ref options.sourceOptions);

            options.targetOptions.target = state.Settings.Scan.Output != OutputType.Printer ? TransferTargetType.File : TransferTargetType.Printer;
            switch (options.targetOptions.target)
            {
                case TransferTargetType.File:
                    if (!state.Settings.Scan.File.FillAutoWriterOptions(ref options.targetOptions.file1, state.Settings.Scan.Image.ColorMode.IsBwGroup(), false, tempFile))
                        return null;
                    state.Settings.Temporary.CurrentDocument = new Page { Image = options.targetOptions.file1.baseOptions.outputPath, ImageFileType = options.targetOptions.file1.fileFormat.Convert() }; // Single page file output
                    state.Settings.Scan.ColorManagement.FillAutoWriterOptions(state.ScannerInterface.Model, ref options.targetOptions.file1);
                    break;
                case TransferTargetType.Printer:
                    FilterCropOptions pmo = await SetupPrinter(state);
                    options.filterOptions.printerMarginOptions = pmo;
                    break;
                default:
                    // No output settings
                    break;
            }

            return options;
        }

        /// <summary>
        /// The job name is set first because it reads CurrentPage. Copies come from the Scan
        /// printer settings, and the margin crop returned at the end goes into the filter options.
        /// </summary>
        private static async Task<FilterCropOptions> SetupPrinter(SharedState state)
        {
            await SetupPrinterJobname(state);
            await state.PrinterInterface.Copies.Set(state.Settings.Scan.Printer.Copies);
            return await SetupPrinterMargins(state);
        }

        /// <summary>
        /// Example: a current page image of "scan1.tif" gives "scan1.tif - " plus the product name.
        /// A null CurrentPage or an empty image path gives a file name of null or empty, so the
        /// scanner name is used instead.
        /// </summary>
        private static async Task SetupPrinterJobname(SharedState state)
        {
            string jobName;
            string name = Path.GetFileName(state.Settings.Temporary.CurrentPage?.Image);
            if (string.IsNullOrEmpty(name))
                jobName = state.ScannerInterface.ScannerName + " - " + PathHelper.Product;
            else
                jobName = name + " - " + PathHelper.Product;
            await state.PrinterInterface.JobName.Set(jobName);
        }

        /// <summary>
        /// All margins stay 0 unless CompensateForMargins is on. If the printer supports an
        /// included margin, only the left margin is converted from inches to millimetres, rounded,
        /// and sent to the printer, and no crop is applied. Otherwise each margin is multiplied by
        /// the Preview scan resolution to get pixels: for example, 0.2 at 300 gives a crop of 60 on
        /// that side. Convert.ToInt32 rounds halves to even.
        /// </summary>
        private static async Task<FilterCropOptions> SetupPrinterMargins(SharedState state)
        {
            double marginLeft = 0;
            double marginRight = 0;
            double marginTop = 0;
            double marginBottom = 0;
            if (state.Settings.Scan.Printer.CompensateForMargins)
            {
                marginLeft = await state.PrinterInterface.MarginLeft.Get();
                marginRight = await state.PrinterInterface.MarginRight.Get();
                marginTop = await state.PrinterInterface.MarginTop.Get();
                marginBottom = await state.PrinterInterface.MarginBottom.Get();
            }

            if (await state.PrinterInterface.IncludedMargin.IsSupported())
            {
                int margin = Convert.ToInt32(UnitsHelper.ChangeUnits((float)marginLeft, Units.inch, Units.mm)); // Driver support only left margin for some reason
                await state.PrinterInterface.IncludedMargin.Set(margin);
                return new FilterCropOptions { left = 0, right = 0, top = 0, bottom = 0 };
            }

            int resolution = state.Settings.Preview.Scan.Resolution;
            return new FilterCropOptions
            {
                left = Convert.ToInt32(marginLeft * resolution),
                right = Convert.ToInt32(marginRight * resolution),
                top = Convert.ToInt32(marginTop * resolution),
                bottom = Convert.ToInt32(marginBottom * resolution)
            };
        }

        #endregion
    }
}
