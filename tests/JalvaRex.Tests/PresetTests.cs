/*
 * Checks presets. A custom preset written by SerializeCustom is read back by a new Presets
 * instance, then renamed and removed by name. EqualsPresetParameters ignores the scanner profile
 * name while the profile is automatic, and Clone keeps the printer margin flag.
 */
using System.Linq;
using JalvaRex.DataTypes;
using JalvaRex.Settings;
using JalvaRex.State;
using Xunit;

namespace JalvaRex.Tests
{
  public class PresetTests
  {
    [Fact]
    public void CustomPresetIsSavedRenamedAndRemoved()
    {
      var preset = TaskSettings.Default;
      preset.ResolutionInPreset = true;
      preset.Scan.Resolution = 400;
      preset.Image.ColorMode = ColorMode.Grayscale;
      preset.SerializeCustom("Test preset");
      var presets = new Presets();

      var loaded = presets.GetCustomPresets().Single(x => x.PresetName == "Test preset");
      Assert.Equal(400, loaded.Scan.Resolution);
      Assert.Equal(ColorMode.Grayscale, loaded.Image.ColorMode);

      presets.RenameCustom("Test preset", "Renamed");
      Assert.Equal(new[] { "Renamed" }, presets.GetCustomPresets().Select(x => x.PresetName));

      presets.RemoveCustom(new() { "Renamed" });
      // Removing the only custom preset leaves the list empty, which relies on no other custom
      // preset existing in the user folder.
      Assert.Empty(presets.GetCustomPresets());
    }

    [Fact]
    public void ScannerProfileCountsOnlyWhenItIsChosenByHand()
    {
      var preset = ColorManagementSettings.Default;
      preset.AutoScannerProfile = false;
      preset.ScannerProfile = "Preset.icc";
      var current = (ColorManagementSettings)preset.Clone();
      current.ScannerProfile = "Other.icc";

      Assert.False(current.EqualsPresetParameters(preset));

      // Once both sides switch to automatic, the differing profile names no longer count.
      current.AutoScannerProfile = preset.AutoScannerProfile = true;
      Assert.True(current.EqualsPresetParameters(preset));
    }

    [Fact]
    public void PresetCloneKeepsThePrinterMargins()
    {
      var preset = TaskSettings.Default;
      preset.Printer.CompensateForMargins = true;

      Assert.True(((TaskSettings)preset.Clone()).Printer.CompensateForMargins);
    }
  }
}
