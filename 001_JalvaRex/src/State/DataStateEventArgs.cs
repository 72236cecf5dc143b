/*
 * Declares EventArgs payload classes, each carrying one settable value (two for history events),
 * alongside enums, three of which type those payloads. The classes do no validation, so whoever
 * raises an event fills the properties and handlers read them as given; nothing here raises or
 * subscribes to events.
 */
using Ctx.Errors;
using System;
using JalvaRex.DataTypes.Enums;

namespace JalvaRex.State
{

    public class SystemMenuEventArgs : EventArgs
    {
        #region Public Properties

        public SystemMenuButtonType Button { get; set; }

        #endregion Public Properties
    }


    #region HistoryEventArgs

    public class HistoryEventArgs : EventArgs
    {
        #region Public Properties

        public HistoryEventType EventType { get; set; }

        /// <summary>
        /// Accepts any int with no bounds check, so handlers should validate it against their own
        /// history before using it.
        /// </summary>
        public int Index { get; set; }

        #endregion Public Properties
    }


    #endregion HistoryEventArgs

    #region CtxResultEventArgs

    public class CtxResultEventArgs : EventArgs
    {
        #region Public Properties

        public CtxResult CtxResult { get; set; }

        #endregion Public Properties
    }

    #endregion CtxResultEventArgs

    #region Zoom


    public class ZoomChangeEventArgs : EventArgs
    {
        #region Public Properties

        public float Zoom { get; set; }

        #endregion Public Properties
    }

    public class ZoomRequestedEventArgs : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// Names the kind of zoom wanted, whereas ZoomChangeEventArgs reports a numeric zoom level.
        /// </summary>
        public ZoomType Zoom { get; set; }

        #endregion Public Properties
    }

    #endregion Zoom
}

namespace JalvaRex.DataTypes.Enums
{
    public enum UpdateType { Refresh, History, CurrentImage, ScanSetup, System, Bidir }

    public enum SystemMenuButtonType { Minimize, Maximize, Restore, Close }

    public enum HistoryEventType { Undo, Redo, Index }

    public enum ZoomType { All, Selection }
}
