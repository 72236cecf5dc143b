/*
 * Main window of a scanning application. It loads persisted settings, builds the viewer wrapper
 * and the list of updating panels, and starts a background task initialization from the
 * constructor. Startup is applied only when two things have both happened: the background
 * initialization has reported its result, and the startup dialogs in OnLoaded have set the serial
 * check result. Whichever of these arrives last runs ApplyInitialization, which starts device
 * updates and the USB and remote handlers off the UI thread, then finishes panel setup and starts
 * scan-button polling on the UI thread. User actions arrive as events on the shared event hub.
 * Once an action starts, its handler sets an ActionState, waits for the update worker, moves the
 * viewer into an importing or exporting state, does its transfer or email work, and ends by
 * returning the viewer and the state to Idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Ctx.Errors;
using CtxLog;
using GS.Logic.IO.FileSystem;
using GS.Logic.TaskWrapper;
using GS.Logic.TaskWrapper.TaskEngine;
using Microsoft.WindowsAPICodePack.Dialogs;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.CustomEventArgs;
using JalvaRex.DataTypes.Enums;
using JalvaRex.Dialogs;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.PInvoke.User32;
using JalvaRex.Remote;
using JalvaRex.Remote.Commands;
using JalvaRex.Settings;
using JalvaRex.State;
using JalvaRex.Viewer;
using Log = CtxLog.Log;

namespace JalvaRex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Progress of startup. Running is set while task.Initialize works, Finished once its
        /// result is stored on the UI thread, and Apply once ApplyInitialization has taken over.
        /// Because Apply replaces Finished under the lock, the apply step can start at most once.
        /// </summary>
        private enum InitializeState
        {
            None,
            Running,
            Finished,
            Apply
        }

        /// <summary>
        /// Captured in the constructor on the UI thread, so it is WPF's dispatcher context.
        /// Initialization results are posted back through it, and message-status callbacks run
        /// synchronously on the UI thread through it.
        /// </summary>
        private readonly SynchronizationContext guiContext;
        private readonly ViewerWrapper viewer;
        private readonly CommandLineArguments commandLineArguments;
        /// <summary>
        /// Not readonly because Cleanup disposes the task and sets the field to null after the
        /// window has closed.
        /// </summary>
        private ManagedTask task = new ManagedTask();
        private readonly SharedState sharedState = new SharedState();
        private readonly AutoUpdate autoUpdate = new AutoUpdate();
        private RemoteHandler remote;
        private UsbMonitor usbMonitor;
        /// <summary>
        /// Reset to false when an operation starts and set to true by OnCancelPressed. Handlers
        /// check it after a transfer, so a cancelled operation shows no error dialog. A cancelled
        /// scan is also cleaned up in the same way as a failed one.
        /// </summary>
        private bool userCancel;
        /// <summary>
        /// Guards the check-and-set of initialization in ApplyInitialization. That method is
        /// reached both from OnLoaded and from the callback posted by InitializeFinished.
        /// </summary>
        private readonly object thisLock = new object();
        /// <summary>
        /// Null until ShowStartupDialogs has run the registration check. ApplyInitialization waits
        /// for a non-null value, and a value of false closes the window instead of applying
        /// initialization.
        /// </summary>
        private bool? isSerialValid;
        /// <summary>
        /// Result reported by task.Initialize. HandleInitializationResult may rewrite it to OK
        /// before it is checked for errors.
        /// </summary>
        private CtxResult initializationResult;
        /// <summary>
        /// Polls the hardware scan button every 100 ms. It is started only at the end of
        /// ApplyInitializationGUI, after the panels are set up and the state is Idle.
        /// </summary>
        private readonly DispatcherTimer checkScanButtonTimer = new DispatcherTimer();
        /// <summary>
        /// Border used while the window is maximized. It is computed once from the system metrics
        /// and applied in OnWindowStateChanged.
        /// </summary>
        private readonly Thickness maximizeBorderThickness;
        private InitializeState initialization = InitializeState.None;
        /// <summary>
        /// Re-entry guard for OnScanPressed. A scan trigger that arrives while a scan is still
        /// being handled is dropped rather than queued.
        /// </summary>
        private bool inOnScanPressed;

        /// <summary>
        /// LoadSettings runs before InitializeComponent, so the UI culture and the settings are
        /// already in place when the XAML is built. The viewer wrapper and the panel list come
        /// after InitializeComponent because they reference named controls. Initialize runs last,
        /// once everything it touches exists.
        /// </summary>
        public MainWindow(CommandLineArguments arguments)
        {
            commandLineArguments = arguments;
            sharedState.DemoMode = arguments?.DemoMode ?? false;
            LoadSettings();
            InitializeComponent();
            DataContext = this;
            // Read on the UI thread after the controls exist. The viewer receives the same context
            // and all later posts go through it.
            guiContext = SynchronizationContext.Current;

            // Wires the main viewer control, its scroll bars and action panel, and the navigator
            // viewer in the right panel to the shared state through a single wrapper.
            viewer = new ViewerWrapper(new ViewerWrapperOptions
            {
                GuiContext = guiContext,
                MainViewer = ViewerPanel.ViewerControl,
                HorizontalScrollBar = ViewerPanel.HorizontalScrollBar,
                VerticalScrollBar = ViewerPanel.VerticalScrollBar,
                ViewerActionPanel = ViewerPanel.ViewerActionPanel,
                NavigatorPanel = RightPanel.NavigatorPanel,
                NavigatorViewer = RightPanel.NavigatorPanel.ViewerControl,
                SharedState = sharedState
            });

            // Panels that get InitializeSharedState in InitializeSettings. UpdateState refreshes
            // the first five directly and handles ProgressPanel separately through its visibility
            // switch.
            UpdatingChildren = new List<Panels.BaseUpdatingPanel>
            {
                TitlePanel,
                LeftPanel,
                ViewerPanel,
                DocumentPanel,
                RightPanel,
                ProgressPanel
            };

            // Each side combines the non-client frame and the resize border. The top edge also
            // subtracts the caption height and the border width. For example, a frame top of 31, a
            // resize top of 4, a caption of 23 and a border of 1 give 31 + 4 − 23 − 1 = 11.
            maximizeBorderThickness = new Thickness
            {
                Left = SystemParameters.WindowNonClientFrameThickness.Left + SystemParameters.WindowResizeBorderThickness.Left,
                Top = SystemParameters.WindowNonClientFrameThickness.Top
                    + SystemParameters.WindowResizeBorderThickness.Top - SystemParameters.CaptionHeight - SystemParameters.BorderWidth,
                Right = SystemParameters.WindowNonClientFrameThickness.Right + SystemParameters.WindowResizeBorderThickness.Right,
                Bottom = SystemParameters.WindowNonClientFrameThickness.Bottom + SystemParameters.WindowResizeBorderThickness.Bottom
            };

            // Called from the constructor, so the task initialization starts before the window is
            // loaded and runs in parallel with the startup dialogs shown in OnLoaded.
            Initialize();
        }

        /// <summary>
        /// Applies three priorities in order. System settings are always loaded first. If the user
        /// chose default settings on startup, the method stops there. Otherwise the input settings
        /// of the previous run are loaded, followed by the preset whose name is stored in the
        /// system settings.
        /// </summary>
        private void LoadSettings()
        {
            // load persisted settings
            sharedState.Settings.System = SystemSettings.Deserialize();
            // The deserialized system settings are serialized again only to write them to the log.
            Log.WriteLine(Log.Level.Info, SerializationHelper.Serialize(sharedState.Settings.System));

            // the language chosen in the regional settings applies from the start after it was saved
            if (sharedState.Settings.System.Language != DataTypes.Language.None)
            {
                // Sets both the current thread's UI culture and the default for threads created
                // later, so later work also uses the chosen language. With Language.None, the
                // culture is left as the system provides it.
                CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture = new CultureInfo(sharedState.Settings.System.Language.IsoName());
            }

            // use default settings if chosen for startup (prio 1)
            if (sharedState.Settings.System.UseDefaultSettingsOnStartup)
            {
                // Clears the stored preset name and returns before the previous input settings and
                // the preset are loaded, so Settings.Scan and Settings.Preset keep the values that
                // SharedState starts with.
                sharedState.Settings.System.Preset = "";
                return;
            }

            // load input settings from previous run (prio 2)
            sharedState.Settings.Scan = TaskSettings.DeserializeInput();
            // Logs the loaded input settings in serialized form, in the same way as the system
            // settings above.
            Log.WriteLine(Log.Level.Info, SerializationHelper.Serialize(sharedState.Settings.Scan));

            // load preset if name in previous input settings is set (prio 3)
            var presets = sharedState.Presets.Get().Where(x => x.PresetName == sharedState.Settings.System.Preset).ToList();
            // Takes the first preset whose name matches exactly. If several presets share the
            // name, the later ones are ignored, and no match leaves Settings.Preset unchanged.
            if (presets.Count > 0)
            {
                sharedState.Settings.Preset = (TaskSettings)presets[0].Clone();
            }
        }

        /// <summary>
        /// Asks about unsaved changes before anything is torn down. Only an OK answer lets the
        /// close continue into cleanup. The task itself is disposed later, in OnClosed.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // check if user wants to continue without saving changes
            var result = UnsavedChangesDialog.ShowCloseProgram(sharedState);
            // Any answer other than OK stops the close. With valid event args, setting Cancel
            // keeps the window open.
            if (result != MessageBoxResult.OK)
            {
                {
                    // With null event args the close cannot be cancelled, so the method can only
                    // log the condition.
                    if (e == null)
                    {
                        Log.WriteLine(Log.Level.Error, "e == null");
                    }
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // Also reached with null args. In that case it returns without running the cleanup
                // below and without calling base.OnClosing.
                return;
            }

            // clean up
            usbMonitor?.Dispose();

            // persist settings
            sharedState?.Settings?.Scan?.SerializeInput();

            // dispose remote
            remote?.Dispose();

            // The USB monitor and the remote handler are only created in
            // ApplyInitializationInternal. If the window closes before initialization was applied
            // they are still null, which is why the calls above use null-conditional access.
            base.OnClosing(e);
        }

        /// <summary>
        /// Runs after the window has actually closed. The task is disposed only here, after
        /// OnClosing has already released the handlers that use it.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Cleanup();
            base.OnClosed(e);
        }

        /// <summary>
        /// Set once in the constructor. InitializeSettings walks this list to hand the shared state
        /// to each panel.
        /// </summary>
        private List<Panels.BaseUpdatingPanel> UpdatingChildren { get; }

        #region Initialization

        /// <summary>
        /// Puts the UI into the Initializing state, maximizes the window, hooks the events and then
        /// starts the background initialization. Files are cleaned up while that initialization
        /// runs.
        /// </summary>
        private void Initialize()
        {
            // Initializing collapses the progress panel and refreshes the panels, but it sends no
            // settings-updated event; that event comes later, when the state becomes Idle.
            UpdateState(ActionState.Initializing);

            // Starts maximized by going through the same path as the title-bar button, which also
            // refreshes the border for the new window state.
            OnSystemMenuButtonPressed(null, new SystemMenuEventArgs { Button = SystemMenuButtonType.Maximize });
            OnWindowStateChanged(this, null);
            // Hands the UI context to the shared state before any handler is subscribed to its
            // events.
            sharedState.ApplyGuiContext(guiContext);
            SubscribeEvents();

            var logPath = PathHelper.GetLogPath();
            var loadingImage = Path.Combine(PathHelper.GetProgramPath(), "demo.jpg");
            // In demo mode, the Demo driver is set to Default and the third driver entry is
            // disabled. Otherwise the Demo driver is loaded and so is the third entry. The second
            // entry is disabled in both cases.
            var driverSetup = new DriverSetup { Demo = commandLineArguments.DemoMode ? DriverSetup.Type.Default : DriverSetup.Type.Load, Contex = DriverSetup.Type.Disabled, Colortrac = commandLineArguments.DemoMode ? DriverSetup.Type.Disabled : DriverSetup.Type.Load };

            // Marks initialization as running before the background call starts.
            // ApplyInitialization does nothing until InitializeFinished changes this state to
            // Finished.
            initialization = InitializeState.Running;
            // The continuation runs only after the initialization task has completed, so reading
            // its Result does not wait. The continuation is scheduled on the UI context captured
            // here.
            task.Initialize(logPath, driverSetup, loadingImage).ContinueWith(x => InitializeFinished(x.Result), TaskScheduler.FromCurrentSynchronizationContext());

            // Runs synchronously on the UI thread while the initialization task proceeds in the
            // background.
            CleanupFiles();
        }

        /// <summary>
        /// Removes the temporary folder and both the current and the rotated EthernetScanners.log
        /// files from the user folder, so every run starts without leftovers from the previous one.
        /// </summary>
        private void CleanupFiles()
        {
            // clean up temp files
            FileUtility.RemoveFolder(PathHelper.GetTempPath(false), true);

            // clean up EthernetScanners.log files
            FileUtility.DeleteFile(Path.Combine(PathHelper.GetUserPath(true), "EthernetScanners.log"));
            FileUtility.DeleteFile(Path.Combine(PathHelper.GetUserPath(true), "EthernetScanners.log.old"));
        }

        /// <summary>
        /// Routes every top-level action raised through the shared event hub to a handler in this
        /// window. It also adds preview key handlers for the viewer tools.
        /// </summary>
        private void SubscribeEvents()
        {
            // hook top level events
            sharedState.Events.ScanPressed += OnScanPressed;
            sharedState.Events.PrintPressed += OnPrintPressed;
            sharedState.Events.EmailPressed += OnEmailPressed;
            sharedState.Events.CancelPressed += OnCancelPressed;
            sharedState.Events.DeleteScanPressed += OnDeleteScanPressed;
            sharedState.Events.CloseDocumentPressed += OnCloseDocumentPressed;
            sharedState.Events.CloseScanPressed += OnCloseScanPressed;
            sharedState.Events.RescanPressed += OnRescanPressed;
            sharedState.Events.SaveScanPressed += OnSaveScanPressed;
            sharedState.Events.SavePrintDocumentPressed += OnSavePrintDocumentPressed;
            sharedState.Events.SystemMenuButtonPressed += OnSystemMenuButtonPressed;
            sharedState.Events.RefreshScannersClicked += OnUsbScannerChanged;
            sharedState.Events.GetMessageStatus += OnGetMessageStatus;
            sharedState.Events.MessageStatusClicked += OnMessageStatusClicked;

            // handle keyboard events
            PreviewKeyDown += MainWindow_PreviewKeyDown;
            // The key handlers are attached as preview handlers, so they see Enter and Escape
            // before the focused control does.
            PreviewKeyUp += MainWindow_PreviewKeyUp;
        }

        /// <summary>
        /// Runs the blocking startup dialogs first, because they set isSerialValid. It then tries
        /// to apply initialization; if the background task has not finished yet, this call changes
        /// nothing and InitializeFinished applies it later.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.HideSystemMenu();
            ShowStartupDialogs();

            ApplyInitialization();
        }

        /// <summary>
        /// Posts to the UI context so that the result and the state change happen on the UI thread,
        /// the same thread that runs OnLoaded.
        /// </summary>
        private void InitializeFinished(CtxResult ctxResult)
        {
            guiContext.Post(o =>
            {
                initializationResult = ctxResult;
                initialization = InitializeState.Finished;

                ApplyInitialization();
            }, null);
        }

        /// <summary>
        /// Applies initialization only when both conditions hold. For example, if the task finishes
        /// first, that call sees isSerialValid null and returns; OnLoaded later finds Finished with
        /// a non-null serial and applies it. In the reverse order, OnLoaded's call returns and the
        /// posted callback applies it.
        /// </summary>
        private void ApplyInitialization()
        {
            lock (thisLock)
            {
                if (initialization == InitializeState.Finished && isSerialValid != null)
                {
                    // Switching to Apply inside the lock makes any later call skip this block.
                    // Task.Run unwraps the async delegate, so the GUI continuation waits for all
                    // of ApplyInitializationInternal, including its awaits. Because this method
                    // runs on the UI thread, that continuation also runs on the UI thread.
                    initialization = InitializeState.Apply;

                    // close application
                    if (!isSerialValid.Value)
                    {
                        // An invalid serial closes the window instead of finishing initialization.
                        // The handlers stay null, and no polling timer is ever started.
                        Close();
                        return;
                    }

                    // run task synchronized to GUI
                    Task.Run(() => ApplyInitializationInternal())
                        .ContinueWith(x => ApplyInitializationGUI(), TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }

        /// <summary>
        /// Runs through Task.Run, so the device updates and the creation of the handlers happen off
        /// the UI thread. The shared state receives the task first, before the printer and scanner
        /// interfaces are queried through it.
        /// </summary>
        private async Task ApplyInitializationInternal()
        {
            sharedState.ApplyTask(task);
            // A failed device update is logged, and the handlers below are still started.
            try
            {
                await sharedState.PrinterInterface.UpdateBidirInfo().ConfigureAwait(true);
                await sharedState.ScannerInterface.Update().ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                // A failed printer or scanner update is only logged, and the handlers below are
                // still started. If the printer update throws, the scanner update is skipped.
                Log.LogException(ex);
            }

            // start handlers
            usbMonitor = new UsbMonitor(sharedState.Events);
            // The remote handler gets the shared state and the scanner interface, then starts with
            // the current system settings.
            remote = new RemoteHandler(sharedState, sharedState.ScannerInterface);
            remote.Start(sharedState.Settings.System);
        }

        /// <summary>
        /// Although the continuation already runs on the UI thread, this work is posted again
        /// through the UI context. The order matters: errors are handled first, the viewer is told
        /// the task is ready, panels are set up and hooked, and only then does the state become
        /// Idle.
        /// </summary>
        private void ApplyInitializationGUI()
        {
            guiContext.Post(o =>
            {
                HandleInitializationResult();

                viewer.OnTaskInitialized();

                InitializeSettings();

                // Idle is not Initializing, so this call sends a Refresh settings-updated event.
                // It reaches the handlers that InitializeSettings has just hooked.
                UpdateState(ActionState.Idle);

                // A cancel click on the progress panel takes the same route as the cancel event
                // and passes null event args.
                ProgressPanel.CancelClicked += (sender, _) => OnCancelPressed(sender, null);

                // show hardware button state
                checkScanButtonTimer.Interval = TimeSpan.FromSeconds(0.1);
                checkScanButtonTimer.Tick += CheckScanButtonTimer_Tick;
                // The timer starts only after the state is Idle, because every tick returns early
                // in any other state.
                checkScanButtonTimer.Start();
            }, null);
        }

        /// <summary>
        /// Shows the blocking startup dialogs in a fixed order: help text, update check,
        /// registration, the PIP dialog, startup help, and finally the preset version notice.
        /// </summary>
        private void ShowStartupDialogs()
        {
            // print command line arguments
            if (commandLineArguments.Help)
            {
                StyledMessageBox.Show(Properties.Resources.MainWindow_CommandLineHelpText);
            }

            // check for software updates
            autoUpdate.CheckForUpdate();

            // check for valid product key; demo mode starts behind the same check
            isSerialValid = ProductRegistrationDialog.HandleRegistration();

            // show PIP dialog on first run
            if (sharedState.Settings.System.AllowPip == null)
            {
                new PipDialog(sharedState) { Owner = this }.ShowDialog();
            }

            // show startup help
            if (sharedState.Settings.System.ShowStartupHelp)
            {
                new StartupHelpDialog(sharedState) { Owner = this }.ShowDialog();
            }

            // show presets version dialog
            if (sharedState.Settings.System.PresetsVersion < SettingsHelper.PresetVersionDefault)
            {
                StyledMessageBox.Show(this,
                    Properties.Resources.MainWindow_NewerPresetVersionText,
                    Properties.Resources.MainWindow_NewerPresetVersionTitle);

                sharedState.Settings.System.PresetsVersion = SettingsHelper.PresetVersionDefault;
                sharedState.Settings.System.Serialize();
            }
        }

        /// <summary>
        /// Rewrites one specific module and value pair to OK before the error check, so that result
        /// never reaches HandleError. Any other error goes to the shared error handling.
        /// </summary>
        private void HandleInitializationResult()
        {
            // no driver setup for HC, still OK
            if (initializationResult.Module == 59 && initializationResult.Value == 78)
            {
                initializationResult = CtxResult.OK;
            }

            // handle init error
            if (initializationResult.IsError)
            {
                initializationResult.HandleError(task, guiContext);
            }
        }

        /// <summary>
        /// Polls the hardware scan button only while the state is Idle. The timer is stopped during
        /// the awaited query, so a slow query cannot overlap the next tick, and the finally block
        /// restarts it after every poll.
        /// </summary>
        private async void CheckScanButtonTimer_Tick(object sender, EventArgs e)
        {
            if (sharedState.ActionState != ActionState.Idle)
                return;

            checkScanButtonTimer.Stop();
            try
            {
                // A press raises the same scan event as the toolbar, with rescan set to false. The
                // state then leaves Idle, so the ticks that follow return early until the scan
                // ends.
                if (await sharedState.ScannerInterface.GetScanButtonPressed().ConfigureAwait(true))
                    sharedState.Events.SendScanPressed(sender, false);
            }
            finally
            {
                checkScanButtonTimer.Start();
            }
        }

        /// <summary>
        /// Sets the dispatcher before hooking the update events, gives each panel the shared state,
        /// and then resets the update state so the panels start from a consistent point.
        /// </summary>
        private void InitializeSettings()
        {
            // hook to settings update from advanced settings and main viewer
            sharedState.Update.Dispatcher = Dispatcher;
            sharedState.Update.DetectionNeeded += Update_DetectionNeeded;
            sharedState.Update.SettingsUpdated += Update_SettingsUpdated;

            // initialize settings
            foreach (var child in UpdatingChildren)
            {
                child.InitializeSharedState(sharedState);
            }

            sharedState.Update.Reset();
        }

        #endregion

        /// <summary>
        /// Disposes the task and clears the field. Only OnClosed calls this, after the window has
        /// closed.
        /// </summary>
        private void Cleanup()
        {
            task.Dispose();
            task = null;
        }

        /// <summary>
        /// Stores the new state first so that each panel's UpdateState reads it. Dispatcher
        /// processing is suspended while the panels are updated.
        /// </summary>
        private void UpdateState(ActionState state)
        {
            sharedState.ActionState = state;

            using (Dispatcher.DisableProcessing())
            {
                // The progress panel is visible only for Printing, Emailing and Saving. For
                // example, Saving shows it and refreshes it, while Scanning and Opening keep it
                // collapsed.
                switch (state)
                {
                    case ActionState.Initializing:
                    case ActionState.Idle:
                    case ActionState.Scanning:
                    case ActionState.Opening:
                        ProgressPanel.Visibility = Visibility.Collapsed;
                        break;
                    case ActionState.Printing:
                    case ActionState.Emailing:
                    case ActionState.Saving:
                        ProgressPanel.Visibility = Visibility.Visible;
                        ProgressPanel.UpdateState();
                        break;
                    default:
                        // An unknown state is logged and treated like a state without progress, so
                        // the progress panel is collapsed.
                        Log.WriteLine(Log.Level.Error, $"Unsupported state: {state}");
                        ProgressPanel.Visibility = Visibility.Collapsed;
                        break;
                }

                TitlePanel.UpdateState();
                LeftPanel.UpdateState();
                DocumentPanel.UpdateState();
                ViewerPanel.UpdateState();
                RightPanel.UpdateState();

                // Every state except Initializing sends a Refresh event. During startup this keeps
                // the event from firing before the panels have been given the shared state.
                if (state != ActionState.Initializing)
                {
                    sharedState.Update.SendSettingsUpdated(UpdateType.Refresh, string.Empty, string.Empty);
                }
            }
        }

        /// <summary>
        /// The normal state uses a 2-pixel border with the border brush. The maximized state uses
        /// the precomputed thickness with the background brush. A minimized window keeps whatever
        /// border it had before.
        /// </summary>
        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            switch (WindowState)
            {
                case WindowState.Normal:
                    MaximizeBorder.BorderThickness = new Thickness(2);
                    MaximizeBorder.BorderBrush = ResourceHelper.BorderBrush;
                    break;
                case WindowState.Maximized:
                    MaximizeBorder.BorderThickness = maximizeBorderThickness;
                    MaximizeBorder.BorderBrush = ResourceHelper.BackgroundBrush;
                    break;
            }

            // The system control panel is told the new window state in every case, including
            // Minimized.
            TitlePanel.SystemControlPanel.StateChanged(WindowState);
        }

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts dragging the window from the title panel; other buttons
            // are ignored here.
            if (e.ChangedButton == MouseButton.Left)
            {
                NativeMethods.StartDrag(this);
            }
        }

        private void TitlePanel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Toggles between restored and maximized, using the same path as the system menu
            // buttons.
            var button = (WindowState == WindowState.Maximized) ? SystemMenuButtonType.Restore : SystemMenuButtonType.Maximize;
            OnSystemMenuButtonPressed(this, new SystemMenuEventArgs { Button = button });
        }

        /// <summary>
        /// Does nothing when the shared state reports an empty data size, or while an action is
        /// running. Otherwise, black-and-white point detection and palette detection are decided
        /// separately, so both can run one after the other.
        /// </summary>
        private void Update_DetectionNeeded(object sender, EventArgs e)
        {
            if (sharedState.GetDataSize().IsEmpty || sharedState.ActionState != ActionState.Idle)
                return;

            // run detection jobs for main viewer
            if (sharedState.Settings.Preview.Image.BwPointMethod == BwPointMethod.Auto)
            {
                var transfer = new TransferHandler();
                // Waits on the detection result before the palette check. Errors go to the shared
                // error handling, and palette detection still follows.
                var result = transfer.DetectBwPoint(sharedState).Result;

                // handle error
                if (result.IsError)
                {
                    result.HandleError(task, guiContext);
                }
            }

            // detect palette
            if (sharedState.Settings.Preview.Image.ColorMode == ColorMode.ColorIndexed)
            {
                var transfer = new TransferHandler();
                var result = transfer.DetectPalette(sharedState).Result;

                // handle error
                if (result.IsError)
                {
                    result.HandleError(task, guiContext);
                }
            }
        }

        /// <summary>
        /// The right panel and its splitter are shown only in the Advanced layout. The column
        /// widths change only when the visibility actually changes, so later updates do not undo
        /// widths the user has dragged.
        /// </summary>
        private void Update_SettingsUpdated(object sender, EventArgs e)
        {
            var visibility = sharedState.Settings.System.Layout == GuiLayout.Advanced ? Visibility.Visible : Visibility.Collapsed;
            if (RightGridSplitter.Visibility != visibility)
            {
                // avoid collapsing of right panel
                if (visibility == Visibility.Visible)
                {
                    // Restores a minimum and a default width for the last column. A column left at
                    // zero width would keep the newly shown panel invisible.
                    SplittingGrid.ColumnDefinitions[SplittingGrid.ColumnDefinitions.Count - 1].MinWidth = ResourceHelper.PanelMinWidth;
                    SplittingGrid.ColumnDefinitions[SplittingGrid.ColumnDefinitions.Count - 1].Width = ResourceHelper.PanelDefaultWidth;
                }
                else
                {
                    // Collapses the last column to zero width with no minimum, so no empty space
                    // remains where the panel was.
                    SplittingGrid.ColumnDefinitions[SplittingGrid.ColumnDefinitions.Count - 1].MinWidth = 0;
                    SplittingGrid.ColumnDefinitions[SplittingGrid.ColumnDefinitions.Count - 1].Width = new GridLength(0.0);
                }

                RightGridSplitter.Visibility = visibility;
                RightPanel.Visibility = visibility;
            }
        }

        /// <summary>
        /// Applies the button as a window state change and then refreshes the border. Close returns
        /// at once, so the border is not refreshed on a window that is closing.
        /// </summary>
        private void OnSystemMenuButtonPressed(object sender, SystemMenuEventArgs args)
        {
            switch (args.Button)
            {
                case SystemMenuButtonType.Close:
                    Close();
                    return;
                case SystemMenuButtonType.Maximize:
                    WindowState = WindowState.Maximized;
                    break;
                case SystemMenuButtonType.Minimize:
                    WindowState = WindowState.Minimized;
                    break;
                case SystemMenuButtonType.Restore:
                    WindowState = WindowState.Normal;
                    break;
                default:
                    // An unknown button value shows a message and still falls through to the
                    // border refresh.
                    StyledMessageBox.Show($"Unsupported system menu button: {args.Button}");
                    break;
            }

            OnWindowStateChanged(sender, null);
        }

        /// <summary>
        /// Async entry point for scan events, including rescans from OnRescanPressed. The flag is
        /// set before the first await and cleared in finally, so it is reset even when the handler
        /// throws or returns early.
        /// </summary>
        private async void OnScanPressed(object sender, bool rescan)
        {
            if (inOnScanPressed)
                return;

            inOnScanPressed = true;
            try
            {
                await OnScanPressedHandler(rescan).ConfigureAwait(true);
            }
            finally
            {
                inOnScanPressed = false;
            }
        }

        /// <summary>
        /// All pre-checks run before the state changes: the unsaved-changes dialog, the email
        /// setup, and scanner readiness. If any of them stops the scan, the method returns with the
        /// state still Idle and without reaching the finally block.
        /// </summary>
        private async Task OnScanPressedHandler(bool rescan)
        {
            var result = UnsavedChangesDialog.ShowScan(sharedState);
            if (result != MessageBoxResult.OK)
                return;

            // email: show dialog for missing settings
            if (sharedState.Settings.Scan.Output == OutputType.Email && !sharedState.Settings.Scan.Scan.Preview
                && !sharedState.Settings.Scan.Scan.Multipage && !sharedState.Settings.System.Smtp.HasSetup())
            {
                var dialog = new EmailSettingsDialog(sharedState);
                dialog.Owner = Application.Current.MainWindow;
                dialog.ShowDialog();

                if (!sharedState.Settings.System.Smtp.HasSetup())
                    return;
            }

            // check if scanner is ready
            if (!await sharedState.ScannerInterface.IsScannerReady().ConfigureAwait(true))
            {
                // Not being ready stops the scan before any state or memory changes.
                StyledMessageBox.Show(Properties.Resources.MainWindow_ScannerNotReadyText, Properties.Resources.MainWindow_ScannerNotReadyTitle);
                return;
            }

            userCancel = false;
            // From here on, the finally block always returns the viewer and the state to Idle,
            // including on the early return after an error.
            UpdateState(ActionState.Scanning);

            try
            {
                // store preset name of transfer for restore on next run
                sharedState.Settings.Scan.SerializeInput();

                // wait until update worker is finished to avoid invalid states
                await sharedState.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);

                // remove existing images
                await viewer.ChangeState(ViewerWrapper.StateType.Importing).ConfigureAwait(true);
                // The task's memory is cleared while the viewer is in the importing state, so the
                // scan starts without the previous images.
                await sharedState.Task.ClearMemory().ConfigureAwait(true);
                await viewer.ChangeState(ViewerWrapper.StateType.Importing).ConfigureAwait(true);

                // backup current page
                var currentPage = rescan ? sharedState.Settings.Temporary.CurrentPage : null;

                // reset temp settings for new scan
                sharedState.Settings.Temporary = TemporarySettings.Default;
                // Temporary settings are reset for the new scan. On a rescan, the page selected by
                // OnRescanPressed is carried through the reset; a normal scan starts with no
                // current page.
                sharedState.Settings.Temporary.CurrentPage = currentPage;

                var transfer = new TransferHandler();
                var ctxResult = await transfer.Scan(sharedState, rescan).ConfigureAwait(true);
                // An error and a user cancel are cleaned up the same way: memory is cleared and
                // the viewer is emptied. The error dialog appears only when the user did not
                // cancel.
                if (ctxResult.IsError || userCancel)
                {
                    // cleanup on error or user cancel (force remove image and document)
                    await sharedState.Task.ClearMemory().ConfigureAwait(true);
                    await viewer.ChangeState(ViewerWrapper.StateType.Empty).ConfigureAwait(true);

                    // handle error
                    if (!userCancel)
                    {
                        ctxResult.HandleError(task, guiContext);
                    }

                    return;
                }

                // send direct email after
                if (sharedState.GetActionPanelState() == ActionPanelState.DirectEmail)
                {
                    // After a successful scan with the action panel in direct-email state, the
                    // state switches to Emailing so the progress panel is shown. The current page
                    // image is sent, or null when there is no current page.
                    UpdateState(ActionState.Emailing);
                    await EmailHelper.Send(sharedState.Settings.System.Smtp, sharedState.Settings.Scan.Email, sharedState.Settings.Temporary.CurrentPage?.Image).ConfigureAwait(true);
                }
            }
            finally
            {
                // Reached after success, error or cancel, so the viewer and the panels always end
                // in Idle.
                await viewer.ChangeState(ViewerWrapper.StateType.Idle).ConfigureAwait(true);
                UpdateState(ActionState.Idle);
            }
        }

        /// <summary>
        /// Saves the input settings and waits for the update worker, just as scanning does. A
        /// multipage scan prints the whole document, and a single page is printed directly.
        /// </summary>
        private async void OnPrintPressed(object sender, EventArgs e)
        {
            userCancel = false;
            UpdateState(ActionState.Printing);

            try
            {
                // store preset name of transfer for restore on next run
                sharedState.Settings.Scan.SerializeInput();

                // wait until update worker is finished to avoid invalid states
                await sharedState.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);
                await viewer.ChangeState(ViewerWrapper.StateType.Exporting).ConfigureAwait(true);

                var transfer = new TransferHandler();
                // Initialized to OK but overwritten by whichever branch below runs.
                var ctxResult = CtxResult.OK;
                if (sharedState.Settings.Scan.Scan.Multipage)
                {
                    ctxResult = await transfer.SavePrintDocument(sharedState).ConfigureAwait(true);
                }
                else
                {
                    ctxResult = await transfer.PrintPage(sharedState).ConfigureAwait(true);
                }

                // handle error
                if (ctxResult.IsError && !userCancel)
                {
                    ctxResult.HandleError(task, guiContext);
                }
            }
            finally
            {
                await viewer.ChangeState(ViewerWrapper.StateType.Idle).ConfigureAwait(true);
                UpdateState(ActionState.Idle);
            }
        }

        /// <summary>
        /// The SMTP setup and the file-type checks run before the state changes. If either fails,
        /// the method returns without reaching finally and the state stays Idle.
        /// </summary>
        private async void OnEmailPressed(object sender, EventArgs e)
        {
            // show dialog for missing settings
            if (!sharedState.Settings.System.Smtp.HasSetup())
            {
                var dialog = new EmailSettingsDialog(sharedState);
                dialog.Owner = Application.Current.MainWindow;
                dialog.ShowDialog();

                if (!sharedState.Settings.System.Smtp.HasSetup())
                    return;
            }

            // A multipage email needs a file type that can hold several pages; otherwise the user
            // is told and nothing is sent.
            if (sharedState.Settings.Scan.Scan.Multipage && !sharedState.Settings.Scan.File.FileType.SupportsMultipage())
            {
                StyledMessageBox.Show(Properties.Resources.DocumentPanel_InvalidFormatText,
                    Properties.Resources.DocumentPanel_InvalidFormatTitle);
                return;
            }

            userCancel = false;
            UpdateState(ActionState.Emailing);

            try
            {
                // wait until update worker is finished to avoid invalid states
                await sharedState.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);
                await viewer.ChangeState(ViewerWrapper.StateType.Exporting).ConfigureAwait(true);

                var filename = string.Empty;
                if (sharedState.Settings.Scan.Scan.Multipage)
                {
                    // The document is saved before sending only when it has unsaved changes. A
                    // non-cancel error is shown, and the email is still sent with whatever file
                    // exists. A cancelled save stops the email, and finally still restores Idle.
                    if (UnsavedChangesDialog.HasUnsavedDocumentChanges(sharedState))
                    {
                        var transfer = new TransferHandler();
                        var ctxResult = await transfer.SavePrintDocument(sharedState).ConfigureAwait(true);

                        // handle error
                        if (ctxResult.IsError && !userCancel)
                        {
                            ctxResult.HandleError(task, guiContext);
                        }

                        // stop on user cancel
                        if (ctxResult.IsError && userCancel)
                        {
                            return;
                        }
                    }

                    // The file of the current document, or null when there is none.
                    filename = sharedState.Settings.Temporary.CurrentDocument?.Image;
                }
                else
                {
                    // The same save-then-send rule applied to a single page, using SavePage
                    // instead of the document save.
                    if (UnsavedChangesDialog.HasUnsavedPageChanges(sharedState))
                    {
                        var transfer = new TransferHandler();
                        var ctxResult = await transfer.SavePage(sharedState).ConfigureAwait(true);

                        // handle error
                        if (ctxResult.IsError && !userCancel)
                        {
                            ctxResult.HandleError(task, guiContext);
                        }

                        // stop on user cancel
                        if (ctxResult.IsError && userCancel)
                        {
                            return;
                        }
                    }

                    // The image of the current page, or null when there is none.
                    filename = sharedState.Settings.Temporary.CurrentPage?.Image;
                }

                await EmailHelper.Send(sharedState.Settings.System.Smtp, sharedState.Settings.Scan.Email, filename).ConfigureAwait(true);
            }
            finally
            {
                await viewer.ChangeState(ViewerWrapper.StateType.Idle).ConfigureAwait(true);
                UpdateState(ActionState.Idle);
            }
        }

        /// <summary>
        /// Saves the current page with the exporting viewer state. Errors are shown unless the user
        /// cancelled, and finally always restores Idle.
        /// </summary>
        private async void OnSaveScanPressed(object sender, EventArgs e)
        {
            userCancel = false;
            UpdateState(ActionState.Saving);

            try
            {
                // wait until update worker is finished to avoid invalid states
                await sharedState.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);
                await viewer.ChangeState(ViewerWrapper.StateType.Exporting).ConfigureAwait(true);

                var transfer = new TransferHandler();
                var ctxResult = await transfer.SavePage(sharedState).ConfigureAwait(true);

                // handle error
                if (ctxResult.IsError && !userCancel)
                {
                    ctxResult.HandleError(task, guiContext);
                }
            }
            finally
            {
                await viewer.ChangeState(ViewerWrapper.StateType.Idle).ConfigureAwait(true);
                UpdateState(ActionState.Idle);
            }
        }

        /// <summary>
        /// File output needs a multipage-capable file type; otherwise the user is told before the
        /// state changes.
        /// </summary>
        private async void OnSavePrintDocumentPressed(object sender, EventArgs e)
        {
            if (sharedState.Settings.Scan.Output == OutputType.File && !sharedState.Settings.Scan.File.FileType.SupportsMultipage())
            {
                StyledMessageBox.Show(Properties.Resources.DocumentPanel_InvalidFormatText,
                    Properties.Resources.DocumentPanel_InvalidFormatTitle);
                return;
            }

            userCancel = false;
            // File output shows the Saving state and any other output shows Printing. The progress
            // panel is visible in both.
            UpdateState(sharedState.Settings.Scan.Output == OutputType.File ? ActionState.Saving : ActionState.Printing);

            try
            {
                // wait until update worker is finished to avoid invalid states
                await sharedState.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);
                await viewer.ChangeState(ViewerWrapper.StateType.Exporting).ConfigureAwait(true);

                var transfer = new TransferHandler();
                var ctxResult = await transfer.SavePrintDocument(sharedState).ConfigureAwait(true);

                // handle error
                if (ctxResult.IsError && !userCancel)
                {
                    ctxResult.HandleError(task, guiContext);
                }
            }
            finally
            {
                await viewer.ChangeState(ViewerWrapper.StateType.Idle).ConfigureAwait(true);
                UpdateState(ActionState.Idle);
            }
        }

        /// <summary>
        /// Runs the normal save only when the dialog returns true. A false result means no save.
        /// The save goes through OnSaveScanPressed with whatever the dialog changed in the shared
        /// state.
        /// </summary>
        private void OnSaveAsPressed(object sender, EventArgs e)
        {
            // show save as dialog
            var dialog = new SaveAsDialog(sharedState);
            dialog.Owner = this;
            if (dialog.ShowDialog().Value)
            {
                OnSaveScanPressed(sender, e);
            }
        }

        /// <summary>
        /// Clears the task memory, empties the viewer, resets the temporary settings and resets the
        /// update state, in that order. Nothing is saved.
        /// </summary>
        private async void OnCloseScanPressed(object sender, EventArgs e)
        {
            await sharedState.Task.ClearMemory().ConfigureAwait(true);
            await viewer.ChangeState(ViewerWrapper.StateType.Empty).ConfigureAwait(true);

            // reset temporary settings for new scan
            sharedState.Settings.Temporary = TemporarySettings.Default;

            // send refresh event to update widgets and avoid wrong state
            sharedState.Update.Reset();
        }

        /// <summary>
        /// A null file means the current page. It is removed through the document handler when
        /// document mode is on, or its image file is deleted otherwise, and then the whole scan is
        /// closed. A named file is removed or deleted without closing the scan.
        /// </summary>
        private void OnDeleteScanPressed(object sender, string file)
        {
            if (file == null)
            {
                if (sharedState.DocumentHandler.Mode != DocumentMode.Off)
                {
                    sharedState.DocumentHandler.RemoveCurrent(PageDeleteType.DeleteImageAndThumbnail);
                }
                else
                {
                    FileUtility.DeleteFile(sharedState.Settings.Temporary.CurrentPage?.Image);
                }

                OnCloseScanPressed(sender, null);
            }
            else
            {
                if (sharedState.DocumentHandler.Mode != DocumentMode.Off)
                {
                    sharedState.DocumentHandler.Remove(file, PageDeleteType.DeleteImageAndThumbnail);
                    // Only document mode needs a refresh here, so the widgets drop the removed
                    // page.
                    sharedState.Update.SendSettingsUpdated(UpdateType.Refresh, string.Empty, string.Empty);
                }
                else
                {
                    FileUtility.DeleteFile(file);
                }
            }
        }

        /// <summary>
        /// Scanner readiness is checked first, so nothing is deleted when the scanner is not ready.
        /// The page to be replaced is located, its files are removed, and a scan starts with rescan
        /// set to true.
        /// </summary>
        private async void OnRescanPressed(object sender, string file)
        {
            // check if scanner is ready
            if (!await sharedState.ScannerInterface.IsScannerReady().ConfigureAwait(true))
            {
                StyledMessageBox.Show(Properties.Resources.MainWindow_ScannerNotReadyText, Properties.Resources.MainWindow_ScannerNotReadyTitle);
                return;
            }

            if (sharedState.DocumentHandler.Mode != DocumentMode.Off)
            {
                // In document mode, the page found for the file becomes the current page.
                // OnScanPressedHandler keeps it through its reset of the temporary settings.
                sharedState.Settings.Temporary.CurrentPage = sharedState.DocumentHandler.Find(file);

                // delete image and thumbnail
                sharedState.Settings.Temporary.CurrentPage.DeleteFiles(PageDeleteType.DeleteImageAndThumbnail);
                sharedState.Update.SendSettingsUpdated(UpdateType.Refresh, string.Empty, string.Empty);
            }
            else
            {
                FileUtility.DeleteFile(file);
            }

            // Starts the rescan through the guarded scan entry point. This call is not awaited, so
            // the method returns while the scan continues.
            OnScanPressed(sender, true);
        }

        /// <summary>
        /// Switching document mode to Off disables the multipage features. The refresh then updates
        /// the widgets for single-page mode.
        /// </summary>
        private void OnCloseDocumentPressed(object sender, string e)
        {
            // reset document mode to off which will disable all multipage features
            sharedState.DocumentHandler.Mode = DocumentMode.Off;
            sharedState.Update.SendSettingsUpdated(UpdateType.Refresh, string.Empty, string.Empty);
        }

        private void OnCancelPressed(object sender, EventArgs e)
        {
            // The flag is set before the cancel is requested, so the handler resuming after the
            // cancelled transfer sees it and skips the error dialog. The method then waits for the
            // task's cancel call to complete.
            userCancel = true;
            task.Cancel().Wait();
        }

        /// <summary>
        /// Refreshes the scanner list only while Idle. During the refresh the Initializing state
        /// collapses the progress panel and updates the panels, and returning to Idle sends a
        /// Refresh event.
        /// </summary>
        private async void OnUsbScannerChanged(object sender, EventArgs e)
        {
            if (sharedState.ActionState != ActionState.Idle)
                return;

            UpdateState(ActionState.Initializing);
            await sharedState.ScannerInterface.RefreshScannerList().ConfigureAwait(true);

            UpdateState(ActionState.Idle);
        }

        #region Keyboard

        /// <summary>
        /// Acts only on unmodified keys while a viewer tool is active. Enter calls StopActiveTool
        /// with true and Escape calls it with false. In all other cases the event passes on
        /// unhandled.
        /// </summary>
        private void MainWindow_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = false;
            if (Keyboard.Modifiers != ModifierKeys.None || !viewer.HasActiveTool())
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Enter:
                    e.Handled = true;
                    viewer.StopActiveTool(true);
                    break;
                case Key.Escape:
                    e.Handled = true;
                    viewer.StopActiveTool(false);
                    break;
            }
        }

        /// <summary>
        /// Marks Enter and Escape as handled on key down while a tool is active, so focused
        /// controls do not act on them; the tool itself is stopped on key up.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = false;
            if (Keyboard.Modifiers != ModifierKeys.None || !viewer.HasActiveTool())
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Enter:
                case Key.Escape:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Does nothing while the Open menu item is disabled, when the user declines to lose
        /// unsaved changes, or when the file dialog is cancelled. Otherwise it imports the chosen
        /// file with the Opening state and returns to Idle at the end.
        /// </summary>
        private async void OpenCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // menu item is disabled
            if (!TitlePanel.MenuPanel.OpenMenuItem.IsEnabled)
            {
                return;
            }

            // check if user wants to continue without saving changes
            var result = UnsavedChangesDialog.ShowOpenFile(sharedState);
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            // show dialog
            string filename;
            using (var dialog = new CommonOpenFileDialog())
            {
                if (dialog.ShowDialog(this) != CommonFileDialogResult.Ok)
                {
                    return;
                }

                // The file name is read before the dialog is disposed at the end of the using
                // block.
                filename = dialog.CorrectedFileName();
            }

            userCancel = false;
            UpdateState(ActionState.Opening);

            // wait until update worker is finished to avoid invalid states
            await sharedState.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);
            await viewer.ChangeState(ViewerWrapper.StateType.Importing).ConfigureAwait(true);

            // reset temporary settings for new scan
            sharedState.Settings.Temporary = TemporarySettings.Default;

            var transfer = new TransferHandler();
            var ctxResult = await transfer.OpenFile(sharedState, filename).ConfigureAwait(true);

            // handle error
            if (ctxResult.IsError && !userCancel)
            {
                ctxResult.HandleError(task, guiContext);
            }

            await viewer.ChangeState(ViewerWrapper.StateType.Idle).ConfigureAwait(true);
            UpdateState(ActionState.Idle);
        }

        /// <summary>
        /// Keyboard shortcuts follow the enabled state of the matching button, so a shortcut cannot
        /// start an action the UI currently disallows. The button receives focus before the same
        /// handler used by the button is called.
        /// </summary>
        private void SaveCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ViewerPanel.ViewerActionPanel.SaveButton.IsEnabled)
            {
                ViewerPanel.ViewerActionPanel.SaveButton.Focus();
                OnSaveScanPressed(sender, null);
            }
        }

        /// <summary>
        /// Gated on the Save As menu item, but it focuses the Save button before showing the
        /// dialog.
        /// </summary>
        private void SaveAsCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (TitlePanel.MenuPanel.SaveAsMenuItem.IsEnabled)
            {
                ViewerPanel.ViewerActionPanel.SaveButton.Focus();
                OnSaveAsPressed(sender, null);
            }
        }

        /// <summary>
        /// Prints only when the Print button is enabled, and runs the same handler as that button.
        /// </summary>
        private void PrintCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (LeftPanel.ActionPanel.PrintButton.IsEnabled)
            {
                LeftPanel.ActionPanel.PrintButton.Focus();
                OnPrintPressed(sender, null);
            }
        }

        /// <summary>
        /// Redo and undo are sent as history events through the shared hub instead of being called
        /// directly.
        /// </summary>
        private void RedoCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (RightPanel.HistoryPanel.RedoButton.IsEnabled)
            {
                RightPanel.HistoryPanel.RedoButton.Focus();
                sharedState.Events.SendHistoryEvent(sender, HistoryEventType.Redo);
            }
        }

        private void UndoCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (RightPanel.HistoryPanel.UndoButton.IsEnabled)
            {
                RightPanel.HistoryPanel.UndoButton.Focus();
                sharedState.Events.SendHistoryEvent(sender, HistoryEventType.Undo);
            }
        }

        /// <summary>
        /// Raises the same scan event as the button, without rescan, so the re-entry guard in
        /// OnScanPressed applies.
        /// </summary>
        private void ScanCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (LeftPanel.ActionPanel.ScanButton.IsEnabled)
            {
                LeftPanel.ActionPanel.ScanButton.Focus();
                sharedState.Events.SendScanPressed(sender, false);
            }
        }

        /// <summary>
        /// The scan cancel button is checked first. If only the print cancel button is enabled, the
        /// same cancel event is sent.
        /// </summary>
        private void StopScanCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (LeftPanel.ActionPanel.CancelScanButton.IsEnabled)
            {
                LeftPanel.ActionPanel.CancelScanButton.Focus();
                sharedState.Events.SendCancelPressed(sender);
            }
            else if (LeftPanel.ActionPanel.CancelPrintButton.IsEnabled)
            {
                LeftPanel.ActionPanel.CancelPrintButton.Focus();
                sharedState.Events.SendCancelPressed(sender);
            }
        }

        #endregion

        #region Double Click GridSplitter

        /// <summary>
        /// Resets the left column to the default panel width. When the viewer panel's Width is 0,
        /// the right column is reset as well.
        /// </summary>
        private void LeftGridSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // reset width after hiding through click events
            SplittingGrid.ColumnDefinitions[0].Width = ResourceHelper.PanelDefaultWidth;

            // also reset right panel
            if (ViewerPanel.Width == 0)
            {
                RightGridSplitter_MouseDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Resets the last column to the default panel width. When the viewer panel's Width is 0,
        /// the left column is reset as well.
        /// </summary>
        private void RightGridSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // reset width after hiding through click events
            SplittingGrid.ColumnDefinitions[SplittingGrid.ColumnDefinitions.Count - 1].Width = ResourceHelper.PanelDefaultWidth;

            // also reset left panel
            if (ViewerPanel.Width == 0)
            {
                LeftGridSplitter_MouseDoubleClick(sender, e);
            }
        }

        #endregion

        /// <summary>
        /// Send runs the callback synchronously on the UI thread, so the args are filled before the
        /// raiser of the event goes on to read them.
        /// </summary>
        private void OnGetMessageStatus(object sender, MessageStatusEventArgs args)
        {
            guiContext.Send(o =>
            {
                GetInfoCommand.FillMessageStatusArgs(args);
            }, null);
        }

        /// <summary>
        /// Also runs synchronously on the UI thread, so the click is handled before the raiser
        /// continues.
        /// </summary>
        private void OnMessageStatusClicked(object sender, int index)
        {
            guiContext.Send(o =>
            {
                GetInfoCommand.OnMessageStatusClicked(index);
            }, null);
        }
    }
}
