/*
 * Picks the item style for settings combo boxes; a null item shows as a separator, and any other
 * item gets the value style.
 */
using JalvaRex.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace JalvaRex.ResourceDictionaries.ComboBoxItems
{
    public class SettingsValueStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item == null)
            {
                return ResourceHelper.SettingValueSeparatorComboBoxItemStyle;
            }

            return ResourceHelper.SettingValueComboBoxItemStyle;
        }
    }
}
