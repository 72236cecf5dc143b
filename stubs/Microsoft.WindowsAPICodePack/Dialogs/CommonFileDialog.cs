// Stand-in for the Windows API Code Pack's CommonFileDialog (Microsoft.WindowsAPICodePack.Dialogs):
// not the real one. Hands on to the framework's WPF dialogs (Microsoft.Win32).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
  public abstract class CommonFileDialog : IDisposable
  {
    public string InitialDirectory { get; set; }

    public string DefaultFileName { get; set; }

    public string DefaultExtension { get; set; }

    public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

    /// <summary>
    /// The file or folder chosen by the last ShowDialog; null until one was chosen.
    /// </summary>
    public ShellObject FileAsShellObject { get; private set; }

    public CommonFileDialogResult ShowDialog(Window ownerWindow)
    {
      FileAsShellObject = null;
      var path = Show(ownerWindow);
      if (path == null)
        return CommonFileDialogResult.Cancel;

      FileAsShellObject = new ShellObject(path);
      return CommonFileDialogResult.Ok;
    }

    /// <summary>
    /// Shows the framework's dialog; returns the chosen path, or null if the user cancelled.
    /// </summary>
    protected abstract string Show(Window ownerWindow);

    /// <summary>
    /// Hands the settings every file dialog has on to a framework file dialog.
    /// </summary>
    protected void Apply(FileDialog dialog)
    {
      dialog.InitialDirectory = InitialDirectory;
      dialog.FileName = DefaultFileName;
      dialog.DefaultExt = DefaultExtension?.TrimStart('.');
      dialog.Filter = string.Join("|", Filters.Select(filter => filter.ToFilterString()));
    }

    /// <summary>
    /// The framework dialogs hold nothing between calls, so there is nothing to release.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
