// Stand-in for the Windows API Code Pack's ShellObject (Microsoft.WindowsAPICodePack.Shell): not
// the real one. Only the parsing name, which for a file or folder is its full path.
namespace Microsoft.WindowsAPICodePack.Shell
{
  public class ShellObject
  {
    internal ShellObject(string parsingName)
    {
      ParsingName = parsingName;
    }

    public string ParsingName { get; }
  }
}
