// Stand-in for the maker's viewer tool modes (GS.GUI.Viewer.Helpers): not the real one.
namespace GS.GUI.Viewer.Helpers
{
  public enum ToolModeType
  {
    Eraser,
    Layout,
    Select,
    Zoom,
    CropManipulation,
    OutsideCropManipulation
  }
}
