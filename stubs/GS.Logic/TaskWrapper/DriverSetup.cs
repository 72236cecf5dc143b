// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper): not the real one.
// Which scanner drivers Initialize loads. Only the demo driver has a device in the stand-in.
namespace GS.Logic.TaskWrapper
{
  public class DriverSetup
  {
    public enum Type
    {
      /// <summary>
      /// Loaded, and its first scanner is the one selected at start.
      /// </summary>
      Default,
      Load,
      Disabled
    }

    public Type Demo { get; set; }

    public Type Contex { get; set; }

    public Type Colortrac { get; set; }
  }
}
