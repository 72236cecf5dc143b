// Stand-in for the Windows API Code Pack's CommonFileDialogResult (Microsoft.WindowsAPICodePack.Dialogs):
// not the real one.
namespace Microsoft.WindowsAPICodePack.Dialogs
{
  public enum CommonFileDialogResult
  {
    Ok = 1,
    Cancel = 2
  }
}
