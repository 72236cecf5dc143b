// Stand-in for the maker's viewer control (GS.GUI.Viewer.MemoryViewer): not the real one. A plain
// control that draws the image it is given, scaled by its zoom and shifted by its offset; it has no
// tools of its own.
// Image coordinates are pixels of the image; window coordinates are device-independent units of
// the control. Zoom is window units per image pixel, so 1 shows the image pixel for pixel.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GS.GUI.Viewer.Helpers;

namespace GS.GUI.Viewer
{
  public class MemoryViewer : Control
  {
    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
      nameof(Source), typeof(ImageSource), typeof(MemoryViewer),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
      nameof(Zoom), typeof(float), typeof(MemoryViewer),
      new FrameworkPropertyMetadata(1f, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register(
      nameof(Offset), typeof(PointF), typeof(MemoryViewer),
      new FrameworkPropertyMetadata(PointF.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty ToolModeProperty = DependencyProperty.Register(
      nameof(ToolMode), typeof(ToolModeType), typeof(MemoryViewer),
      new FrameworkPropertyMetadata(ToolModeType.Layout));

    public MemoryViewer()
    {
      Setup = new ViewerSetup(this);
      ClipToBounds = true;
    }

    /// <summary>
    /// The image shown (the engine's memory image); null shows nothing.
    /// </summary>
    public ImageSource Source
    {
      get => (ImageSource)GetValue(SourceProperty);
      set => SetValue(SourceProperty, value);
    }

    /// <summary>
    /// Window units per image pixel.
    /// </summary>
    public float Zoom
    {
      get => (float)GetValue(ZoomProperty);
      set => SetValue(ZoomProperty, value);
    }

    /// <summary>
    /// The point of the image, in image coordinates, shown at the top left corner of the control.
    /// </summary>
    public PointF Offset
    {
      get => (PointF)GetValue(OffsetProperty);
      set => SetValue(OffsetProperty, value);
    }

    /// <summary>
    /// The tool the user works with; the control only keeps it.
    /// </summary>
    public ToolModeType ToolMode
    {
      get => (ToolModeType)GetValue(ToolModeProperty);
      set => SetValue(ToolModeProperty, value);
    }

    public ViewerSetup Setup { get; }

    /// <summary>
    /// The size of the image in image coordinates (pixels for a bitmap).
    /// </summary>
    internal SizeF ImageSize
    {
      get
      {
        switch (Source)
        {
          case null:
            return SizeF.Empty;
          case BitmapSource bitmap:
            return new SizeF(bitmap.PixelWidth, bitmap.PixelHeight);
          default:
            return new SizeF((float)Source.Width, (float)Source.Height);
        }
      }
    }

    /// <summary>
    /// Zooms so that the rectangle (image coordinates) fills the control as far as its aspect
    /// allows, with the rectangle centred.
    /// </summary>
    public void ZoomRectangle(RectangleF rect)
    {
      if (rect.Width <= 0 || rect.Height <= 0 || ActualWidth <= 0 || ActualHeight <= 0)
        return;

      var zoom = (float)Math.Min(ActualWidth / rect.Width, ActualHeight / rect.Height);
      Zoom = zoom;
      Offset = new PointF(
        rect.X + rect.Width / 2 - (float)(ActualWidth / 2 / zoom),
        rect.Y + rect.Height / 2 - (float)(ActualHeight / 2 / zoom));
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      if (Background != null)
        drawingContext.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight));

      var source = Source;
      if (source == null)
        return;

      var size = ImageSize;
      var offset = Offset;
      var zoom = Zoom;
      drawingContext.DrawImage(source, new Rect(-offset.X * zoom, -offset.Y * zoom, size.Width * zoom, size.Height * zoom));
    }
  }
}
