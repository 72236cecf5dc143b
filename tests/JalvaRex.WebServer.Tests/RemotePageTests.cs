/*
 * Drives the real web remote's /Remote page over HTTP while a DesktopSide answers on the pipes,
 * and checks the commands each click sends back to the desktop. Status builds the desktop status
 * the page renders, with the same two-entry list for presets, scanners and outputs. Run opens the
 * page, follows the clicks in order and returns what the desktop recorded. The WebRemote fixture
 * is shared through the Pipes collection. Each test creates its own DesktopSide and Browser and
 * disposes them when it ends, because the pipe name is fixed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JalvaRex.Interface.DataTypes;
using Xunit;

namespace JalvaRex.WebServer.Tests
{
  /// <summary>
  /// The /Remote page of the real web remote, with the test playing the desktop on the pipes.
  /// </summary>
  [Collection("Pipes")]
  public class RemotePageTests
  {
    private readonly WebRemote remote;

    public RemotePageTests(WebRemote remote)
    {
      this.remote = remote;
    }

    /// <summary>
    /// The thumbnails argument is the session folder, and null means there is no session.
    /// </summary>
    private static RemoteStatus Status(ControlStatus control, string thumbnails = null)
    {
      var status = new RemoteStatus { Control = control };
      // All three settings lists share one list instance, so the drop-down tests can pick "Line
      // art" from any of them.
      status.Settings.PresetList = status.Settings.ScannerList = status.Settings.OutputList = new List<string> { "Photo", "Line art" };
      status.Thumbnails.Session = thumbnails;
      return status;
    }

    /// <summary> Opens /Remote, follows the clicks in turn and returns the commands the desktop received. </summary>
    private async Task<List<Command>> Run(RemoteStatus status, params (string Handler, string Text)[] clicks)
    {
      // Disposing asynchronously cancels and awaits the pipe listener before the next test creates
      // its own.
      await using var desktop = new DesktopSide(status);
      using var browser = new Browser();

      await browser.Open(new System.Uri(remote.BaseUri, "Remote"));
      foreach (var click in clicks)
      {
        await browser.Click(click.Handler, click.Text);
      }
      return desktop.Commands.ToList();
    }

    /// <summary>
    /// Command data is sent serialized, so expected strings go through the same serializer before
    /// they are compared.
    /// </summary>
    private static string Json(string text) => Interface.Helpers.IPCSerializationHelper.Serialize(text);

    [Fact]
    public async Task RootShowsTheDesktopStatusBeforeAnyScan()
    {
      var status = Status(new ControlStatus { Task = ControlStatus.TaskType.Copy, ScanButtonEnabled = true });
      status.Settings.Preset = "Photo*";
      status.Settings.Scanner = "Demo scanner";
      status.Settings.SettingLabels = new List<string> { "Scanner group", "Resolution" };
      // A null value marks a group heading row, which is rendered as a th spanning both columns,
      // as the assertion below expects.
      status.Settings.SettingValues = new List<string> { null, "300 dpi" };

      await using var desktop = new DesktopSide(status);
      using var browser = new Browser();
      await browser.Open(remote.BaseUri);

      // Opening the root is expected to redirect to /Remote, and Uri is taken from the final
      // request.
      Assert.Equal("/Remote", browser.Uri.AbsolutePath);
      Assert.Contains("Photo*", browser.Text);
      Assert.Contains("Demo scanner", browser.Text);
      Assert.Contains("<th class=\"settings_group\" colspan=\"2\">Scanner group</th>", browser.Html);
      Assert.Contains("<td class=\"settings_label\">Resolution</td><td class=\"settings_value\">300 dpi</td>", browser.Html);
      Assert.Single(browser.Links("ActionScanClicked"));
      // No session has thumbnails, so there is no main image link. Showing the page sends no
      // recorded command, because DesktopSide does not record RemoteGetInfo.
      Assert.Empty(browser.Links("ImageMainClicked"));
      Assert.Empty(desktop.Commands);
    }

    /// <summary> The page reloads when the polled status differs, so the status carries the thumbnails. </summary>
    [Fact]
    public async Task StatusPollCarriesTheThumbnails()
    {
      string folder = remote.MakeThumbnails(1);
      await using var desktop = new DesktopSide(Status(new ControlStatus(), folder));
      using var browser = new Browser();

      // The desktop sends only the session folder. The expected item, with its file path and its
      // name without the thumbnail suffix, is filled in by the server from the files in that
      // folder.
      await browser.Open(new System.Uri(remote.BaseUri, "v1/RemoteStatus/GetRemoteStatus"));

      var status = Interface.Helpers.IPCSerializationHelper.Deserialize<RemoteStatus>(browser.Html);
      var thumbnail = Assert.Single(status.Thumbnails.Items);
      Assert.Equal(Path.Combine(folder, "1.tif.thumb.jpg"), thumbnail.FilePath);
      Assert.Equal("1.tif", thumbnail.Filename);
    }

    [Theory]
    [InlineData("ModeBatchClicked", CommandType.RemoteSetBatchMode, "true")]
    [InlineData("ModePreviewClicked", CommandType.RemoteSetPreviewMode, "false")]
    [InlineData("ModeSetClicked", CommandType.RemoteSetSetMode, "true")]
    public async Task ModeSwitchSendsTheOppositeOfItsMode(string handler, CommandType expected, string data)
    {
      // With PreviewMode true and the other modes false, each switch sends the opposite of its
      // current state: batch and set send true, and preview sends false.
      var commands = await Run(Status(new ControlStatus { Task = ControlStatus.TaskType.Copy, BatchSupported = true, PreviewMode = true }), (handler, null));

      var command = Assert.Single(commands);
      Assert.Equal(expected, command.CommandType);
      Assert.Equal(data, command.Data);
    }

    [Theory]
    [InlineData(ControlStatus.TaskType.Scan, ControlStatus.StateType.Passive, "ActionScanClicked", CommandType.RemoteScan)]
    [InlineData(ControlStatus.TaskType.Copy, ControlStatus.StateType.Passive, "ActionPrintClicked", CommandType.RemotePrint)]
    [InlineData(ControlStatus.TaskType.Scan, ControlStatus.StateType.Importing, "ActionStopClicked", CommandType.RemoteCancel)]
    [InlineData(ControlStatus.TaskType.Copy, ControlStatus.StateType.Exporting, "ActionStopClicked", CommandType.RemoteCancel)]
    public async Task ActionButtonSendsItsCommand(ControlStatus.TaskType task, ControlStatus.StateType state, string handler, CommandType expected)
    {
      var control = new ControlStatus { Task = task, State = state, PreviewMode = true, ScanButtonEnabled = true, PrintButtonEnabled = true };

      var command = Assert.Single(await Run(Status(control), (handler, null)));

      Assert.Equal(expected, command.CommandType);
      // Action commands carry the serialized empty string as their data.
      Assert.Equal(Json(""), command.Data);
    }

    [Theory]
    [InlineData("SettingPresetClicked", "SettingPresetSelected", CommandType.RemoteSetPreset)]
    [InlineData("SettingScannerClicked", "SettingScannerSelected", CommandType.RemoteSetScanner)]
    [InlineData("SettingOutputClicked", "SettingOutputSelected", CommandType.RemoteSetOutput)]
    public async Task DropDownEntrySendsItsName(string clicked, string selected, CommandType expected)
    {
      // The first click opens the drop-down, and the second picks the entry by its link text.
      var commands = await Run(Status(new ControlStatus()), (clicked, null), (selected, "Line art"));

      var command = Assert.Single(commands);
      Assert.Equal(expected, command.CommandType);
      Assert.Equal(Json("Line art"), command.Data);
    }

    /// <summary>
    /// A print task in set mode shows the history (newest first), where page 2 of 3 is picked
    /// first; a scan task offers only Rescan for its first (newest) image.
    /// </summary>
    [Theory]
    [InlineData(ControlStatus.TaskType.Copy, "Delete", CommandType.RemoteDelete)]
    [InlineData(ControlStatus.TaskType.Copy, "Rescan", CommandType.RemoteRescan)]
    [InlineData(ControlStatus.TaskType.Copy, "Cancel", null)]
    [InlineData(ControlStatus.TaskType.Scan, "Rescan", CommandType.RemoteRescan)]
    public async Task ImageDialogButtonSendsItsCommandWithThePath(ControlStatus.TaskType task, string button, CommandType? expected)
    {
      string folder = remote.MakeThumbnails(3);
      bool print = task == ControlStatus.TaskType.Copy;
      var status = Status(new ControlStatus { Task = task, SetMode = print }, folder);

      await using var desktop = new DesktopSide(status);
      using var browser = new Browser();
      await browser.Open(new System.Uri(remote.BaseUri, "Remote"));
      if (print)
      {
        var history = browser.Links("ImageHistoryClicked");
        Assert.Equal(3, history.Count);
        // History links are listed newest first, so the second of three is page 2.
        await browser.Open(new System.Uri(browser.Uri, history[1].Href));
      }
      await browser.Click("ImageMainClicked");

      var buttons = browser.Links("MessageCustomButtonClicked").Select(link => link.Text);
      Assert.Equal(print ? new[] { "Delete", "Rescan", "Cancel" } : new[] { "Rescan", "Cancel" }, buttons);
      await browser.Click("MessageCustomButtonClicked", button);

      if (expected == null)
      {
        Assert.Empty(desktop.Commands);
        return;
      }
      var command = Assert.Single(desktop.Commands);
      Assert.Equal(expected, command.CommandType);
      // The command carries the serialized path of the chosen thumbnail: page 2 from the history,
      // or page 3, the newest, in a scan task.
      Assert.Equal(Json(Path.Combine(folder, (print ? 2 : 3) + ".tif.thumb.jpg")), command.Data);
      // After the button is clicked, the image dialog's buttons are gone from the page.
      Assert.Empty(browser.Links("MessageCustomButtonClicked"));
    }

    [Theory]
    [InlineData("Delete", true)]
    [InlineData("Keep", false)]
    public async Task DeleteSetSendsOnlyOnItsDeleteButton(string button, bool sent)
    {
      var status = Status(new ControlStatus { Task = ControlStatus.TaskType.Copy, SetMode = true, DeleteSetMode = true }, remote.MakeThumbnails(1));

      // The delete-set dialog sends RemoteDeleteSet only for its Delete button, and any other
      // button sends nothing.
      var commands = await Run(status, ("ModeDeleteSetClicked", null), ("MessageCustomButtonClicked", button));

      Assert.Equal(sent ? new[] { CommandType.RemoteDeleteSet } : new CommandType[0], commands.Select(command => command.CommandType));
    }

    [Fact]
    public async Task DesktopMessageButtonSendsItsIndex()
    {
      var status = Status(new ControlStatus());
      status.Message = new MessageStatus { HasMessage = true, Title = "Paper jam", TextSections = new List<string> { "Open the cover." }, Buttons = new List<string> { "Retry", "Abort" } };

      var commands = await Run(status, ("MessageCustomButtonClicked", "Abort"));

      var command = Assert.Single(commands);
      Assert.Equal(CommandType.RemoteMessageClicked, command.CommandType);
      // The desktop message button sends its zero-based index, so "Abort", the second of "Retry"
      // and "Abort", sends "1".
      Assert.Equal("1", command.Data);
    }
  }
}
