// Stand-in for the maker's OS helpers (GS.Logic.OS): not the real one. The cultures the program
// formats and parses with.
using System.Globalization;

namespace GS.Logic.OS
{
  public static class Culture
  {
    /// <summary>
    /// The culture of the user interface (the thread's UI culture).
    /// </summary>
    public static CultureInfo UICulture => CultureInfo.CurrentUICulture;

    /// <summary>
    /// The culture for stored and exchanged text: the same on every machine.
    /// </summary>
    public static CultureInfo NeutralCulture => CultureInfo.InvariantCulture;

    /// <summary>
    /// The culture of the installed operating system.
    /// </summary>
    public static CultureInfo OSCulture => CultureInfo.InstalledUICulture;
  }
}
