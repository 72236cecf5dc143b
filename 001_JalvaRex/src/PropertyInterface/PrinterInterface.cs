/*
 * Wraps a managed task's printer properties in typed property objects and caches the current
 * printer, the printer list and the driver list built from them. RefreshPrinterList asks the task
 * to refresh its printers, then clears every cached enumeration and result so the next reads go
 * back to the task. UpdateBidirInfo re-reads readiness and every enumeration, and reports whether
 * any of them changed. Printer and driver lists are fetched separately but paired by index, so
 * they are re-fetched until their counts match and then sorted together by localized printer name.
 * GetSourceMethod picks how paper is chosen from whichever source property the task supports, in a
 * fixed order of preference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CtxLog;
using GS.Logic.TaskWrapper;
using GS.Logic.TaskWrapper.Printer;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.PropertyInterface.PropertyTypes;
using JalvaRex.PropertyInterface.ResultTypes;
using JalvaRex.Properties;
using JalvaRex.State;
using Log = CtxLog.Log;

namespace JalvaRex.PropertyInterface
{
    public class PrinterInterface
    {
        /// <summary>
        /// Shared with every property object created in the constructor, so all of them read and
        /// write through the same task.
        /// </summary>
        private readonly ManagedTask task;
        /// <summary>
        /// Caps the retry loops in both enumeration update methods; after five attempts with
        /// mismatched counts, the lists are kept as last fetched.
        /// </summary>
        private const int MaxUpdateAttempts = 5;

        public PrinterInterface(ManagedTask task, Events events)
        {
            this.task = task;
            // The "<Hot Folder>" entry is passed as the ignore list, so it is dropped from both
            // the hardcoded and the localized printer lists each time they are fetched.
            Printer = new EnumerationProperty<string>(task, events, "IMG_IO_P_PrinterName", new[] {"<Hot Folder>"});
            DriverName = new EnumerationProperty<string>(task, events, "IMG_IO_P_DriverNames");
            Quality = new EnumerationProperty<string>(task, events, "IMG_IO_P_QUALITY");
            StaticPaperSource = new EnumerationProperty<string>(task, events, "IMG_IO_P_PAPER_SOURCE");
            MediaType = new EnumerationProperty<string>(task, events, "IMG_IO_P_MEDIA_NAME");
            BidirPaperSourceName = new EnumerationProperty<string>(task, events, "IMG_IO_P_MEDIA_SOURCE");
            BidirPaperSourceMedia = new EnumerationProperty<string>(task, events, "IMG_IO_P_ROLL_MEDIA");
            BidirPaperSourceWidth = new EnumerationProperty<double>(task, events, "IMG_IO_P_ROLL_WIDTH");

            IsColorPrinter = new ValueProperty<bool>(task, events, "IMG_IO_P_ColorDevice");
            IsBidirCommunicationUp = new ValueProperty<bool>(task, events, "IMG_IO_P_BIDISupport");
            Copies = new ValueProperty<int>(task, events, "IMG_IO_P_COPIES");
            IncludedMargin = new ValueProperty<int>(task, events, "IMG_IO_P_INCLUDED_MARGIN");
            MarginLeft = new ValueProperty<double>(task, events, "IMG_IO_P_MarginLeft");
            MarginTop = new ValueProperty<double>(task, events, "IMG_IO_P_MarginTop");
            MarginRight = new ValueProperty<double>(task, events, "IMG_IO_P_MarginRight");
            MarginBottom = new ValueProperty<double>(task, events, "IMG_IO_P_MarginBottom");
            JobName = new ValueProperty<string>(task, events, "IMG_IO_P_JobName");
        }

        public EnumerationProperty<string> Printer { get; }
        /// <summary>
        /// Private: outside code sees driver names only through DriverNames, which is kept in the
        /// same order as Printers.
        /// </summary>
        private EnumerationProperty<string> DriverName { get; }
        public EnumerationProperty<string> Quality { get; }
        public EnumerationProperty<string> StaticPaperSource { get; }
        public EnumerationProperty<string> MediaType { get; }
        public EnumerationProperty<string> BidirPaperSourceName { get; }
        public EnumerationProperty<string> BidirPaperSourceMedia { get; }
        public EnumerationProperty<double> BidirPaperSourceWidth { get; }
        public ValueProperty<bool> IsColorPrinter { get; }
        public ValueProperty<bool> IsBidirCommunicationUp { get; }
        public ValueProperty<int> Copies { get; }
        public ValueProperty<int> IncludedMargin { get; }
        public ValueProperty<double> MarginLeft { get; }
        public ValueProperty<double> MarginTop { get; }
        public ValueProperty<double> MarginRight { get; }
        public ValueProperty<double> MarginBottom { get; }
        public ValueProperty<string> JobName { get; }

        /// <summary>
        /// Null means not loaded yet or cleared by ClearEnumerations, and UpdateIfNecessary treats
        /// null as the signal to reload; a failed read stores ValueResult.Empty instead, so a
        /// failure does not trigger another reload.
        /// </summary>
        public ValueResult<string> PrinterName { get; private set; }
        /// <summary>
        /// Sorted by localized printer name once counts match, so its order can differ from
        /// Printer.GetEnumeration, which keeps the task's order.
        /// </summary>
        public EnumerationResult<string> Printers { get; private set; }
        public EnumerationResult<string> DriverNames { get; private set; }

        /// <summary>
        /// Starts false until UpdateIsPrinterReady first runs.
        /// </summary>
        public bool IsPrinterReady { get; private set; }

        /// <summary>
        /// The order matters: the task refreshes first, then the caches are cleared so the reads
        /// below fetch the new list instead of returning stale entries. Printer.Get reloads the
        /// printer enumeration itself, because its cache is now null.
        /// </summary>
        public async Task RefreshPrinterList()
        {
            await task.SendPrinterCommand(PrinterCommandType.RefreshPrinterList).ConfigureAwait(true);
            ClearEnumerations();
            await UpdateCurrentPrinter().ConfigureAwait(true);
            await UpdatePrinterEnumerations().ConfigureAwait(true);
        }

        /// <summary>
        /// Clearing the property caches makes the next GetEnumeration fetch from the task; nulling
        /// the three results makes UpdateIfNecessary reload them.
        /// </summary>
        private void ClearEnumerations()
        {
            Printer.ClearEnumeration();
            DriverName.ClearEnumeration();
            Quality.ClearEnumeration();
            StaticPaperSource.ClearEnumeration();
            MediaType.ClearEnumeration();
            BidirPaperSourceName.ClearEnumeration();
            BidirPaperSourceMedia.ClearEnumeration();
            BidirPaperSourceWidth.ClearEnumeration();

            PrinterName = null;
            Printers = null;
            DriverNames = null;
        }

        /// <summary>
        /// A null Printers causes a full UpdateBidirInfo, which rebuilds Printers through
        /// UpdatePrinterEnumerations; the current printer is read separately, only when PrinterName
        /// is null.
        /// </summary>
        public async Task UpdateIfNecessary()
        {
            if (Printers == null)
                await UpdateBidirInfo().ConfigureAwait(true);
            if (PrinterName == null)
                await UpdateCurrentPrinter().ConfigureAwait(true);
        }

        public async Task UpdateCurrentPrinter()
        {
            // Holds the hardcoded value together with its localized label from the printer
            // enumeration. If the current value is filtered out by the ignore list, the result is
            // Empty.
            PrinterName = await Printer.Get().ConfigureAwait(true);
        }
        
        /// <summary>
        /// All six updates run before their results are combined, so each one refreshes its cache.
        /// The method returns true if any of them reported a change.
        /// </summary>
        public async Task<bool> UpdateBidirInfo()
        {
            var isPrinterReadyUpdated = await UpdateIsPrinterReady().ConfigureAwait(true);
            var printerUpdated = await UpdatePrinterEnumerations().ConfigureAwait(true);
            var bidirPaperSourceUpdated = await UpdateBidirPaperSourceEnumerations().ConfigureAwait(true);
            var mediaTypeUpdated = await MediaType.UpdateEnumeration().ConfigureAwait(true);
            var staticPaperSourceUpdated = await StaticPaperSource.UpdateEnumeration().ConfigureAwait(true);
            var qualityUpdated = await Quality.UpdateEnumeration().ConfigureAwait(true);

            return printerUpdated | bidirPaperSourceUpdated | mediaTypeUpdated | staticPaperSourceUpdated | qualityUpdated | isPrinterReadyUpdated;
        }

        /// <summary>
        /// Bidir unsupported gives ready regardless of the link; supported and up gives ready;
        /// supported but down gives not ready. ValueProperty.Get returns false on a read error, so
        /// an error also counts as down.
        /// </summary>
        private async Task<bool> UpdateIsPrinterReady()
        {
            var wasPrinterReady = IsPrinterReady;

            var bidirSupported = await IsBidirCommunicationUp.IsSupported().ConfigureAwait(true);
            var isBidirCommunicationUp = await IsBidirCommunicationUp.Get().ConfigureAwait(true);
            IsPrinterReady = !bidirSupported || isBidirCommunicationUp;

            // True only when readiness flipped, for example from false to true, not when it was
            // merely re-read.
            return !(wasPrinterReady == IsPrinterReady);
        }

        public async Task<bool> UpdatePrinterEnumerations()
        {
            var updated = false;
            for (var i = 0; i < MaxUpdateAttempts; i++)
            {
                var printerUpdated = await Printer.UpdateEnumeration().ConfigureAwait(true);
                var driverUpdated = await DriverName.UpdateEnumeration().ConfigureAwait(true);
                // The flag accumulates across attempts, so a change seen in any attempt is still
                // reported after a retry.
                updated |= printerUpdated || driverUpdated;

                // Awaited, not blocked on: an unsupported or failed property fetches again here.
                Printers = await Printer.GetEnumeration().ConfigureAwait(true);
                DriverNames = await DriverName.GetEnumeration().ConfigureAwait(true);

                // Equal counts are needed before index i of one list can be paired with index i of
                // the other.
                if (Printers.Hardcoded.Count == DriverNames.Hardcoded.Count)
                    break;
            }

            // After the last attempt the counts still differ, so the lists are left as fetched and
            // unsorted, because pairing them would misalign printers and drivers.
            if (Printers.Hardcoded.Count != DriverNames.Hardcoded.Count)
                return updated;   


            // Joins the four lists into rows by index, so sorting by localized printer name moves
            // each printer's hardcoded value and driver with it. For example, printers ["B","A"]
            // with drivers ["d1","d2"] become A/d2, B/d1.
            var zipped = Printers.Hardcoded
                .Zip(Printers.Localized, DriverNames.Hardcoded, DriverNames.Localized,
                    (printerHard, printerLocal, driverHard, driverLocal) =>
                        new
                        {
                            PrinterHard = printerHard,
                            PrinterLocal = printerLocal,
                            DriverHard = driverHard,
                            DriverLocal = driverLocal
                        })
                .OrderBy(x => x.PrinterLocal)
                .ToList();

            // These replace only the cached results; the Printer and DriverName property caches
            // keep the task's original order.
            Printers = new EnumerationResult<string>(zipped.Select(x => x.PrinterHard).ToList(), zipped.Select(x => x.PrinterLocal).ToList());
            DriverNames = new EnumerationResult<string>(zipped.Select(x => x.DriverHard).ToList(), zipped.Select(x => x.DriverLocal).ToList());

            return updated;
        }

        /// <summary>
        /// Refreshes only the property caches and keeps no combined result. If the counts never
        /// match within the allowed attempts, it still returns the accumulated change flag.
        /// </summary>
        public async Task<bool> UpdateBidirPaperSourceEnumerations()
        {
            var updated = false;
            for (var i = 0; i < MaxUpdateAttempts; i++)
            {
                var bidirPaperSourceNameUpdated = await BidirPaperSourceName.UpdateEnumeration().ConfigureAwait(true);
                var bidirPaperSourceMediaUpdated = await BidirPaperSourceMedia.UpdateEnumeration().ConfigureAwait(true);
                var bidirPaperSourceWidthUpdated = await BidirPaperSourceWidth.UpdateEnumeration().ConfigureAwait(true);
                updated |= bidirPaperSourceNameUpdated || bidirPaperSourceMediaUpdated || bidirPaperSourceWidthUpdated;

                // The three paper-source lists are fetched separately and are paired by index, so
                // they are re-fetched until their counts match.
                var names = await BidirPaperSourceName.GetEnumeration().ConfigureAwait(true);
                var medias = await BidirPaperSourceMedia.GetEnumeration().ConfigureAwait(true);
                var widths = await BidirPaperSourceWidth.GetEnumeration().ConfigureAwait(true);
                if (names.Hardcoded.Count == medias.Hardcoded.Count && names.Hardcoded.Count == widths.Hardcoded.Count)
                    break;
            }

            return updated;
        }

        /// <summary>
        /// Entry 0 gets the localized text of MediaSelectionMethod.Media, and every later entry
        /// combines its name, media and width. The hardcoded names are kept so that each label maps
        /// back to its source name. An empty name list gives an empty result.
        /// </summary>
        public async Task<EnumerationResult<string>> GetCombinedBidirSource(Units units)
        {
			var names = await BidirPaperSourceName.GetEnumeration().ConfigureAwait(true);
            var medias = await BidirPaperSourceMedia.GetEnumeration().ConfigureAwait(true);
            var widths = await BidirPaperSourceWidth.GetEnumeration().ConfigureAwait(true);

            var localizedValues = new List<string>();
            if (names.Hardcoded.Count > 0)
                localizedValues.Add(MediaSelectionMethod.Media.Text());

            // Starts at 1 because entry 0 was already filled above. Widths use their hardcoded
            // numeric value, not their localized text.
            for (var i = 1; i < names.Hardcoded.Count; i++)
            {
                var combinedSourceLocalized = CombineBidirSource(names.Localized[i], medias.Localized[i], widths.Hardcoded[i], units);
                localizedValues.Add(combinedSourceLocalized);
            }

            return new EnumerationResult<string>(names.Hardcoded, localizedValues);
        }

        /// <summary>
        /// Falls back to the bare name when media is missing or the width is below 1, as with a
        /// default width of 0. A null name becomes "".
        /// </summary>
        private static string CombineBidirSource(string name, string media, double width, Units units)
        {
            if (string.IsNullOrEmpty(media) || width < 1)
                return name ?? "";

            string widthString;
            switch (units)
            {
                case Units.mm:
                    // The width is taken as inches and converted to millimetres; it passes through
                    // float for the helper.
                    width = UnitsHelper.ChangeUnits((float) width, Units.inch, Units.mm);
                    widthString = $"{width:F2} {Resources.Units_mm}";
                    break;
                case Units.inch:
                    widthString = $"{width:F2} {Resources.Units_inch}";
                    break;
                // An unrecognised unit is logged and then formatted as inches.
                default:
                    Log.WriteLine(Log.Level.Warning, $"Unknown unit: {units}");
                    goto case Units.inch;
            }

            // For example, name "Roll 1", media "Plain", width 24 in inch units gives "Roll 1:
            // Plain (24.00 " followed by the inch unit resource and ")".
            return name + ": " + media + " (" + widthString + ")";
        }

        /// <summary>
        /// Checks support in order of preference, bidir media, then media name, then static source,
        /// and stops at the first one supported; None means the task supports none of them.
        /// </summary>
        public async Task<PrinterSourceMethod> GetSourceMethod()
        {
            var bidirSourceSupported = await BidirPaperSourceMedia.IsSupported().ConfigureAwait(true);
            if (bidirSourceSupported)
                return PrinterSourceMethod.BidirSource;

            var mediaNameSupported = await MediaType.IsSupported().ConfigureAwait(true);
            if (mediaNameSupported)
                return PrinterSourceMethod.MediaName;

            var staticSourceSupported = await StaticPaperSource.IsSupported().ConfigureAwait(true);
            if (staticSourceSupported)
                return PrinterSourceMethod.StaticSource;

            return PrinterSourceMethod.None;
        }
    }
}
