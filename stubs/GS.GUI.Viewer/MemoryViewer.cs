// Stand-in for the maker's viewer control (GS.GUI.Viewer.MemoryViewer): not the real one. A plain
// control that draws the image it is given, scaled by its zoom and shifted by its offset. In a tool
// mode (any mode but Layout) a mouse drag draws a frame (CropManipulation) or a line (the other
// modes) over the image, which the control keeps in image coordinates; it changes no image itself.
// Image coordinates are pixels of the image; window coordinates are device-independent units of
// the control. Zoom is window units per image pixel, so 1 shows the image pixel for pixel.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GS.GUI.Viewer.ExtensionMethods;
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
      new FrameworkPropertyMetadata(ToolModeType.Layout, (d, e) => ((MemoryViewer)d).Drawing = null));

    private (PointF Start, PointF End)? drawing;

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
    /// The tool the user works with; a new one clears the drawing.
    /// </summary>
    public ToolModeType ToolMode
    {
      get => (ToolModeType)GetValue(ToolModeProperty);
      set => SetValue(ToolModeProperty, value);
    }

    public ViewerSetup Setup { get; }

    /// <summary>
    /// What the mouse drew in the tool mode, from where the drag began to where it is now, in image
    /// coordinates; null when nothing is drawn.
    /// </summary>
    public (PointF Start, PointF End)? Drawing
    {
      get => drawing;
      set
      {
        drawing = value;
        InvalidateVisual();
      }
    }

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

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonDown(e);
      if (ToolMode == ToolModeType.Layout || Source == null)
        return;

      PointF point = ImagePoint(e);
      Drawing = (point, point);
      CaptureMouse();
      e.Handled = true;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (IsMouseCaptured && drawing.HasValue)
        Drawing = (drawing.Value.Start, ImagePoint(e));
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonUp(e);
      ReleaseMouseCapture();
    }

    private PointF ImagePoint(MouseEventArgs e)
    {
      System.Windows.Point point = e.GetPosition(this);
      return new PointF((float)point.X, (float)point.Y).Window2ImageCoordinates(Setup.Sizes);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      // A transparent background still takes the mouse where no image is.
      drawingContext.DrawRectangle(Background ?? System.Windows.Media.Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));

      var source = Source;
      if (source == null)
        return;

      var size = ImageSize;
      var offset = Offset;
      var zoom = Zoom;
      drawingContext.DrawImage(source, new Rect(-offset.X * zoom, -offset.Y * zoom, size.Width * zoom, size.Height * zoom));
      if (drawing.HasValue)
      {
        PointF start = drawing.Value.Start.Image2WindowCoordinates(Setup.Sizes);
        PointF end = drawing.Value.End.Image2WindowCoordinates(Setup.Sizes);
        var pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 1);
        var from = new System.Windows.Point(start.X, start.Y);
        var to = new System.Windows.Point(end.X, end.Y);
        if (ToolMode == ToolModeType.CropManipulation)
          drawingContext.DrawRectangle(null, pen, new Rect(from, to));
        else
          drawingContext.DrawLine(pen, from, to);
      }
    }
  }
}
