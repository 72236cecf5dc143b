using System.Windows.Input;

namespace JalvaRex
{
    /// <summary>
    /// The window's own routed commands. MainWindow binds them next to the application commands
    /// (Open, Save, SaveAs, Print, Undo, Redo); their gestures are the keyboard shortcuts.
    /// </summary>
    public static class Commands
    {
        public static readonly RoutedUICommand Scan = new RoutedUICommand("Scan", nameof(Scan), typeof(Commands),
            new InputGestureCollection { new KeyGesture(Key.F5) });

        public static readonly RoutedUICommand StopScan = new RoutedUICommand("Stop Scan", nameof(StopScan), typeof(Commands),
            new InputGestureCollection { new KeyGesture(Key.Escape) });
    }
}
