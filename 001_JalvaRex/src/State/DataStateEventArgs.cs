using Ctx.Errors;
using System;

namespace JalvaRex.State
{
    /// <summary>
    /// Kinds of state change a listener may be told about; each value names which part of the state
    /// to reload.
    /// </summary>
    public enum UpdateType { Refresh, History, CurrentImage, ScanSetup, System, Bidir }

    public class SystemMenuEventArgs : EventArgs
    {
        #region Public Properties

        public SystemMenuButtonType Button { get; set; }

        #endregion Public Properties
    }

    public enum SystemMenuButtonType { Minimize, Maximize, Restore, Close }

    #region HistoryEventArgs

    public class HistoryEventArgs : EventArgs
    {
        #region Public Properties

        public HistoryEventType EventType { get; set; }

        /// <summary>
        /// Used only when EventType is Index, to name the history entry to jump to.
        /// </summary>
        public int Index { get; set; }

        #endregion Public Properties
    }

    public enum HistoryEventType { Undo, Redo, Index }

    #endregion HistoryEventArgs

    #region CtxResultEventArgs

    public class CtxResultEventArgs : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// Carries the outcome of a Ctx operation so listeners can report success or failure.
        /// </summary>
        public CtxResult CtxResult { get; set; }

        #endregion Public Properties
    }

    #endregion CtxResultEventArgs

    #region Zoom

    public enum ZoomType { All, Selection }

    public class ZoomChangeEventArgs : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// Zoom is a plain float with no range check here; listeners apply it as given.
        /// </summary>
        public float Zoom { get; set; }

        #endregion Public Properties
    }

    public class ZoomRequestedEventArgs : EventArgs
    {
        #region Public Properties

        public ZoomType Zoom { get; set; }

        #endregion Public Properties
    }

    #endregion Zoom
}
