/*
 * Holds the remote status and session data for the drop-down panel, plus its name.
 */
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.Pages
{
    public class _RemoteDropDownPanelModel
    {
        public RemoteStatus Status { get; set; }
        public SessionData Session { get; set; }

        public static string Controller = "_RemoteDropDownPanel";
    }
}
