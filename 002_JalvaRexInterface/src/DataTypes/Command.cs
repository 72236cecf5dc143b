namespace JalvaRex.Interface.DataTypes
{
  /// <summary>
  /// Commands are typically implemented from Web to JalvaRex
  /// Commands starting with "Remote" supports this model
  /// Some commands from Web to JalvaRex is just using a prefix (like NotifyRestart)
  /// </summary>
  public enum CommandType
  {
    /// <summary>
    /// Sent as its numeric value in JSON, so members must not be reordered or inserted before
    /// existing ones.
    /// </summary>
    Unknown,
    RemoteGetInfo,
    RemoteSetPreset,
    RemoteSetBatchMode,
    RemoteSetPreviewMode,
    RemoteSetSetMode,
    RemoteScan,
    RemotePrint,
    RemoteCancel,
    RemoteDelete,
    RemoteDeleteSet,
    RemoteRescan,
    RemoteMessageClicked,
    RemoteSetScanner,
    RemoteSetOutput,
  }

  /// <summary>
  /// Structure containing operation and name of the preset
  /// </summary>
  public struct FavoritePresetOptions
  {
    public enum OperationType
    {
      Add,
      Remove,
    }

    public OperationType Operation;
    public string Preset;
  }

  public struct Command
  {
    public CommandType CommandType { get; set; }

    /// <summary>
    /// Command-specific payload as a string; its format depends on CommandType.
    /// </summary>
    public string Data { get; set; }
  }
}
