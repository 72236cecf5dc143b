using System.IO;
using System.Runtime.CompilerServices;

namespace JalvaRex.Tests
{
  internal static class UserFolder
  {
    /// <summary>
    /// The program keeps its user files under the local application data folder; the tests get one of their own.
    /// </summary>
    [ModuleInitializer]
    internal static void Use() =>
      System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("JalvaRexTests").FullName);
  }
}
