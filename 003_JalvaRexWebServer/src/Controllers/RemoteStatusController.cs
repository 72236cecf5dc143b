/*
 * Serves the remote status as JSON over HTTP. GetRemoteStatus reads a RemoteStatus through
 * RemoteStatusHelper.Receive using the injected PipeCommandFactory, serializes it with
 * IPCSerializationHelper, replaces every single quote with a backtick and returns the text in a
 * 200 response.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using JalvaRex.WebServer.Utilities;
using JalvaRex.Interface.Helpers;
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.Controllers
{
    [Route("v1/[controller]/[action]")]
    public class RemoteStatusController : Controller
    {
        private readonly PipeCommandFactory factory;

        public RemoteStatusController(PipeCommandFactory factory)
        {
            this.factory = factory;
        }

        private static string Sanitize(string text) => text.Replace("\'", "`");

        /// <summary>
        /// The returned text never contains a single quote, because Sanitize runs after
        /// serialization.
        /// </summary>
        public static string Serialize<T>(T data)
        {
            string json = IPCSerializationHelper.Serialize(data);
            return Sanitize(json);
        }

        /// <summary>
        /// Literal form of the route template above for this controller and action, for callers
        /// that need the URL as a string.
        /// </summary>
        public static string GetRemoteStatusRoute => "/v1/RemoteStatus/GetRemoteStatus";

        [HttpGet]
        public IActionResult GetRemoteStatus()
        {
            RemoteStatus remoteStatus = RemoteStatusHelper.Receive(factory);
            string data = Serialize(remoteStatus);

            return Ok(data);
        }
    }
}
