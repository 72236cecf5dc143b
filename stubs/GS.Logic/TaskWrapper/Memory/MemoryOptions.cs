// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.Memory): not the real one.
// The reader takes Area (in pixels of the image in memory; empty means all of it), then mirrors
// and rotates what it took. The stand-in keeps the image in the process, so cachePath is not written.
using System.Drawing;

namespace GS.Logic.TaskWrapper.Memory
{
  public struct MemoryReaderOptions
  {
    public bool horizontalFlip;
    public float RotateInDegrees;
    public RectangleF Area;
  }

  public struct MemoryWriterOptions
  {
    public string cachePath;
  }
}
