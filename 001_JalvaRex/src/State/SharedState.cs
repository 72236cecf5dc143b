/*
 * Holds the objects the application's parts share, most of them built once in the constructor. The
 * task and the scanner and printer interfaces stay null until ApplyTask. ApplyGuiContext has to
 * come before ApplyTask, because the scanner interface receives whatever GuiContext holds at that
 * moment. It also derives the action panel mode from the scan output settings.
 */
using GS.Logic.TaskWrapper;
using JalvaRex.Document;
using JalvaRex.DataTypes;
using JalvaRex.Settings;
using JalvaRex.PropertyInterface;
using System.Threading;
using System.Drawing;

namespace JalvaRex.State
{
    public class SharedState
    {
        public SharedState()
        {
            // BatchHandler requests scans only while the state is Idle, so batch scanning waits
            // until some other code sets it.
            ActionState = ActionState.Initializing;

            Settings = AllSettings.Default;
            Events = new Events();
            Update = new Update(Settings, Events);
            PaperSizes = new PaperSizes();
            EmailAddressList = new EmailAddressList();
            Presets = new Presets();
            PrinterPresets = new PrinterPresets();
            // The handler reads ActionState and ScannerInterface on every tick, so enabling it
            // before ApplyTask would dereference a null ScannerInterface.
            BatchHandler = new BatchHandler(this);

            DocumentHandler = new DocumentHandler();

            Task = null;
            PrinterInterface = null;
            ScannerInterface = null;
        }

        public ActionState ActionState { get; set; }
        public AllSettings Settings { get; }
        public Events Events { get; }
        public Update Update { get; }
        public PaperSizes PaperSizes { get; }
        public EmailAddressList EmailAddressList { get; }
        public Presets Presets { get; }
        public PrinterPresets PrinterPresets { get; }
        public BatchHandler BatchHandler { get; }

        public DocumentHandler DocumentHandler { get; }
        public ManagedTask Task { get; private set; }

        public PrinterInterface PrinterInterface { get; private set; }
        public ScannerInterface ScannerInterface { get; private set; }
        public SynchronizationContext GuiContext { get; private set; }

        public bool DemoMode { get; set; }

        public void ApplyTask(ManagedTask task)
        {
            Task = task;

            // Each call replaces both interfaces with new ones bound to the given task.
            ScannerInterface = new ScannerInterface(task, Events, GuiContext, DemoMode);
            PrinterInterface = new PrinterInterface(task, Events);
        }

        public void ApplyGuiContext(SynchronizationContext guiContext)
        {
            GuiContext = guiContext;
            Events.ApplyGuiContext(guiContext);
        }

        public Size GetDataSize()
        {
            // Before a task is applied there is no data, so an empty size is returned.
            if (Task == null)
            {
                return Size.Empty;
            }

            Task.GetMemoryDataSize(out var width, out var height);
            return new Size(width, height);
        }

        public ActionPanelState GetActionPanelState()
        {
            // E-mail and printer output use the preview state when preview or multipage is on, and
            // the direct state otherwise. Every other output type maps to File.
            switch (Settings.Scan.Output)
            {
                case OutputType.Email:
                    if (Settings.Scan.Scan.Preview || Settings.Scan.Scan.Multipage)
                        return ActionPanelState.PreviewEmail;
                    else
                        return ActionPanelState.DirectEmail;
                case OutputType.Printer:
                    if (Settings.Scan.Scan.Preview || Settings.Scan.Scan.Multipage)
                        return ActionPanelState.PreviewPrint;
                    else
                        return ActionPanelState.DirectPrint;
                default:
                    return ActionPanelState.File;
            }
        }
    }
}
