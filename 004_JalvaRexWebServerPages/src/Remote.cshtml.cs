/*
 * Page model holding a remote status and a controller session, both filled once when the model is
 * constructed.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using JalvaRex.Interface.DataTypes;
using JalvaRex.WebServer.Controllers;

namespace JalvaRex.WebServer.Pages
{
    public partial class RemoteModel : PageModel
    {
        #region Public Properties

        public RemoteStatus Status { get; private set; }
        public RemoteControllerSession Session { get; private set; }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Both values are fetched here, so they are set before any page handler runs.
        /// </summary>
        public RemoteModel()
        {
            Status = GetStatus();
            Session = GetSession();
        }

        #endregion Public Constructors
    }
}
