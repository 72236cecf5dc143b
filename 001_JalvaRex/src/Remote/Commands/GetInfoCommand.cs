/*
 * Builds a snapshot of the application's state for a remote client and returns it serialized
 * inside a Response. Handle gathers four parts: a control status derived from the current action
 * state and scan settings, a pending-message status obtained by raising an event, a flat list of
 * setting labels and values, and the thumbnail session directory. The document, scanner and then
 * file or printer helpers append to one shared entry list in that order, and that list is then
 * split into parallel label and value lists. The two public helpers forward message queries and
 * remote button presses to the current dialog window.
 */
using CtxLog;
using JalvaRex.Dialogs;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.CustomEventArgs;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Interface.DataTypes;
using JalvaRex.Interface.Helpers;
using JalvaRex.PropertyInterface;
using JalvaRex.PropertyInterface.ResultTypes;
using JalvaRex.Properties;
using JalvaRex.Settings;
using JalvaRex.State;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalvaRex.Remote.Commands
{
    public static class GetInfoCommand
    {
        /// <summary>
        /// A null state yields an empty Response whose OK flag is left at its default, so the
        /// caller can tell failure apart from a serialized status with OK set to true.
        /// </summary>
        public static Response Handle(SharedState state)
        {
            if (state == null)
            {
                Log.WriteLine(Log.Level.Error, "state == null");
                return new Response();
            }

            // The null-coalescing fallback keeps Message non-null in the serialized status even if
            // GetMessageStatus returns null.
            var status = new RemoteStatus
            {
                Control = GetControlStatus(state),
                Message = GetMessageStatus(state) ?? new MessageStatus(),
                Settings = GetSettingsStatus(state),
                Thumbnails = GetThumbnailStatus(state)
            };

            return new Response { OK = true, Data = IPCSerializationHelper.Serialize(status) };
        }

        private static ControlStatus GetControlStatus(SharedState state)
        {
            // The task is Scan for file output and Copy otherwise. Preview mode needs
            // printer output with preview on and multipage off.
            var status = new ControlStatus
            {
                Task = (state.Settings.Scan.Output == OutputType.File) ? ControlStatus.TaskType.Scan : ControlStatus.TaskType.Copy,
                BatchSupported = state.ScannerInterface.BatchSupported,
                BatchMode = state.Settings.Scan.Scan.Batch,
                PreviewMode = (state.Settings.Scan.Output == OutputType.Printer) && state.Settings.Scan.Scan.Preview && !state.Settings.Scan.Scan.Multipage,
                SetMode = state.Settings.Scan.Scan.Multipage,
                DeleteSetMode = state.Settings.Scan.Scan.Multipage && (state.DocumentHandler.Mode != DocumentMode.Off)
            };

            // Scan and print button enablement is only computed in the Idle state, so in every
            // other state both buttons keep their default values.
            switch (state.ActionState)
            {
                case ActionState.Initializing:
                    status.State = ControlStatus.StateType.Passive; // Remote will behave the same in both states
                    break;

                case ActionState.Idle:
                    status.State = ControlStatus.StateType.Passive;
                    status.ScanButtonEnabled = state.ScannerInterface.ScannerList.Localized.Count > 0;
                    // Print is enabled for a multipage set that holds at least one page, or in
                    // preview mode once scanned data exists. For example, with Multipage on, zero
                    // pages and Preview off, both conditions fail and the button stays disabled.
                    status.PrintButtonEnabled = (status.SetMode && (state.DocumentHandler.Pages.Count > 0)) || (status.PreviewMode && !state.GetDataSize().IsEmpty);
                    break;

                case ActionState.Scanning:
                case ActionState.Opening:
                    // Scanning or opening counts as Importing unless the output is a printer with
                    // both Preview and Multipage off. In that direct-copy case the jump to the
                    // Printing case reports Exporting instead.
                    if ((state.Settings.Scan.Output != OutputType.Printer) || (state.Settings.Scan.Scan.Preview || state.Settings.Scan.Scan.Multipage))
                        status.State = ControlStatus.StateType.Importing;
                    else
                        goto case ActionState.Printing; // Remote can't tell the difference anyway
                    break;

                case ActionState.Printing:
                case ActionState.Emailing:
                case ActionState.Saving:
                    status.State = ControlStatus.StateType.Exporting;
                    break;

                default:
                    // For an unrecognized action state, State keeps its default value and the
                    // status is still returned.
                    Log.WriteLine(Log.Level.Error, string.Format("Unsupported action state: {0}", state.ActionState));
                    break;
            }

            return status;
        }

        private static SettingsStatus GetSettingsStatus(SharedState state)
        {
            // The scanner, file and printer helpers read from this clone, while the document
            // entries and the preset comparison read the live settings.
            var settings = (TaskSettings)state.Settings.Scan.Clone();
            var entries = new List<KeyValue>();

            AddDocumentEntries(state.Settings.Scan.Scan, state.PaperSizes, state.Settings.System, entries);
            AddScannerEntries(state.ScannerInterface, settings.Scan, entries);
            
            // Only File and Printer outputs add a group of output-specific entries; any other
            // output is logged and contributes nothing.
            switch (state.Settings.Scan.Output)
            {
                case OutputType.File:
                    AddFileEntries(settings.File, entries);
                    break;

                case OutputType.Printer:
                    AddPrinterEntries(state.PrinterInterface, settings.Printer, state.Settings.System.Units, entries);
                    break;

                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unsupported output: {0}", state.Settings.Scan.Output));
                    break;
            }

            // Labels and values come from the same ordered entries, so index i of SettingLabels
            // pairs with index i of SettingValues.
            var status = new SettingsStatus
            {
                PresetList = state.Presets.Get().Select(x => x.PresetName).ToList(),

                SettingLabels = entries.Select(x => x.Key).ToList(),
                SettingValues = entries.Select(x => x.Value).ToList(),
            };

            // The preset shows "-" when none is set. A name such as "Drawings" becomes "Drawings*"
            // when the current scan settings no longer equal that preset's parameters.
            status.Preset = state.Settings.System.Preset;
            if (string.IsNullOrWhiteSpace(status.Preset))
                status.Preset = "-";
            else if (!state.Settings.Preset.EqualsPresetParameters(state.Settings.Scan))
                status.Preset += "*";

            // With no scanners found, "-" replaces the stored scanner name, which may be stale.
            if (state.ScannerInterface.ScannerList.Localized.Count == 0)
                status.Scanner = "-";
            else status.Scanner = state.Settings.Scan.Scan.Name;
            
            status.ScannerList = state.ScannerInterface.ScannerList.Localized;
            
            status.Output = (state.Settings.Scan.Output == OutputType.File) ? Resources.OutputPanel_FileEntry : state.Settings.Scan.Printer.Name;
            // The file entry always comes first in the output list, followed by the localized
            // printer names.
            status.OutputList = new List<string>() { Resources.OutputPanel_FileEntry };
            status.OutputList.AddRange(state.PrinterInterface.Printers.Localized);

            return status;
        }

        /// <summary>
        /// Each group starts with a title entry that has no Value, so the client can render it as a
        /// header. A width entry appears only when no size text exists. A length entry appears for
        /// a custom size, or when the width is automatic but the length is fixed.
        /// </summary>
        private static void AddDocumentEntries(ScanSettings settings, PaperSizes sizes, SystemSettings system, List<KeyValue> entries)
        {
            entries.Add(new KeyValue { Key = Resources.DocumentGroupPanel_Title });

            var sizeText = GetSizeText(settings, sizes, system);
            if (!string.IsNullOrEmpty(sizeText))
                entries.Add(new KeyValue { Key = Resources.OriginalSizePanel_Label, Value = sizeText });
            else
            {
                var width = UnitsHelper.ToUnits(settings.Width, system.Units);
                entries.Add(new KeyValue { Key = Resources.OriginalWidthPanel_Label, Value = string.Format("{0:F2} {1}", width, system.Units.Text()) });
            }

            bool customSize = string.IsNullOrEmpty(sizeText);
            // When both dimensions are automatic, or a named paper size matched, no length entry
            // is added.
            if (customSize || (settings.AutoWidth && !settings.AutoLength))
            {
                var length = UnitsHelper.ToUnits(settings.Length, system.Units);
                entries.Add(new KeyValue { Key = Resources.OriginalLengthPanel_Label, Value = string.Format("{0:F2} {1}", length, system.Units.Text()) });
            }
        }

        /// <summary>
        /// Returns the auto text when the width is automatic. Otherwise it returns the name of the
        /// first paper size whose width and length, converted from that size's own units, both lie
        /// within 0.001 of the settings. It returns null for a custom size. With AutoLength alone,
        /// the length still has to match.
        /// </summary>
        private static string GetSizeText(ScanSettings settings, PaperSizes sizes, SystemSettings system)
        {
            if (settings.AutoWidth && settings.AutoLength)
                return AutoSize.Auto.Text();
            if (settings.AutoWidth)
                return AutoSize.AutoWidth.Text();

            foreach (var ps in sizes.Get(system))
            {
                var width = UnitsHelper.FromUnits(ps.Width, ps.Units);
                var length = UnitsHelper.FromUnits(ps.Length, ps.Units);

                // The tolerance absorbs floating-point rounding from the unit conversion, which
                // exact equality would fail on.
                if ((Math.Abs(width - settings.Width) < .001) &&
                    (Math.Abs(length - settings.Length) < .001))
                {
                    return ps.Name;
                }
            }

            // Custom size
            return null;
        }

        private static void AddScannerEntries(ScannerInterface scanner, ScanSettings settings, List<KeyValue> entries)
        {
            entries.Add(new KeyValue { Key = Resources.ScannerGroupPanel_Title });

            // The anti-aliasing suffix is added only for a real scanner, never for the demo
            // scanner, and only when the setting is on.
            string res = string.Format("{0}", settings.Resolution);
            if (!scanner.IsDemoScanner && settings.AntiAliasing)
                res += " (" + Resources.AntiAliasingPanel_Label + ")";

            entries.Add(new KeyValue { Key = Resources.ResolutionPanel_Label, Value = res });
            entries.Add(new KeyValue { Key = Resources.ScanQualityPanel_Label, Value = string.Format("{0}", settings.Quality) });

            // The position-after-scan entry appears only outside batch mode, and the justification
            // entry only when the scanner reports multiple scan positions.
            if (!settings.Batch)
                entries.Add(new KeyValue { Key = Resources.PositionAfterScanPanel_Label, Value = settings.PositionAfterScan.Text() ?? "" });

            if (scanner.MultipleScanPositions)
                entries.Add(new KeyValue { Key = Resources.JustificationPanel_Label, Value = settings.Justification.Text() ?? "" });

        }
        
        /// <summary>
        /// At most one of the media type or paper source entries is added. Capabilities are checked
        /// in priority order: bidirectional source, then media type, then static paper source. Each
        /// .Result blocks until the printer query finishes.
        /// </summary>
        private static void AddPrinterEntries(PrinterInterface printer, PrinterSettings settings, Units units, List<KeyValue> entries)
        {
            entries.Add(new KeyValue { Key = Resources.PrinterGroupPanel_Title });

            if (printer.BidirPaperSourceMedia.IsSupported().Result)
            {
                var source = printer.GetCombinedBidirSource(units).Result;

                // When the selected paper source is the first entry of the combined bidirectional
                // list, media type is shown instead of paper source.
                if (source.Hardcoded.IndexOf(settings.PaperSource) == 0)
                    AddMediaTypeEntry(printer, settings, entries);
                else
                    AddMediaSourceEntry(settings, source, entries);
            }
            else if (printer.MediaType.IsSupported().Result)
                AddMediaTypeEntry(printer, settings, entries);
            else if (printer.StaticPaperSource.IsSupported().Result)
            {
                var sources = printer.StaticPaperSource.GetEnumeration().Result;
                AddMediaSourceEntry(settings, sources, entries);
            }

            AddPrinterQualityEntry(printer, settings, entries);

            entries.Add(new KeyValue { Key = Resources.CopiesPanel_Label, Value = string.Format("{0}", settings.Copies) });
            entries.Add(new KeyValue { Key = Resources.CompensateForPrinterMarginsPanel_Label, Value = settings.CompensateForMargins.OnOffText() ?? "" });
        }

        private static void AddMediaTypeEntry(PrinterInterface printer, PrinterSettings settings, List<KeyValue> entries)
        {
            // The hardcoded and localized lists are indexed in parallel. A setting not found in
            // the hardcoded list gives index -1 and shows "???".
            var types = printer.MediaType.GetEnumeration().Result;

            int index = types.Hardcoded.IndexOf(settings.MediaType);
            var value = (index >= 0) ? types.Localized[index] : "???";

            entries.Add(new KeyValue { Key = Resources.MediaTypePanel_Label, Value = value ?? "" });
        }

        private static void AddMediaSourceEntry(PrinterSettings settings, EnumerationResult<string> sources, List<KeyValue> entries)
        {
            // This uses the same parallel-list lookup as the media type entry; an unknown paper
            // source shows "???".
            var index = sources.Hardcoded.IndexOf(settings.PaperSource);
            var value = (index >= 0) ? sources.Localized[index] : "???";

            entries.Add(new KeyValue { Key = Resources.PaperSourcePanel_Label, Value = value ?? "" });
        }

        private static void AddPrinterQualityEntry(PrinterInterface printer, PrinterSettings settings, List<KeyValue> entries)
        {
            // The quality entry is added whatever paper capabilities the printer has, using the
            // same hardcoded-to-localized lookup.
            var types = printer.Quality.GetEnumeration().Result;

            int index = types.Hardcoded.IndexOf(settings.Quality);
            var value = (index >= 0) ? types.Localized[index] : "???";

            entries.Add(new KeyValue { Key = Resources.PrintQualityPanel_Label, Value = value ?? "" });
        }

        private static void AddFileEntries(FileSettings settings, List<KeyValue> entries)
        {
            entries.Add(new KeyValue { Key = Resources.FileGroupPanel_Title });
            entries.Add(new KeyValue { Key = Resources.FileFolderPanel_Label, Value = settings.Folder ?? "" });
            entries.Add(new KeyValue { Key = Resources.FilenamePanel_Label, Value = settings.Filename ?? "" });

            // Only NumericalSuffix naming appends the current suffix in parentheses after the
            // naming text.
            var naming = settings.AutoNaming.Text();
            if (settings.AutoNaming == AutoNaming.NumericalSuffix)
                naming += " (" + settings.NumericalSuffix + ")";
            entries.Add(new KeyValue { Key = Resources.FileAutoNamingPanel_Label, Value = naming ?? "" });

            entries.Add(new KeyValue { Key = Resources.FileTypePanel_Label, Value = string.Format("{0}", settings.FileType) });

            // Compression entries depend on the file type. Dwf and Tiff add separate colour and
            // black-and-white entries, and file types not listed here add none.
            switch (settings.FileType)
            {
                case FileType.Dwf:
                    entries.Add(new KeyValue { Key = Resources.DwfCompressionPanel_Label, Value = string.Format("{0}", settings.DwfCompression) });
                    entries.Add(new KeyValue { Key = Resources.DwfBwCompressionPanel_Label, Value = string.Format("{0}", settings.DwfBwCompression) });
                    break;

                case FileType.Jpeg:
                    entries.Add(new KeyValue { Key = Resources.JpegCompressionPanel_Label, Value = string.Format("{0}", settings.JpegCompression) });
                    break;

                case FileType.Pdf:
                case FileType.PdfA:
                    entries.Add(new KeyValue { Key = Resources.PdfLossyCompressionPanel_Label, Value = string.Format("{0}", settings.PdfLossyCompression) });
                    break;

                case FileType.Png:
                    entries.Add(new KeyValue { Key = Resources.PngCompressionPanel_Label, Value = string.Format("{0}", settings.PngCompression) });
                    break;

                case FileType.Tiff:
                    entries.Add(new KeyValue { Key = Resources.TiffCompressionPanel_Label, Value = string.Format("{0}", settings.TiffCompression) });
                    entries.Add(new KeyValue { Key = Resources.TiffBwCompressionPanel_Label, Value = string.Format("{0}", settings.TiffBwCompression) });
                    break;
            }
        }

        /// <summary>
        /// The thumbnail status carries only the document handler's working directory.
        /// </summary>
        private static ThumbnailStatus GetThumbnailStatus(SharedState state)
        {
            return new ThumbnailStatus
            {
                Session = state.DocumentHandler.WorkingDirectory,
            };
        }

        /// <summary>
        /// Group title entries leave Value null, while setting entries coalesce null texts to empty
        /// strings.
        /// </summary>
        private struct KeyValue
        {
            public string Key;
            public string Value;
        }

        /// <summary>
        /// The event is raised with a null sender, and its handlers fill in the args. HasMessage is
        /// true only when at least one button was supplied, so a title without buttons does not
        /// count as a message.
        /// </summary>
        private static MessageStatus GetMessageStatus(SharedState state)
        {
            var args = new MessageStatusEventArgs();
            state.Events.SendGetMessageStatus(null, args);

            return new MessageStatus
            {
                HasMessage = args.Buttons.Count > 0,
                Title = args.Title ?? "",
                TextSections = args.TextSections,
                Buttons = args.Buttons
            };
        }

        /// <summary>
        /// Does nothing when no dialog window is current, which leaves the args as they were and so
        /// reports no message.
        /// </summary>
        public static void FillMessageStatusArgs(MessageStatusEventArgs args)
        {
            // Needs to run on UI thread
            BaseDialogWindow.GetCurrentWindow()?.FillRemoteStatus(args);
        }

        /// <summary>
        /// The index is passed unchanged to the current window's remote button handler, and the
        /// call is ignored when no window is current.
        /// </summary>
        public static void OnMessageStatusClicked(int index)
        {
            // Needs to run on UI thread
            BaseDialogWindow.GetCurrentWindow()?.PressRemoteButton(index);
        }
    }
}
