/*
 * Reply to a command: a success flag plus an optional string payload.
 */
namespace JalvaRex.Interface.DataTypes
{
  public struct Response
  {
    public bool OK { get; set; }

    public string Data { get; set; }
  }
}
