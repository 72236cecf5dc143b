/*
 * Checks how FileSettings.GeneratePath builds output paths for each AutoNaming mode in a fresh
 * temporary folder, using the base name "scan", the suffix "007" and the TIFF type. Passing false
 * asks for the final path and passing true asks for the temporary one.
 */
using System.IO;
using JalvaRex.DataTypes;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Settings;
using Xunit;

namespace JalvaRex.Tests
{
  public class FileNamingTests
  {
    /// <summary>
    /// The trailing slash lets the tests build the expected paths by plain string concatenation.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("naming").FullName + "/";

    private FileSettings Settings(AutoNaming naming) => new FileSettings
    {
      Folder = folder,
      Filename = "scan",
      AutoNaming = naming,
      NumericalSuffix = "007",
      FileType = FileType.Tiff,
    };

    [Fact]
    public void NumericalSuffixTakesTheFirstFreeNumberWithItsPadding()
    {
      var ext = FileType.Tiff.Extension();
      // With 007 and 008 already taken, the first free number is 009, which keeps the three-digit
      // padding of the configured suffix.
      File.WriteAllText(folder + "scan007" + ext, "");
      File.WriteAllText(folder + "scan008" + ext, "");

      Assert.Equal(folder + "scan009" + ext, Settings(AutoNaming.NumericalSuffix).GeneratePath(false));
    }

    [Fact]
    public void TimeStampHasNoColons()
    {
      var path = Settings(AutoNaming.TimeStamp).GeneratePath(false);

      Assert.Matches(@"scan\d{4}-\d\d-\d\dT\d\d-\d\d-\d\d\" + FileType.Tiff.Extension() + "$", path);
    }

    [Fact]
    public void OverwriteKeepsTheNameAndTempFileGoesToTheTempFolder()
    {
      var settings = Settings(AutoNaming.Overwrite);

      Assert.Equal(folder + "scan" + FileType.Tiff.Extension(), settings.GeneratePath(false));
      Assert.Equal(PathHelper.GetTempPath() + "\\scan" + FileType.Tiff.Extension(), settings.GeneratePath(true));
    }
  }
}
