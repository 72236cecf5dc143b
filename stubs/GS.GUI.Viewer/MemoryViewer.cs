// Stand-in for the maker's viewer control: not the real one.
using System.Windows.Controls;

namespace GS.GUI.Viewer
{
  public class MemoryViewer : Control
  {
  }
}
