/*
 * Plain holder for the session data and remote status that the bottom-right panel renders, plus
 * its name.
 */
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.Pages
{
    public class _RemoteBottomRightPanelModel
    {
        public SessionData Session { get; set; }
        public RemoteStatus Status { get; set; }

        public static string Controller = "_RemoteBottomRightPanel";
    }
}
