/*
 * Sends commands over IPC and blocks until the reply arrives. Each method builds a command,
 * serializes any payload, sends it through the IPC property and waits on Result, so IPC must be
 * set first.
 */
using JalvaRex.Interface;
using JalvaRex.Interface.DataTypes;
using JalvaRex.Interface.Helpers;

namespace JalvaRex.WebServer.Utilities
{
    public class PipeCommandFactory
    {
        public IPC IPC { get; set; }

        public Response CreateAndExecuteRemoteCommand(CommandType type)
        {
            return IPC.SendCommandAsync(new() { CommandType = type, Data = "" }).Result;
        }

        public Response CreateAndExecuteRemoteCommand<T>(CommandType type, T data)
        {
            return IPC.SendCommandAsync(new() { CommandType = type, Data = IPCSerializationHelper.Serialize<T>(data) }).Result;
        }
    }
}
