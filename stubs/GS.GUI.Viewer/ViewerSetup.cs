// Stand-in for the maker's viewer setup (GS.GUI.Viewer): not the real one. Gives the sizes that
// convert between window and image coordinates of a MemoryViewer.
using System.Drawing;

namespace GS.GUI.Viewer
{
  public class ViewerSetup
  {
    private readonly MemoryViewer viewer;

    internal ViewerSetup(MemoryViewer viewer)
    {
      this.viewer = viewer;
    }

    /// <summary>
    /// The viewer's sizes as they are now.
    /// </summary>
    public ViewerSizes Sizes => new ViewerSizes(
      new SizeF((float)viewer.ActualWidth, (float)viewer.ActualHeight), viewer.ImageSize, viewer.Zoom, viewer.Offset);
  }

  public class ViewerSizes
  {
    public ViewerSizes(SizeF window, SizeF image, float zoom, PointF offset)
    {
      Window = window;
      Image = image;
      Zoom = zoom;
      Offset = offset;
    }

    /// <summary>
    /// The size of the control in window coordinates.
    /// </summary>
    public SizeF Window { get; }

    /// <summary>
    /// The size of the image in image coordinates.
    /// </summary>
    public SizeF Image { get; }

    /// <summary>
    /// Window units per image pixel.
    /// </summary>
    public float Zoom { get; }

    /// <summary>
    /// The image point shown at the top left corner of the control.
    /// </summary>
    public PointF Offset { get; }
  }
}
