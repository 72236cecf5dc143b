/*
 * Holds the remote status and session data for the message panel, plus its name.
 */
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.Pages
{
    public class _RemoteMessagePanelModel
    {
        public RemoteStatus Status { get; set; }
        public SessionData Session { get; set; }

        public static string Controller = "_RemoteMessagePanel";
    }
}
