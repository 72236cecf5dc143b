/*
 * Holds plain flags and enums for the current task and transfer state. It also records which
 * batch, preview, set and delete-set modes are on and which of the scan, print and cancel buttons
 * are enabled.
 */
namespace JalvaRex.Interface.DataTypes
{
  public class ControlStatus
  {
    public enum TaskType
    {
      Other,
      Scan,
      Copy
    }

    public enum StateType
    {
      Passive,
      Importing,
      Exporting
    }

    public TaskType Task { get; set; }

    public StateType State { get; set; }

    public bool BatchSupported { get; set; }
    public bool BatchMode { get; set; }
    public bool PreviewMode { get; set; }
    public bool SetMode { get; set; }

    public bool DeleteSetMode { get; set; }

    public bool ScanButtonEnabled { get; set; }
    public bool PrintButtonEnabled { get; set; }
    public bool CancelButtonEnabled { get; set; }
  }
}
