/*
 * Builds the remote status for clients. It asks the other process for its info over IPC, then
 * fills the thumbnail list from the session folder that the reply names.
 */
using JalvaRex.Interface.DataTypes;
using JalvaRex.Interface.Helpers;
using JalvaRex.WebServer.Utilities;
using System.IO;
using System.Linq;

namespace JalvaRex.WebServer.Utilities
{
    public static class RemoteStatusHelper
    {
        public static RemoteStatus Receive(PipeCommandFactory Factory)
        {
            var status = GetStatus(Factory);

            // Only the session folder itself is scanned, not its subfolders.
            status.Thumbnails.Items = ThumbnailHelper.EnumerateThumbnails(status.Thumbnails.Session, SearchOption.TopDirectoryOnly)
                                                     .ToList();

            return status;
        }

        private static RemoteStatus GetStatus(PipeCommandFactory Factory)
        {
            var response = Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteGetInfo);

            if (response.OK)
            {
                return IPCSerializationHelper.Deserialize<RemoteStatus>(response.Data);
            }

            // A failed reply yields a default-constructed status rather than an exception.
            return new RemoteStatus();
        }
    }
}
