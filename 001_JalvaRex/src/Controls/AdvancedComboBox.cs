using System.Windows.Controls;

namespace JalvaRex.Controls
{
    /// <summary>
    /// The combo box the settings panels and dialogs use; it behaves as a plain ComboBox.
    /// </summary>
    public class AdvancedComboBox : ComboBox
    {
    }
}
