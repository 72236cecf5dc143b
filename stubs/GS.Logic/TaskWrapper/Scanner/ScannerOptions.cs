// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.Scanner): not the real one.
// Sizes and offsets are in 1/1200 inch; a length of 0 asks for the length of the original.
using GS.Logic.TaskWrapper.ImageTransfer;

namespace GS.Logic.TaskWrapper.Scanner
{
  public enum ResolutionMethodType
  {
    Optical,
    Interpolated
  }

  public enum OriginalPositionType
  {
    LeaveOn,
    Eject,
    Rewind
  }

  public enum ManualScanPosition
  {
    ScannerCenter,
    ScanBar
  }

  public enum ScannerCommandType
  {
    Refresh
  }

  public struct ScannerOptions
  {
    public ColorDepthType colorDepth;
    public int Dpi;
    public ResolutionMethodType resolutionMethod;
    public int xOffset;
    public int width;
    public int yOffset;
    public int length;
    public OriginalPositionType originalPosition;
    public int speed;
    public ManualScanPosition manualScanPosition;
  }
}
