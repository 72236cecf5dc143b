using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using JalvaRex.Interface;
using JalvaRex.Interface.DataTypes;
using JalvaRex.Interface.Helpers;
using JalvaRex.WebServer.Utilities;
using Xunit;

namespace JalvaRex.WebServer.Tests
{
  /// <summary>
  /// The pipe names are fixed ("JalvaRex"), so every test that uses them runs in this one
  /// collection, never in parallel.
  /// </summary>
  [CollectionDefinition("Pipes", DisableParallelization = true)]
  public class PipesCollection : ICollectionFixture<WebRemote>
  {
  }

  /// <summary>
  /// The real web remote on 127.0.0.1 and a free port, with its data and temp folders in a
  /// folder of its own.
  /// </summary>
  public sealed class WebRemote : IDisposable
  {
    private readonly IWebHost host;
    private readonly string root = Path.Combine(Path.GetTempPath(), "JalvaRexWebTests_" + Guid.NewGuid().ToString("N"));

    public Uri BaseUri { get; }

    public WebRemote()
    {
      Defines.DataPath = Path.Combine(root, "Remote");
      Defines.TempPath = ThumbnailHelper.FilePath = Path.Combine(root, "Temp");
      Directory.CreateDirectory(Defines.DataPath);
      Directory.CreateDirectory(Defines.TempPath);

      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();

      BaseUri = new Uri($"http://127.0.0.1:{port}/");
      host = Program.BuildWebHost(new string[0], new[] { $"http://127.0.0.1:{port}" });
      host.Start();
    }

    /// <summary> A folder of thumbnails named as the desktop writes them, pages 1 to count. </summary>
    public string MakeThumbnails(int count)
    {
      var folder = Directory.CreateDirectory(Path.Combine(Defines.TempPath, Guid.NewGuid().ToString("N"))).FullName;
      for (int page = 1; page <= count; page++)
      {
        File.WriteAllBytes(Path.Combine(folder, page + ".tif.thumb.jpg"), new byte[] { 1, 2, 3 });
      }
      return folder;
    }

    public void Dispose()
    {
      host.StopAsync(TimeSpan.FromSeconds(5)).Wait();
      host.Dispose();
      Directory.Delete(root, true);
    }
  }

  /// <summary>
  /// Plays the desktop's side of the pipes: answers RemoteGetInfo with the given status and
  /// records every other command.
  /// </summary>
  public sealed class DesktopSide : IAsyncDisposable
  {
    private readonly CancellationTokenSource cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(60));
    private readonly Task listening;

    public ConcurrentQueue<Command> Commands { get; } = new ConcurrentQueue<Command>();

    public DesktopSide(RemoteStatus status)
    {
      var ipc = new IPC("JalvaRex");
      ipc.CommandReceived += (sender, args) =>
      {
        if (args.Command.CommandType == CommandType.RemoteGetInfo)
        {
          args.Response = new Response { OK = true, Data = IPCSerializationHelper.Serialize(status) };
          return;
        }
        Commands.Enqueue(args.Command);
        args.Response = new Response { OK = true };
      };
      listening = ipc.ListenForCommandsAsync(cancellation.Token);
    }

    public async ValueTask DisposeAsync()
    {
      cancellation.Cancel();
      await listening;
    }
  }

  /// <summary> A browser of the remote: keeps the session cookie and follows the page's links. </summary>
  public sealed class Browser : IDisposable
  {
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromSeconds(15) };

    public Uri Uri { get; private set; }
    public string Html { get; private set; }

    /// <summary> The page's text with tags removed and entities decoded. </summary>
    public string Text => WebUtility.HtmlDecode(Regex.Replace(Html, "<[^>]*>", " "));

    public async Task Open(Uri uri)
    {
      var response = await client.GetAsync(uri);
      response.EnsureSuccessStatusCode();
      Uri = response.RequestMessage.RequestUri;
      Html = await response.Content.ReadAsStringAsync();
    }

    /// <summary> The page's links (href and text) whose href names the handler. </summary>
    public List<(string Href, string Text)> Links(string handler) =>
      Regex.Matches(Html, "<a [^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline)
           .Select(m => (Href: WebUtility.HtmlDecode(m.Groups[1].Value), Text: WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]*>", "")).Trim()))
           .Where(link => link.Href.Contains("handler=" + handler))
           .ToList();

    /// <summary> Follows the link of the handler, the one with the given text when several share it. </summary>
    public Task Click(string handler, string text = null) =>
      Open(new Uri(Uri, Links(handler).Single(link => text == null || link.Text == text).Href));

    public void Dispose() => client.Dispose();
  }
}
