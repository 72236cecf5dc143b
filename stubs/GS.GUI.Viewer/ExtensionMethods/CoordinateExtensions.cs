// Stand-in for the maker's viewer extension methods (GS.GUI.Viewer.ExtensionMethods): not the
// real one.
using System.Drawing;

namespace GS.GUI.Viewer.ExtensionMethods
{
  public static class CoordinateExtensions
  {
    /// <summary>
    /// Converts a size in window units to image units at the viewer's zoom.
    /// </summary>
    public static SizeF Window2ImageCoordinates(this SizeF size, ViewerSizes sizes)
    {
      return new SizeF(size.Width / sizes.Zoom, size.Height / sizes.Zoom);
    }

    /// <summary>
    /// Converts a point of the control (window units) to the point of the image shown there.
    /// </summary>
    public static PointF Window2ImageCoordinates(this PointF point, ViewerSizes sizes)
    {
      return new PointF(sizes.Offset.X + point.X / sizes.Zoom, sizes.Offset.Y + point.Y / sizes.Zoom);
    }

    /// <summary>
    /// Converts a point of the image to the point of the control (window units) where it is shown.
    /// </summary>
    public static PointF Image2WindowCoordinates(this PointF point, ViewerSizes sizes)
    {
      return new PointF((point.X - sizes.Offset.X) * sizes.Zoom, (point.Y - sizes.Offset.Y) * sizes.Zoom);
    }

    /// <summary>
    /// The rectangle grown by the size on every side (shrunk if the size is negative).
    /// </summary>
    public static RectangleF AddInflate(this RectangleF rect, SizeF size)
    {
      return RectangleF.Inflate(rect, size.Width, size.Height);
    }
  }
}
