/*
 * Checks the named-pipe command channel end to end: one IPC instance listens with a handler on
 * CommandReceived, a second IPC with the same base name sends, and the Response the handler sets
 * travels back to the sender. A GUID-based name per test keeps runs apart, and a 20-second token
 * bounds every wait. Cancelling that token is what ends ListenForCommandsAsync, so each test
 * cancels and then awaits the listening task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JalvaRex.Interface;
using JalvaRex.Interface.DataTypes;
using Xunit;

namespace JalvaRex.Interface.Tests
{
  public class IPCTests
  {
    /// <summary>
    /// The listen task is started before the send and awaited after cancelling, so the helper
    /// returns only after the listener has stopped.
    /// </summary>
    private static async Task<Response> SendThroughPipes(Command command, EventHandler<CommandEventArgs> handler)
    {
      var baseName = "JalvaRexTest_" + Guid.NewGuid().ToString("N");
      var listener = new IPC(baseName);
      listener.CommandReceived += handler;
      using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));
      var listening = listener.ListenForCommandsAsync(cts.Token);

      var response = await new IPC(baseName).SendCommandAsync(command, cts.Token);

      cts.Cancel();
      await listening;
      return response;
    }

    [Theory]
    [InlineData(CommandType.RemoteSetPreset)]
    [InlineData(CommandType.RemoteGetInfo)]
    public async Task CommandReachesHandlerAndResponseComesBack(CommandType type)
    {
      Command received = default;

      var response = await SendThroughPipes(new Command { CommandType = type, Data = "\"Photo\"" }, (sender, args) =>
      {
        received = args.Command;
        args.Response = new Response { OK = true, Data = "answer to " + args.Command.Data };
      });

      Assert.Equal(type, received.CommandType);
      Assert.Equal("\"Photo\"", received.Data);
      Assert.True(response.OK);
      Assert.Equal("answer to \"Photo\"", response.Data);
    }

    /// <summary>
    /// The scan handler blocks for up to 5 seconds on the cancelled event, which only the
    /// RemoteCancel handler sets, so scanSawCancel is true only if the second command was handled
    /// while the first was still inside its handler.
    /// </summary>
    [Fact]
    public async Task CancelGetsThroughWhileAWorkCommandRuns()
    {
      var baseName = "JalvaRexTest_" + Guid.NewGuid().ToString("N");
      var listener = new IPC(baseName);
      using var scanRunning = new ManualResetEventSlim();
      using var cancelled = new ManualResetEventSlim();
      var scanSawCancel = false;
      listener.CommandReceived += (sender, args) =>
      {
        if (args.Command.CommandType == CommandType.RemoteScan)
        {
          scanRunning.Set();
          scanSawCancel = cancelled.Wait(TimeSpan.FromSeconds(5));
        }
        else
        {
          cancelled.Set();
        }
        args.Response = new Response { OK = true };
      };
      using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));
      var listening = listener.ListenForCommandsAsync(cts.Token);

      var sender = new IPC(baseName);
      var scan = sender.SendCommandAsync(new Command { CommandType = CommandType.RemoteScan, Data = "" }, cts.Token);
      // Waiting for scanRunning makes sure the cancel is sent while the scan handler is running,
      // not before it starts.
      Assert.True(scanRunning.Wait(TimeSpan.FromSeconds(10)));
      var cancel = await sender.SendCommandAsync(new Command { CommandType = CommandType.RemoteCancel, Data = "" }, cts.Token);

      Assert.True(cancel.OK);
      Assert.True((await scan).OK);
      Assert.True(scanSawCancel);
      cts.Cancel();
      await listening;
    }

    /// <summary>
    /// A handler that leaves args.Response unset is expected to yield a response with OK false and
    /// no Data.
    /// </summary>
    [Fact]
    public async Task HandlerWithoutResponseGivesNotOK()
    {
      var response = await SendThroughPipes(new Command { CommandType = CommandType.RemoteScan, Data = "" }, (sender, args) => { });

      Assert.False(response.OK);
      Assert.Null(response.Data);
    }
  }
}
