/*
 * Checks two rules of the web pages: SessionData.GetReverseIndex and the cancel state of the top
 * panels. Both the centre and the right top panel models compute the cancel state from the same
 * RemoteStatus, and each case expects the same name from both.
 */
using JalvaRex.Interface.DataTypes;
using JalvaRex.WebServer.Pages;
using Xunit;

namespace JalvaRex.WebServer.Tests
{
  public class RulesTests
  {
    [Theory]
    [InlineData(2, 5, 3)]
    [InlineData(0, 5, 0)]
    [InlineData(5, 5, 0)]
    public void ReverseIndexCountsFromTheEnd(int index, int count, int expected)
    {
      // Here the reverse index is count minus index, except that the cases expect 0 both for index
      // 0 and for an index equal to count: 5 - 2 gives 3, but 0 and 5 both give 0.
      Assert.Equal(expected, SessionData.GetReverseIndex(index, count));
    }

    /// <summary>
    /// Passive and Other tasks give Off, and importing gives Scan for both scan and copy tasks. For
    /// a copy task that is exporting, the cases cover preview mode and set mode with and without a
    /// thumbnail session.
    /// </summary>
    [Theory]
    [InlineData(ControlStatus.TaskType.Scan, ControlStatus.StateType.Passive, false, false, null, "Off")]
    [InlineData(ControlStatus.TaskType.Scan, ControlStatus.StateType.Importing, false, false, null, "Scan")]
    [InlineData(ControlStatus.TaskType.Copy, ControlStatus.StateType.Passive, true, true, null, "Off")]
    [InlineData(ControlStatus.TaskType.Copy, ControlStatus.StateType.Importing, true, false, null, "Scan")]
    [InlineData(ControlStatus.TaskType.Copy, ControlStatus.StateType.Exporting, false, false, null, "Scan")]
    [InlineData(ControlStatus.TaskType.Copy, ControlStatus.StateType.Exporting, true, false, "set", "Print")]
    [InlineData(ControlStatus.TaskType.Copy, ControlStatus.StateType.Exporting, false, true, null, "Print")]
    [InlineData(ControlStatus.TaskType.Copy, ControlStatus.StateType.Exporting, false, true, "set", "Scan")]
    [InlineData(ControlStatus.TaskType.Other, ControlStatus.StateType.Importing, false, false, null, "Off")]
    public void BothTopPanelsPickTheSameCancelState(ControlStatus.TaskType task, ControlStatus.StateType state, bool previewMode, bool setMode, string session, string expected)
    {
      var status = new RemoteStatus();
      status.Control = new ControlStatus { Task = task, State = state, PreviewMode = previewMode, SetMode = setMode };
      status.Thumbnails.Session = session;

      Assert.Equal(expected, new _RemoteTopCenterPanelModel { Status = status }.GetCancelState().ToString());
      Assert.Equal(expected, new _RemoteTopRightPanelModel { Status = status }.GetCancelState().ToString());
    }
  }
}
