/*
 * Checks how ImageSettings fills the engine's option structures for the memory reader, the scanner
 * source and the scale and fit filters, and how viewer actions change the settings. Each test
 * starts from ImageSettings.Default. CropToFrame and AlignToLine are checked through the Crop and
 * Alignment they leave behind.
 */
using System.Drawing;
using GS.Logic.TaskWrapper.Filter;
using GS.Logic.TaskWrapper.ImageTransfer;
using GS.Logic.TaskWrapper.Memory;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.Settings;
using Xunit;

namespace JalvaRex.Tests
{
  public class ImageOptionsTests
  {
    [Fact]
    public void RotationInDegreesPlusAlignmentMirrorAndCropGoToMemory()
    {
      var settings = ImageSettings.Default;
      settings.Rotation = Rotation.Half;
      settings.Alignment = 2;
      settings.Mirror = true;
      settings.Crop = new RectangleF(10, 20, 300, 400);
      var options = new MemoryReaderOptions();

      settings.FillMemoryOptions(ref options);

      // A half turn of 180 degrees plus the alignment of 2 gives the expected 182.
      Assert.Equal(182, options.RotateInDegrees);
      Assert.True(options.horizontalFlip);
      Assert.Equal(settings.Crop, options.Area);
    }

    /// <summary>
    /// The filters (FillFilterOptions) read the palette's WPF colours, so they are not run here.
    /// </summary>
    [Theory]
    [InlineData(ColorMode.ColorIndexed, ColorDepthType.Bgr32)]
    [InlineData(ColorMode.Grayscale, ColorDepthType.Gray8)]
    public void ScannerScansColourModesInColourAndTheRestInGray(ColorMode mode, ColorDepthType depth)
    {
      var settings = ImageSettings.Default;
      settings.ColorMode = mode;
      var options = new GS.Logic.TaskWrapper.Scanner.ScannerOptions();

      settings.FillSourceOptions(ref options);

      Assert.Equal(depth, options.colorDepth);
    }

    [Fact]
    public void InvertInAThresholdModeDiffersFromThePreset()
    {
      var preset = ImageSettings.Default;
      preset.ColorMode = ColorMode.BwThreshold;
      var current = (ImageSettings)preset.Clone();
      current.Invert = !preset.Invert;

      Assert.False(current.EqualsPresetParameters(preset));
    }

    [Fact]
    public void ScaleBySizeFitsTheCropInTheBox()
    {
      var settings = ImageSettings.Default;
      settings.Scale = ScaleType.Size;
      settings.ScaleWidth = 12000;
      settings.ScaleLength = 2400;
      settings.Crop = new RectangleF(0, 0, 6000, 3000);
      var options = new FilterCollectionOptions();

      settings.FillScaleOptions(300, ref options);

      // The expected fit box of 3000 x 600 is the 12000 x 2400 box at 300 dpi in 1/1200-inch
      // units, with each side divided by 4.
      Assert.Equal(0.2, options.scaleOptions.Factor, 6);
      Assert.Equal((3000, 600), (options.fitOptions.width, options.fitOptions.length));

      settings.Scale = ScaleType.Percentage;
      settings.ScalePercentage = 50;
      // The same options object is refilled here, so this also checks that a percentage replaces
      // the earlier size-based factor: 50 percent gives 0.5.
      settings.FillScaleOptions(300, ref options);

      Assert.Equal(0.5, options.scaleOptions.Factor, 6);
    }

    /// <summary>
    /// The memory reader mirrors, then turns the 100 x 50 image a quarter clockwise: the top left
    /// of what the viewer shows is the bottom right of the image in memory.
    /// </summary>
    [Fact]
    public void FrameOnTheTurnedMirroredImageCropsTheImageInMemory()
    {
      var settings = ImageSettings.Default;
      settings.Rotation = Rotation.Right;
      settings.Mirror = true;

      // Clipped to the 50 x 100 view, the frame becomes 10 x 20, which the quarter turn makes 20 x
      // 10 in memory, placed in the bottom right corner at (80, 40).
      Assert.True(settings.CropToFrame(new RectangleF(-5, 0, 15, 20), new Size(100, 50)));
      Assert.Equal(new RectangleF(80, 40, 20, 10), settings.Crop);

      // A frame that lies wholly outside the 50-wide view gives false and leaves Crop unchanged.
      Assert.False(settings.CropToFrame(new RectangleF(60, 0, 10, 10), new Size(100, 50)));
      Assert.Equal(new RectangleF(80, 40, 20, 10), settings.Crop);

      // Turned a quarter and aligned by 6 degrees, a frame around a wide block keeps it whole.
      settings.Mirror = false;
      settings.Alignment = 6;
      Assert.True(settings.CropToFrame(new RectangleF(233, 268, 46, 72), new Size(400, 300)));
      Assert.True(settings.Crop.Contains(new RectangleF(250, 40, 60, 30)));
    }

    [Fact]
    public void LineAlongAnEdgeTurnsItLevelOrUpright()
    {
      var settings = ImageSettings.Default;
      settings.Alignment = 1;

      // The line rises 5 over 100, and atan(0.05) is about 2.862 degrees, so the alignment of 1 is
      // reduced by that much to level the line.
      settings.AlignToLine(new PointF(0, 0), new PointF(100, 5));
      Assert.Equal(1 - 2.862f, settings.Alignment, 3);

      // This near-upright line leans 3 over 100, and atan(0.03) is about 1.718 degrees, which is
      // taken off again to stand the line upright.
      settings.AlignToLine(new PointF(0, 100), new PointF(3, 0));
      Assert.Equal(1 - 2.862f - 1.718f, settings.Alignment, 2);
    }
  }
}
