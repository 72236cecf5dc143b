/*
 * Checks how ScanSettings fills the engine's ScannerOptions from the settings and a ScannerInfo,
 * how the scanner list is read from an initialized demo engine, and how ParseScannerModel maps
 * product names to models. The shared ScannerInterface is built on an uninitialized ManagedTask
 * and is only passed to FillSourceOptions.
 */
using System.Threading.Tasks;
using GS.Logic.TaskWrapper;
using GS.Logic.TaskWrapper.Scanner;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.PropertyInterface;
using JalvaRex.Settings;
using JalvaRex.State;
using Xunit;

namespace JalvaRex.Tests
{
  public class ScannerOptionsTests
  {
    private static readonly ScannerInterface scanner = new ScannerInterface(new ManagedTask(), new Events(), null, true);

    [Fact]
    public void ManualSizeAndBatchGoToTheScanner()
    {
      var settings = new ScanSettings { Resolution = 300, Quality = 2, AutoWidth = false, Width = 12000, AutoLength = true, YOffset = 600, Batch = true };
      var options = new ScannerOptions();

      settings.FillSourceOptions(ref options, new ScannerInfo { DetectedXOffset = 5, DetectedWidth = 7 }, scanner);

      Assert.Equal(300, options.Dpi);
      // Quality 2 maps to speed 50 here, while quality 1 in the next test maps to speed 100.
      Assert.Equal(50, options.speed);
      // With a manual width, the detected offset and width are ignored, giving xOffset 0 and width
      // 12000. AutoLength gives length 0, while YOffset 600 is kept.
      Assert.Equal((0, 12000, 600, 0), (options.xOffset, options.width, options.yOffset, options.length));
      // Batch scanning is expected to leave the original on the scanner.
      Assert.Equal(OriginalPositionType.LeaveOn, options.originalPosition);
    }

    [Theory]
    [InlineData(true, 0, 43200)]
    [InlineData(false, 120, 9600)]
    public void AutoWidthTakesTheDetectedAreaOrTheDemoScannersFullWidth(bool demo, int xOffset, int width)
    {
      var settings = new ScanSettings { AutoWidth = true, AutoLength = false, Length = 2400, Quality = 1 };
      var options = new ScannerOptions();

      settings.FillSourceOptions(ref options, new ScannerInfo { DemoScanner = demo, MaxWidth = 43200, DetectedXOffset = 120, DetectedWidth = 9600 }, scanner);

      // A demo scanner takes the full width of 43200 from offset 0, while a real one takes the
      // detected offset of 120 and width of 9600.
      Assert.Equal((xOffset, width, 2400), (options.xOffset, options.width, options.length));
      Assert.Equal(100, options.speed);
    }

    [Fact]
    public async Task TheEnginesDemoScannerIsListedFirst()
    {
      var task = new ManagedTask();
      await task.Initialize(System.IO.Path.GetTempPath(), new DriverSetup { Demo = DriverSetup.Type.Default }, null);
      var demo = new ScannerInterface(task, new Events(), null, true);

      await demo.Update();

      Assert.NotEmpty(demo.ScannerList.Hardcoded);
      Assert.Equal(ScannerModel.Demo, demo.ScannerList.Hardcoded[0].ParseScannerModel());
      Assert.Equal(ScannerModel.Demo, demo.Model);
      Assert.True(demo.HasScanner);
    }

    [Theory]
    [InlineData("SmartLF SC 36 Xpress", ScannerModel.SCExpress)]
    [InlineData("SmartLF SG 44", ScannerModel.SG)]
    [InlineData("sc mfp 25", ScannerModel.SCMfp)]
    [InlineData("Demo Scanner", ScannerModel.Demo)]
    [InlineData("Other 42", ScannerModel.Unsupported)]
    [InlineData(null, ScannerModel.Unsupported)]
    public void ScannerModelIsParsedFromTheName(string name, ScannerModel model)
    {
      // The cases cover null, unknown names and case differences, so "sc mfp 25" still parses.
      Assert.Equal(model, name.ParseScannerModel());
    }
  }
}
