/*
 * Carries, in settable properties with no checks, the GUI synchronization context, the main and
 * navigator MemoryViewer controls, both scroll bars, the action and navigator panels and the
 * SharedState; any property left unset stays null.
 */
using System.Threading;
using System.Windows.Controls.Primitives;
using GS.GUI.Viewer;
using JalvaRex.Panels;
using JalvaRex.State;

namespace JalvaRex.Viewer
{
    /// <summary>
    /// The controls and state MainWindow hands to the ViewerWrapper.
    /// </summary>
    public class ViewerWrapperOptions
    {
        public SynchronizationContext GuiContext { get; set; }
        public MemoryViewer MainViewer { get; set; }
        public MemoryViewer NavigatorViewer { get; set; }
        public ScrollBar HorizontalScrollBar { get; set; }
        public ScrollBar VerticalScrollBar { get; set; }
        public ViewerActionPanel ViewerActionPanel { get; set; }
        public NavigatorPanel NavigatorPanel { get; set; }
        public SharedState SharedState { get; set; }
    }
}
