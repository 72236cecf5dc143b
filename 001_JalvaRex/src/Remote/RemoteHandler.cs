/*
 * Connects the web remote to the desktop. When the remote is enabled, Start saves the hosting
 * config, listens for commands on the IPC channel, starts the web server and warms it up; a remote
 * settings change runs Stop and then Start again, and Dispose stops everything. Commands arrive on
 * the pipe's thread: GetInfo is answered directly, button commands become shared events, and
 * setting changes are posted to the GUI thread and acknowledged straight away. The cancellation
 * source is the only run state: it is non-null between Start and Stop.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Interface;
using JalvaRex.Interface.DataTypes;
using JalvaRex.Interface.Helpers;
using JalvaRex.PropertyInterface;
using JalvaRex.Remote.Commands;
using JalvaRex.Settings;
using JalvaRex.State;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JalvaRex.Remote
{
    /// <summary>
    /// The desktop's side of the web remote: writes the hosting config the web server reads,
    /// starts the web server and answers its commands on the pipes.
    /// </summary>
    public class RemoteHandler : IDisposable
    {
        private readonly SharedState sharedState;
        private readonly ScannerInterface scannerInterface;
        private readonly RemoteWebServer webServer = new RemoteWebServer();
        /// <summary>
        /// Null while stopped; Stop relies on this to stay a no-op when nothing was started.
        /// </summary>
        private CancellationTokenSource cancellation;

        public RemoteHandler(SharedState sharedState, ScannerInterface scannerInterface)
        {
            this.sharedState = sharedState;
            this.scannerInterface = scannerInterface;
            // Subscribed for the handler's whole lifetime, so enabling the remote later in the
            // settings starts it without a new handler.
            sharedState.Events.RemoteSettingsChanged += OnRemoteSettingsChanged;
        }

        /// <summary>
        /// Nothing listens and no server runs unless the remote is enabled.
        /// </summary>
        public void Start(SystemSettings settings)
        {
            if (!settings.RemoteEnabled)
            {
                return;
            }

            var config = new HostingConfig { IPList = settings.RemoteIp, Port = settings.RemotePort, Language = settings.Language.IsoName() };
            // Saved before the server starts, so the server picks up the current IP list, port and
            // language.
            config.Save(PathHelper.GetUserRemotePath());

            cancellation = new CancellationTokenSource();
            var ipc = new IPC("JalvaRex");
            ipc.CommandReceived += OnCommandReceived;
            // Not awaited: listening goes on in the background until Stop cancels the token.
            ipc.ListenForCommandsAsync(cancellation.Token);

            // The server serves its thumbnails from the Temp folder, which the desktop removes at
            // every start; it ends at once when the folder is missing.
            PathHelper.GetTempPath();
            webServer.Start();
            // First throws when the config yields no site URL.
            RemoteWebServer.Warmup(new Uri(config.WebSiteUrls().First()));
        }

        public void Dispose()
        {
            sharedState.Events.RemoteSettingsChanged -= OnRemoteSettingsChanged;
            // Unsubscribing first means a settings change can no longer call Start after this
            // Stop.
            Stop();
        }

        private void Stop()
        {
            if (cancellation == null)
            {
                return;
            }

            cancellation.Cancel();
            cancellation = null;
            // Nulling before stopping the server makes a second Stop, as from Dispose after a
            // disabling change, return at once.
            webServer.Stop();
        }

        private void OnRemoteSettingsChanged(object sender, SystemSettings settings)
        {
            // With the remote now disabled, Start returns early and everything stays stopped;
            // otherwise it restarts on the new IP list and port.
            Stop();
            Start(settings);
        }

        /// <summary>
        /// Runs on the pipe's thread; the reply is sent when the handler returns.
        /// </summary>
        private void OnCommandReceived(object sender, CommandEventArgs args)
        {
            try
            {
                // GetInfo builds its own response; every other command answers with Handle's
                // result. If either throws, the exception is logged and no response is assigned
                // here.
                args.Response = args.Command.CommandType == CommandType.RemoteGetInfo
                    ? GetInfoCommand.Handle(sharedState)
                    : new Response { OK = Handle(args.Command) };
            }
            catch (Exception ex)
            {
                Log.LogException(ex);
            }
        }

        private bool Handle(Command command)
        {
            var events = sharedState.Events;
            // Button commands only raise an event and report true at once; they do not wait for
            // the desktop to act.
            switch (command.CommandType)
            {
                case CommandType.RemoteScan:
                    events.SendScanPressed(this, false);
                    return true;
                case CommandType.RemotePrint:
                    events.SendPrintPressed(this);
                    return true;
                case CommandType.RemoteCancel:
                    events.SendCancelPressed(this);
                    return true;
                case CommandType.RemoteDelete:
                    // Payload types differ by command: a string here and for Rescan and SetPreset,
                    // an int for a clicked message, a bool for the three modes.
                    events.SendDeleteScanPressed(this, Data<string>(command));
                    return true;
                case CommandType.RemoteRescan:
                    events.SendRescanPressed(this, Data<string>(command));
                    return true;
                case CommandType.RemoteDeleteSet:
                    events.SendCloseDocumentPressed(this);
                    return true;
                case CommandType.RemoteMessageClicked:
                    events.SendMessageStatusClicked(this, Data<int>(command));
                    return true;
                case CommandType.RemoteSetBatchMode:
                case CommandType.RemoteSetPreviewMode:
                case CommandType.RemoteSetSetMode:
                    // The mode, preset, scanner and output payloads are deserialized inside the
                    // posted action, so on the GUI thread.
                    return OnGui(() => SetMode(command.CommandType, Data<bool>(command)));
                case CommandType.RemoteSetPreset:
                    return OnGui(() => SelectPreset(Data<string>(command)));
                case CommandType.RemoteSetScanner:
                    return OnGui(() => SelectScanner(Data<string>(command)));
                case CommandType.RemoteSetOutput:
                    return OnGui(() => SelectOutput(Data<string>(command)));
                default:
                    Log.WriteLine(Log.Level.Warning, $"Unknown remote command: {command.CommandType}");
                    // Only unknown commands report false to the remote.
                    return false;
            }
        }

        /// <summary>
        /// T must match the type the remote serialized, or deserialization fails and
        /// OnCommandReceived logs the exception.
        /// </summary>
        private static T Data<T>(Command command) => IPCSerializationHelper.Deserialize<T>(command.Data);

        /// <summary>
        /// Settings change on the GUI thread, as the panels change them. Posted, not sent: ending a
        /// set may ask the user at the desktop, and the remote's answer to that question comes
        /// through the same pipe.
        /// </summary>
        private bool OnGui(Action action)
        {
            sharedState.GuiContext.Post(x => action(), null);
            // True only means the action was queued: an unknown preset name, for example, is still
            // answered OK and then ignored.
            return true;
        }

        private void SetMode(CommandType type, bool enable)
        {
            var scan = sharedState.Settings.Scan.Scan;
            string label;
            switch (type)
            {
                case CommandType.RemoteSetBatchMode:
                    scan.Batch = enable;
                    // The setting keeps the requested value even when the scanner has no batch
                    // support; only the handler is left off then.
                    sharedState.BatchHandler.Enabled = scannerInterface.BatchSupported && enable;
                    label = Properties.Resources.BatchPanel_Label;
                    break;
                case CommandType.RemoteSetPreviewMode:
                    scan.Preview = enable;
                    label = Properties.Resources.PreviewPanel_Label;
                    break;
                default:
                    // Ending the set closes its document first; a refused close keeps the set.
                    if (!enable && sharedState.DocumentHandler.Mode == DocumentMode.Multipage && !sharedState.DocumentHandler.Close(this, sharedState))
                    {
                        return;
                    }
                    // Turning the set on, or turning it off outside multipage mode, asks nothing
                    // and applies at once.
                    scan.Multipage = enable;
                    label = Properties.Resources.MultipagePanel_MultiPageLabel;
                    break;
            }

            // A refused close returned earlier, so no update is sent for it.
            sharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, label ?? "", enable.OnOffText());
        }

        private void SelectPreset(string name)
        {
            // The name must match exactly; no match means no change and no update.
            var preset = sharedState.Presets.Get().FirstOrDefault(x => x.PresetName == name);
            if (preset == null)
            {
                return;
            }

            var settings = sharedState.Settings;
            settings.System.Preset = preset.PresetName;
            settings.System.Serialize();
            // Order matters: the stored preset is copied into the preset settings, its tags are
            // replaced for the current scanner model, and only then is it copied into the scan
            // settings, which thus get the replaced values.
            preset.CopyPresetTo(settings.Preset);
            settings.Preset.ReplaceTags(scannerInterface.Model);
            settings.Preset.CopyPresetTo(settings.Scan);
            sharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.PresetPanel_Label ?? "", preset.PresetName);
        }

        /// <summary>
        /// The remote lists the localized scanner names; the scanner is selected by its hardcoded one.
        /// </summary>
        private void SelectScanner(string name)
        {
            var scanners = scannerInterface.ScannerList;
            int index = scanners.Localized.IndexOf(name);
            // The localized and hardcoded lists are read as parallel; the bounds check guards a
            // hardcoded list shorter than the localized one.
            if (index < 0 || index >= scanners.Hardcoded.Count)
            {
                return;
            }

            if (index == 0)
            {
                scannerInterface.AllowDemoScanner = true;
            }
            string scanner = scanners.Hardcoded[index];
            var settings = sharedState.Settings;
            if (settings.Scan.Scan.Name != scanner)
            {
                // Blocks the GUI thread until the scanner is selected, so the settings below are
                // written only afterwards; an unchanged name skips the selection.
                Task.Run(() => scannerInterface.SelectScanner(scanner)).Wait();
            }

            settings.Scan.Scan.Name = scanner;
            var preset = sharedState.Presets.Get().FirstOrDefault(x => x.PresetName == settings.System.Preset);
            // Without a matching preset the name still changes, but the scan settings keep their
            // previous scanner-specific values.
            if (preset != null)
            {
                TaskSettings.UpdateScannerSpecific(preset, settings.Preset, settings.Scan, scannerInterface.Model);
                settings.Preset.CopyPresetTo(settings.Scan);
            }
            sharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ScannerPanel_Label ?? "", scanner);
        }

        /// <summary>
        /// The output panel's file entry selects file output; any other name is a printer.
        /// </summary>
        private void SelectOutput(string name)
        {
            var scan = sharedState.Settings.Scan;
            // The remote sends the entry's localized text, so it is compared with the same
            // resource string.
            if (name == Properties.Resources.OutputPanel_FileEntry)
            {
                scan.Output = OutputType.File;
            }
            else
            {
                var printerInterface = sharedState.PrinterInterface;
                int index = printerInterface.Printers.Localized.IndexOf(name);
                if (index < 0)
                {
                    return;
                }

                // The same index picks the hardcoded printer name and, below, its driver name.
                string printer = printerInterface.Printers.Hardcoded[index];
                if (printerInterface.PrinterName.Hardcoded != printer)
                {
                    // Selected only when it differs from the printer now in use; the wait keeps
                    // the output from changing before the selection ends.
                    Task.Run(() => PrinterHelper.SelectPrinter(printer, printerInterface.DriverNames.Hardcoded[index], sharedState)).Wait();
                }
                scan.Output = OutputType.Printer;
                scan.Printer.Name = printer;
            }

            // The update reports the name as the remote sent it, the localized one for a printer.
            sharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.OutputPanel_Label ?? "", name);
        }
    }
}
