// Stand-in for the Windows API Code Pack's CommonSaveFileDialog (Microsoft.WindowsAPICodePack.Dialogs):
// not the real one. Opens WPF's SaveFileDialog.
using System.Windows;
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
  public class CommonSaveFileDialog : CommonFileDialog
  {
    public bool OverwritePrompt { get; set; }

    public bool AlwaysAppendDefaultExtension { get; set; }

    protected override string Show(Window ownerWindow)
    {
      var dialog = new SaveFileDialog
      {
        OverwritePrompt = OverwritePrompt,
        AddExtension = AlwaysAppendDefaultExtension
      };
      Apply(dialog);
      return dialog.ShowDialog(ownerWindow) == true ? dialog.FileName : null;
    }
  }
}
