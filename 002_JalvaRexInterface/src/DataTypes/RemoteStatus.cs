/*
 * Groups control, settings, message and thumbnail status; each part starts as a new instance.
 */
namespace JalvaRex.Interface.DataTypes
{
  public class RemoteStatus
  {
    public ControlStatus Control { get; set; } = new ControlStatus();
    public SettingsStatus Settings { get; set; } = new SettingsStatus();
    public MessageStatus Message { get; set; } = new MessageStatus();
    public ThumbnailStatus Thumbnails { get; set; } = new ThumbnailStatus();
  }
}
