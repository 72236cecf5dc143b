/*
 * Holds the remote status the top-left panel renders, plus its name.
 */
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.Pages
{
    public class _RemoteTopLeftPanelModel
    {
        public RemoteStatus Status { get; set; }

        public static string Controller = "_RemoteTopLeftPanel";
    }
}
