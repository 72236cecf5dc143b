namespace JalvaRex.PropertyInterface
{
    using CtxLog;

    using GS.Logic.TaskWrapper;
    using GS.Logic.TaskWrapper.Scanner;

    using JalvaRex.ExtensionMethods;
    using JalvaRex.PropertyInterface.PropertyTypes;
    using JalvaRex.PropertyInterface.ResultTypes;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using DataTypes;

    using Helpers;

    using State;


    /// <summary>
    /// Various scanner interface methods.
    /// </summary>
    public class ScannerInterface
    {
        /// <summary>
        /// Managed Task.
        /// </summary>
        private readonly ManagedTask task;

        /// <summary>
        /// The gui context for error handling.
        /// </summary>
        private readonly System.Threading.SynchronizationContext guiContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScannerInterface"/> class.
        /// </summary>
        /// <param name="task">
        /// Managed Task.
        /// </param>
        public ScannerInterface(ManagedTask task, Events events, System.Threading.SynchronizationContext guiContext, bool demoMode)
        {
            this.task = task;
            this.guiContext = guiContext;
            this.AllowDemoScanner = demoMode;

            Scanner = new ScannerEnumerationProperty(task, events, "ctxScannerProp_propScanner");
        }

        /// <summary>
        /// Gets an instance to interface with the wanda scanner.
        /// </summary>
        public ScannerEnumerationProperty Scanner { get; }


        /// <summary>
        /// Gets a value indicating whether color scan is supported.
        /// </summary>
        public bool IsColorScanner { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the scanner is a demo scanner.
        /// </summary>
        public bool IsDemoScanner { get; private set; }

        /// <summary>
        /// Gets the scanner firmware version.
        /// </summary>
        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// The maximum supported scan width in 1/1200 inch
        /// </summary>
        public int MaxWidth { get; private set; }

        public bool MultipleScanPositions{ get; private set; }

        /// <summary>
        /// Gets the current scanner model.
        /// </summary>
        public ScannerModel Model { get; private set; }

        /// <summary>
        /// Gets the name of the selected scanner, or "" when no scanner is listed.
        /// </summary>
        public string ScannerName { get; private set; }

        /// <summary>
        /// Gets list of scanner in the python code.
        /// </summary>
        public EnumerationResult<string> ScannerList { get; private set; }

        /// <summary>
        /// Gets list of supported scanner ICM.
        /// </summary>
        public List<ValueTextEntry<string>> IccProfiles { get; private set; }

        /// <summary>
        /// Batch scanning is offered only for a scanner that Update did not mark as a demo.
        /// </summary>
        public bool BatchSupported => !IsDemoScanner;

        /// <summary>
        /// Gets or sets a value indicating whether to allow scanning with a demo scanner
        /// </summary>
        public bool AllowDemoScanner { get; set; }
        /// <summary>
        /// Index 0 of the scanner list is skipped unless demo scanning is allowed, so HasScanner
        /// counts only the entries from this index on.
        /// </summary>
        public int FirstAllowedScanner => AllowDemoScanner ? 0 : 1;

        /// <summary>
        /// With demo disallowed a single listed entry gives 1 - 1 = 0, so HasScanner is false; with
        /// demo allowed the same list gives true. ScannerList must have been set by Update before
        /// this is read.
        /// </summary>
        public bool HasScanner => (ScannerList.Hardcoded.Count - FirstAllowedScanner) > 0;
        #region methods

        /// <summary>
        /// Refresh the list of scanner in the python code.
        /// </summary>
        /// <returns>
        /// Task for async.
        /// </returns>
        public async Task RefreshScannerList()
        {
            await task.SendScannerCommand(ScannerCommandType.Refresh).ConfigureAwait(true);
            // The cached enumeration is cleared after the refresh command so Update reads the new
            // list instead of the old one.
            Scanner.ClearEnumeration();
            await Update().ConfigureAwait(true);
        }

        public async Task SelectScanner(string name)
        {
            Log.WriteLine(Log.Level.Informational, $"name: {name}");

            // Update still runs after a failed set, so the properties reflect whichever scanner
            // the task reports as selected.
            var result = await task.SetPropertyValue(Scanner.Tag, name).ConfigureAwait(true);
            if (result.IsError)
            {
                Log.WriteLine(Log.Level.Error, $"Error setting: {Scanner.Tag} = {result}");
                result.HandleError(task, guiContext);
            }

            await Update().ConfigureAwait(true);
        }

        /// <summary>
        /// Updates the properties for this interface. Should be called after selecting a scanner.
        /// </summary>
        /// <returns>
        /// Task for async.
        /// </returns>
        public async Task Update()
        {
            // The enumeration is refreshed before it is read; the selected scanner's properties
            // below are read only when the list is not empty.
            await Scanner.UpdateEnumeration().ConfigureAwait(true);
            ScannerList = await Scanner.GetEnumeration().ConfigureAwait(true);

            Log.WriteLine(Log.Level.Informational, $"{ScannerList.Hardcoded.Count} Scanner(s): {string.Join(";", ScannerList.Hardcoded)}");

            // With an empty list every property is reset to fixed defaults so no values from a
            // previously selected scanner survive; the scanner is treated as a demo,
            // colour-capable scanner of unsupported model.
            if (ScannerList.Hardcoded.Count == 0)
            {
                ScannerName = "";
                Model = ScannerModel.Unsupported;
                IsDemoScanner = true;
                IsColorScanner = true;
                FirmwareVersion = "";
                MaxWidth = 0;
                MultipleScanPositions = false;
            }
            else
            {
                var selected = await Scanner.Get().ConfigureAwait(true);
                ScannerName = selected.Hardcoded;
                Model = ScannerName.ParseScannerModel();
                var isDemoScanner = !await task.IsPropertySupported("ctxScannerProp_naIsRealScanner").ConfigureAwait(true);
                if (!isDemoScanner)
                {
                    // The property is only read when the scanner reports it as supported; a
                    // reading of 0 turns the flag true, any other value turns it false.
                    isDemoScanner = (await task.GetPropertyValue<int>("ctxScannerProp_naIsRealScanner").ConfigureAwait(true)).Value == 0;
                }

                // IsDemoScanner takes the flag computed above: true when the property is
                // unsupported, or when it reads 0. BatchSupported and IsScannerReady both depend
                // on this value.
                IsDemoScanner = isDemoScanner;

                // Colour defaults to true when the scanner does not report RGB support, and is
                // only read back when the property exists; then any non-zero value means colour.
                var colorScanner = !await task.IsPropertySupported("ctxScannerProp_naRGBSupport").ConfigureAwait(true);
                if (!colorScanner)
                {
                    colorScanner = (await task.GetPropertyValue<int>("ctxScannerProp_naRGBSupport").ConfigureAwait(true)).Value != 0;
                }

                IsColorScanner = colorScanner;

                var fw = await task.GetPropertyValue<string>("ctxScannerProp_saFirmwareRevision").ConfigureAwait(true);
                FirmwareVersion = fw.Value;

                var maxWidth = await task.GetPropertyValue<int>("ctxScannerProp_naMaxScanWidth").ConfigureAwait(true);
                MaxWidth = maxWidth.Value;

                var scanPosition = await task.GetPropertyValue<int>("ctxScannerProp_naLoadPosition").ConfigureAwait(true);
                // Only a load position value of exactly 2 counts as multiple positions; 0, 1 or
                // any other value gives false.
                MultipleScanPositions = scanPosition.Value == 2;


            }


            // Profiles are loaded on both branches, so with no scanner they are looked up for
            // ScannerModel.Unsupported.
            IccProfiles = await IcmHelper.GetScannerEntries(task, Model).ConfigureAwait(true);

            Log.WriteLine(Log.Level.Informational, $"ScannerName: {ScannerName}, Model: {Model}, FirmwareVersion: {FirmwareVersion}");
        }

        /// <summary>
        /// Checks scanner status matches the 'CTScannerStatus' from wanda firmware documentation
        /// </summary>
        public async Task<bool> IsScannerReady() {

            // A demo scanner is always reported ready without querying the device.
            if (IsDemoScanner)
            {
                return true;
            }
            var status = await task.GetPropertyValue<bool>("ctxScannerProp_propOriginalStatus").ConfigureAwait(true);

            // A failed status read is handled and reported as not ready rather than thrown.
            if (status.Result.IsError)
            {
                CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, $"Error getting ctxScannerProp_propOriginalStatus: {status.Result}");
                status.Result.HandleError(task, guiContext);
                return false;
            }

            return status.Value;
        }

        public async Task<bool> GetScanButtonPressed()
        {
            // This is left over from ML3.3, may not be relevant now.

            if (IsDemoScanner)
            {
                return false;
            }

            var mode = await task.GetPropertyValue<int>("ctxScannerProp_propScannerMode").ConfigureAwait(true);

            // The mode is read only so a read error stops the check; its value is not used
            // further.
            if (mode.Result.IsError)
            {
                CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, $"Error getting ctxScannerProp_propScannerMode: {mode.Result}");
                mode.Result.HandleError(task, guiContext);
                return false;
            }

            var scanButton = await task.GetPropertyValue<bool>("CTScanner_StartButtonPressed").ConfigureAwait(true);

            // Any read error is reported as no press, so a caller that polls sees false until a
            // read succeeds.
            if (scanButton.Result.IsError)
            {
                CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, $"Error getting CTScanner_StartButtonPressed: {scanButton.Result}");
                scanButton.Result.HandleError(task, guiContext);
                return false;
            }

            return scanButton.Value;
        }

        #endregion
    }
}
