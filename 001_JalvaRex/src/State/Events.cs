/*
 * Acts as an event hub: each Send method raises its matching event, so components signal UI
 * actions and state changes without holding references to each other. Most of them queue the
 * handlers on the GUI synchronization context with Post and return at once. RefreshScannersClicked
 * and GetMessageStatus use Send, which blocks until the handlers have run. Align, system menu,
 * zoom, history, error and remote-settings events are raised directly on the caller's thread.
 * ApplyGuiContext must be called before any Post- or Send-based method.
 */
using Ctx.Errors;
using JalvaRex.DataTypes.CustomEventArgs;
using JalvaRex.DataTypes.Enums;
using JalvaRex.Settings;
using System;
using System.Threading;

namespace JalvaRex.State
{
    public class Events
    {
        /// <summary>
        /// Null until ApplyGuiContext runs; calling Post or Send on it before then throws a
        /// NullReferenceException.
        /// </summary>
        private SynchronizationContext guiContext;

        public void ApplyGuiContext(SynchronizationContext guiContext)
        {
            this.guiContext = guiContext;
        }

        public event EventHandler CancelPressed;
        public void SendCancelPressed(object sender)
        {
            // The event field is read inside the queued callback, so the handlers that run are
            // those subscribed when the callback executes, not when it was posted. The EventArgs
            // passed is null.
            guiContext.Post(o => CancelPressed?.Invoke(sender, null), null);
        }

        public event EventHandler CloseScanPressed;
        public void SendCloseScanPressed(object sender)
        {
            guiContext.Post(o => CloseScanPressed?.Invoke(sender, null), null);
        }

        public event EventHandler<string> DeleteScanPressed;
        /// <summary>
        /// The file defaults to null, which handlers receive when the caller names no file.
        /// </summary>
        public void SendDeleteScanPressed(object sender, string file = null)
        {
            guiContext.Post(o => DeleteScanPressed?.Invoke(sender, file), null);
        }

        /// <summary>
        /// Declared with a string argument, but the sender always passes null, so handlers never
        /// receive a file name.
        /// </summary>
        public event EventHandler<string> CloseDocumentPressed;
        public void SendCloseDocumentPressed(object sender)
        {
            guiContext.Post(o => CloseDocumentPressed?.Invoke(sender, null), null);
        }

        public event EventHandler PrintPressed;
        public void SendPrintPressed(object sender)
        {
            guiContext.Post(o => PrintPressed?.Invoke(sender, null), null);
        }

        public event EventHandler EmailPressed;
        public void SendEmailPressed(object sender)
        {
            guiContext.Post(o => EmailPressed?.Invoke(sender, null), null);
        }

        public event EventHandler<string> RescanPressed;
        public void SendRescanPressed(object sender, string file = null)
        {
            guiContext.Post(o => RescanPressed?.Invoke(sender, file), null);
        }

        public event EventHandler SaveScanPressed;
        public void SendSaveScanPressed(object sender)
        {
            guiContext.Post(o => SaveScanPressed?.Invoke(sender, null), null);
        }

        public event EventHandler SavePrintDocumentPressed;
        public void SendSavePrintDocumentPressed(object sender)
        {
            guiContext.Post(o => SavePrintDocumentPressed?.Invoke(sender, null), null);
        }

        public event EventHandler<bool> ScanPressed;
        /// <summary>
        /// The flag reaches handlers as the event argument; batch scanning always sends false.
        /// </summary>
        public void SendScanPressed(object sender, bool rescan)
        {
            guiContext.Post(o => ScanPressed?.Invoke(sender, rescan), null);
        }

        public event EventHandler AlignPressed;
        public void SendAlignPressed(object sender)
        {
            // Unlike the events above, this is raised synchronously on whatever thread calls it.
            AlignPressed?.Invoke(sender, null);
        }

        public event EventHandler<SystemMenuEventArgs> SystemMenuButtonPressed;
        public void SendSystemMenuButtonPressed(object sender, SystemMenuButtonType buttonType)
        {
            SystemMenuButtonPressed?.Invoke(sender, new SystemMenuEventArgs { Button = buttonType });
        }

        public event EventHandler<ZoomChangeEventArgs> ZoomChanged;
        public void SendZoomChanged(object sender, float zoom)
        {
            ZoomChanged?.Invoke(sender, new ZoomChangeEventArgs() { Zoom = zoom });
        }

        public event EventHandler<ZoomRequestedEventArgs> ZoomRequested;
        public void SendZoomRequested(object sender, ZoomType zoom)
        {
            ZoomRequested?.Invoke(sender, new ZoomRequestedEventArgs() { Zoom = zoom });
        }

        public event EventHandler<HistoryEventArgs> HistoryEvent;
        /// <summary>
        /// Index is 0 unless the caller supplies one.
        /// </summary>
        public void SendHistoryEvent(object sender, HistoryEventType eventType, int index = 0)
        {
            HistoryEvent?.Invoke(sender, new HistoryEventArgs { EventType = eventType, Index = index });
        }

        public event EventHandler<CtxResultEventArgs> ErrorOccurred;
        public void SendErrorOccurred(object sender, CtxResult ctxResult)
        {
            ErrorOccurred?.Invoke(sender, new CtxResultEventArgs() { CtxResult = ctxResult });
        }

        public event EventHandler RefreshScannersClicked;
        public void SendRefreshScannersClicked(object sender)
        {
            // Send blocks the calling thread until the handlers have finished on the GUI context.
            guiContext.Send(x => RefreshScannersClicked?.Invoke(sender, null), null);
        }

        public event EventHandler<SystemSettings> RemoteSettingsChanged;
        public void SendRemoteSettingsChanged(object sender, SystemSettings settings)
        {
            RemoteSettingsChanged?.Invoke(sender, settings);
        }

        public event EventHandler<MessageStatusEventArgs> GetMessageStatus;
        public void SendGetMessageStatus(object sender, MessageStatusEventArgs args)
        {
            // Because Send waits for the handlers, any values they set on args can be read by the
            // caller as soon as this returns.
            guiContext.Send(x => GetMessageStatus?.Invoke(sender, args), null);
        }

        public event EventHandler<int> MessageStatusClicked;
        public void SendMessageStatusClicked(object sender, int index)
        {
            guiContext.Post(x => MessageStatusClicked?.Invoke(sender, index), null);
        }
    }
}
