/*
 * Shows an agreement checkbox backed by the nullable AllowPip system setting, with null shown as
 * unchecked. OK stores the checkbox state and serializes only when it differs from the stored
 * value; Close discards the change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using JalvaRex.State;

namespace JalvaRex.Dialogs
{
	public partial class PipDialog : BaseDialogWindow
  {
    private readonly SharedState sharedState;

    public PipDialog(SharedState sharedState)
		{
			this.InitializeComponent();

      // Insert code required on object creation below this point.

      this.sharedState = sharedState;

      this.AgreeCheckBox.IsChecked = this.sharedState.Settings.System.AllowPip ?? false;
    }

    private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton == MouseButton.Left)
        this.DragMove();
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      var allow = this.AgreeCheckBox.IsChecked ?? false;
      // Comparing a nullable value with a bool makes null differ from false, so confirming an
      // unchecked box on a never-set value still stores false.
      if (this.sharedState.Settings.System.AllowPip != allow)
      {
        this.sharedState.Settings.System.AllowPip = allow;
        this.sharedState.Settings.System.Serialize();
      }

      this.Close();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    public override List<Button> GetRemoteButtons()
    {
      return new List<Button>() { OkButton };
    }

    public override List<string> GetRemoteTexts()
    {
      return new List<string> { Properties.Resources.PipDialog_Title, Properties.Resources.PipDialog_Text };
    }

    private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Clicking the label toggles the box the same way as clicking it directly; a null state
      // becomes checked.
      this.AgreeCheckBox.IsChecked = !(this.AgreeCheckBox.IsChecked ?? false);
    }
  }
}
