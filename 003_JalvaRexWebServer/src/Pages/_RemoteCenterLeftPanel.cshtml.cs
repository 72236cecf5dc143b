/*
 * Holds the remote status the center-left panel renders, plus its name.
 */
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.Pages
{
    public class _RemoteCenterLeftPanelModel
    {
        public RemoteStatus Status { get; set; }

        public static string Controller = "_RemoteCenterLeftPanel";
    }
}
