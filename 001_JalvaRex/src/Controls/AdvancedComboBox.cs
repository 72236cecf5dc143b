using System.Windows.Controls;
using JalvaRex.ResourceDictionaries.ComboBoxItems;

namespace JalvaRex.Controls
{
    /// <summary>
    /// The combo box the settings panels and dialogs use; a null item shows as a separator that
    /// cannot be selected.
    /// </summary>
    public class AdvancedComboBox : ComboBox
    {
        public AdvancedComboBox()
        {
            ItemContainerStyleSelector = new SettingsValueStyleSelector();
        }
    }
}
