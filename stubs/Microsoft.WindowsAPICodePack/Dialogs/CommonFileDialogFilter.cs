// Stand-in for the Windows API Code Pack's CommonFileDialogFilter (Microsoft.WindowsAPICodePack.Dialogs):
// not the real one. Turns a name and an extension list (".zip", "*.zip" or "zip", several split by
// ',' or ';') into one entry of a WPF filter string.
using System;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
  public class CommonFileDialogFilter
  {
    private readonly string[] extensions;

    public CommonFileDialogFilter(string rawDisplayName, string extensionList)
    {
      DisplayName = rawDisplayName;
      extensions = (extensionList ?? "")
        .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
        .Select(extension => extension.Trim().TrimStart('*').TrimStart('.'))
        .Where(extension => extension.Length > 0)
        .ToArray();
    }

    public string DisplayName { get; }

    /// <summary>
    /// "Zip (*.zip)|*.zip"; without a name the patterns stand as the name.
    /// </summary>
    internal string ToFilterString()
    {
      var patterns = string.Join(";", extensions.Select(extension => "*." + extension));
      var label = string.IsNullOrEmpty(DisplayName) ? patterns : $"{DisplayName} ({patterns})";
      return label + "|" + patterns;
    }
  }
}
