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
    [InlineData(ColorMode.BwAdaptive2012, ColorDepthType.Gray8)]
    public void ScannerScansColourModesInColourAndTheRestInGray(ColorMode mode, ColorDepthType depth)
    {
      var settings = ImageSettings.Default;
      settings.ColorMode = mode;
      var options = new GS.Logic.TaskWrapper.Scanner.ScannerOptions();

      settings.FillSourceOptions(ref options);

      Assert.Equal(depth, options.colorDepth);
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

      Assert.Equal(0.2, options.scaleOptions.Factor, 6);
      Assert.Equal((3000, 600), (options.fitOptions.width, options.fitOptions.length));

      settings.Scale = ScaleType.Percentage;
      settings.ScalePercentage = 50;
      settings.FillScaleOptions(300, ref options);

      Assert.Equal(0.5, options.scaleOptions.Factor, 6);
    }
  }
}
