// Stand-in for the Windows API Code Pack's CommonOpenFileDialog (Microsoft.WindowsAPICodePack.Dialogs):
// not the real one. Opens WPF's OpenFileDialog, or OpenFolderDialog for a folder picker.
using System.Windows;
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
  public class CommonOpenFileDialog : CommonFileDialog
  {
    public bool IsFolderPicker { get; set; }

    protected override string Show(Window ownerWindow)
    {
      if (IsFolderPicker)
      {
        var folderDialog = new OpenFolderDialog { InitialDirectory = InitialDirectory };
        return folderDialog.ShowDialog(ownerWindow) == true ? folderDialog.FolderName : null;
      }

      var dialog = new OpenFileDialog();
      Apply(dialog);
      return dialog.ShowDialog(ownerWindow) == true ? dialog.FileName : null;
    }
  }
}
