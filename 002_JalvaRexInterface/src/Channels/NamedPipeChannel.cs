/*
 * Carries one string command and one string reply per exchange over two named pipes,
 * "<base>_Command" and "<base>_Result". The sender hosts the command pipe and writes to it, then
 * connects to the result pipe and reads the reply. The receiver does the reverse, raising
 * CommandReceived between reading and writing so handlers can fill in the reply. Each exchange
 * opens new pipe instances, so both sides must keep this order for a call to finish.
 */
using JalvaRex.Interface.DataTypes;
using JalvaRex.Interface.ExtensionMethods;
using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace JalvaRex.Interface.Channels
{
  public class NamedPipeChannel
  {
    private readonly string commandPipeName;
    private readonly string resultPipeName;

    public NamedPipeChannel(string baseName)
    {
      commandPipeName = baseName + "_Command";
      resultPipeName = baseName + "_Result";
    }

    public event EventHandler<StringCommandEventArgs> CommandReceived;

    public async Task<string> SendCommandAsync(string command, CancellationToken cancellationToken = default)
    {
      using (var server = new NamedPipeServerStream(commandPipeName))
      {
        await server.WaitForConnectionAsync(cancellationToken);
        await server.WriteStringAsync(command, cancellationToken);
      }

      using (var client = new NamedPipeClientStream(resultPipeName))
      {
        await client.ConnectAsync(cancellationToken);
        return await client.ReadStringAsync(cancellationToken);
      }
    }

    public async Task ListenForCommandsAsync(CancellationToken cancellationToken = default)
    {
      while (!cancellationToken.IsCancellationRequested)
      {
        await ReceiveCommandAsync(cancellationToken);
      }
    }

    internal async Task ReceiveCommandAsync(CancellationToken cancellationToken = default)
    {
      string command;

      using (var client = new NamedPipeClientStream(commandPipeName))
      {
        await client.ConnectAsync(cancellationToken);
        command = await client.ReadStringAsync(cancellationToken);
      }

      using (var server = new NamedPipeServerStream(resultPipeName))
      {
        await server.WaitForConnectionAsync(cancellationToken);
        var args = new StringCommandEventArgs()
        {
          Command = command
        };

        // The result pipe is already connected here, so the sender waits while handlers run; a
        // Response left null travels as null.
        CommandReceived?.Invoke(this, args);

        await server.WriteStringAsync(args.Response, cancellationToken);
      }
    }
  }
}
