/*
 * Sends Command values as JSON over two NamedPipeChannel pairs and turns the JSON replies back
 * into Response values. The listening side deserializes each incoming command, raises
 * CommandReceived and serializes whatever Response the handler sets. With the default base name,
 * the pipes are JalvaRex_Work_Command, JalvaRex_Work_Result, JalvaRex_Status_Command and
 * JalvaRex_Status_Result. Static semaphores allow one outstanding send per channel kind across all
 * instances in the process.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using JalvaRex.Interface.Channels;
using JalvaRex.Interface.DataTypes;
using JalvaRex.Interface.Helpers;

namespace JalvaRex.Interface
{
  public class IPC
  {
    private static readonly SemaphoreSlim sendWorkSemaphore = new SemaphoreSlim(1, 1);
    private static readonly SemaphoreSlim sendStatusSemaphore = new SemaphoreSlim(1, 1);

    internal readonly NamedPipeChannel workChannel;
    internal readonly NamedPipeChannel statusChannel;

    public IPC(string baseName = "JalvaRex")
    {
      // Separate channels to avoid deadlock situation
      // Commands like RemoteCancel could otherwise deadlock when the other channel
      // is sending a command and waiting for a response
      workChannel = new NamedPipeChannel(baseName + "_Work");
      statusChannel = new NamedPipeChannel(baseName + "_Status");

      // Both channels feed one handler, so subscribers receive the originating NamedPipeChannel as
      // sender.
      workChannel.CommandReceived += OnCommandReceived;
      statusChannel.CommandReceived += OnCommandReceived;
    }

    public event EventHandler<CommandEventArgs> CommandReceived;

    public async Task<Response> SendCommandAsync(Command command, CancellationToken cancellationToken = default)
    {
      // RemoteGetInfo and RemoteCancel go over the status channel, so a cancel does not queue
      // behind a running work command; every other command uses the work channel.
      if (command.CommandType == CommandType.RemoteGetInfo || command.CommandType == CommandType.RemoteCancel)
      {
        return await SendCommandAsync(command, sendStatusSemaphore, statusChannel, cancellationToken);
      }
      else
      {  
        return await SendCommandAsync(command, sendWorkSemaphore, workChannel, cancellationToken);
      }
    }

    async Task<Response> SendCommandAsync(Command command, SemaphoreSlim semaphore, NamedPipeChannel channel, CancellationToken cancellationToken)
    {
      // Set only after WaitAsync succeeds, so a cancelled wait does not release a slot this call
      // never took.
      var hasSemaphore = false;

      try
      {
        await semaphore.WaitAsync(cancellationToken);
        hasSemaphore = true;

        var data = IPCSerializationHelper.Serialize(command);
        var responseData = await channel.SendCommandAsync(data, cancellationToken);
        return IPCSerializationHelper.Deserialize<Response>(responseData);
      }
      finally
      {
        if (hasSemaphore)
        {
          semaphore.Release();
        }
      }
    }

    public Task ListenForCommandsAsync(CancellationToken cancellationToken = default)
    {
      // Both listeners run at the same time; the returned task ends only after both have stopped,
      // and their exceptions, including cancellation, are swallowed.
      return Task.Run(() =>
      {
        var listenerTasks = new[] { statusChannel.ListenForCommandsAsync(cancellationToken),
          workChannel.ListenForCommandsAsync(cancellationToken) };
        try { listenerTasks[0].Wait(); } catch { }
        try { listenerTasks[1].Wait(); } catch { }
      });
    }

    void OnCommandReceived(object sender, StringCommandEventArgs stringArgs)
    {
      var args = new CommandEventArgs()
      {
        Command = IPCSerializationHelper.Deserialize<Command>(stringArgs.Command),
      };

      CommandReceived?.Invoke(sender, args);

      // If no handler sets Response, the default value (OK false, Data null) is sent back.
      stringArgs.Response = IPCSerializationHelper.Serialize(args.Response);
    }
  }
}
