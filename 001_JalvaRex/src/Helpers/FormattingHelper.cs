/*
 * Extension methods that recolour a setting's label or input control, taking every brush from
 * ResourceHelper. Callers pass whether the value differs (changed) and, for combo and text boxes,
 * whether it is invalid (error); the control's own IsEnabled is read here and takes priority over
 * both. Brushes are set as local values once per call, so a later change to IsEnabled or to the
 * value keeps the old colours until Update is called again. Label and check box overloads have no
 * error state.
 */
using System.Windows.Controls;

namespace JalvaRex.Helpers
{
    /// <summary>
    /// Colours a setting's key (label) and value (check box, combo box, text box) with the setting
    /// brushes: disabled first, then error, then changed, else normal.
    /// </summary>
    public static class FormattingHelper
    {
        /// <summary>
        /// Only Foreground is set; a label has no background or border to mark.
        /// </summary>
        public static void Update(this Label label, bool changed)
        {
            label.Foreground = !label.IsEnabled ? ResourceHelper.SettingKeyDisabledForegroundBrush
                : changed ? ResourceHelper.SettingKeyChangedForegroundBrush
                : ResourceHelper.SettingKeyForegroundBrush;
        }

        /// <summary>
        /// The special key brushes mark a key that stands apart from the ordinary settings, such as
        /// the preset.
        /// </summary>
        public static void UpdateSpecial(this Label label, bool changed)
        {
            label.Foreground = !label.IsEnabled ? ResourceHelper.SettingSpecialKeyDisabledForegroundBrush
                : changed ? ResourceHelper.SettingSpecialKeyChangedForegroundBrush
                : ResourceHelper.SettingSpecialKeyForegroundBrush;
        }

        /// <summary>
        /// All three brushes are set in every branch, so nothing from a previous state is left
        /// behind.
        /// </summary>
        public static void Update(this CheckBox checkBox, bool changed)
        {
            if (!checkBox.IsEnabled)
            {
                checkBox.Background = ResourceHelper.SettingValueCheckBoxDisabledBackgroundBrush;
                checkBox.BorderBrush = ResourceHelper.SettingValueCheckBoxDisabledBorderBrush;
                checkBox.Foreground = ResourceHelper.SettingValueCheckBoxDisabledForegroundBrush;
            }
            else if (changed)
            {
                checkBox.Background = ResourceHelper.SettingValueCheckBoxChangedBackgroundBrush;
                checkBox.BorderBrush = ResourceHelper.SettingValueCheckBoxChangedBorderBrush;
                checkBox.Foreground = ResourceHelper.SettingValueCheckBoxChangedForegroundBrush;
            }
            else
            {
                checkBox.Background = ResourceHelper.SettingValueCheckBoxBackgroundBrush;
                checkBox.BorderBrush = ResourceHelper.SettingValueCheckBoxBorderBrush;
                checkBox.Foreground = ResourceHelper.SettingValueCheckBoxForegroundBrush;
            }
        }

        /// <summary>
        /// An error (for example no scanner to choose) only changes the background; border and
        /// text keep the changed or normal brushes.
        /// </summary>
        public static void Update(this ComboBox comboBox, bool changed = false, bool error = false)
        {
            // Returning here skips the error step below: with IsEnabled false and error true, the
            // box gets the disabled background, not the error one.
            if (!comboBox.IsEnabled)
            {
                comboBox.Background = ResourceHelper.SettingValueComboBoxDisabledBackgroundBrush;
                comboBox.BorderBrush = ResourceHelper.SettingValueComboBoxDisabledBorderBrush;
                comboBox.Foreground = ResourceHelper.SettingValueComboBoxDisabledForegroundBrush;
                return;
            }

            if (changed)
            {
                comboBox.Background = ResourceHelper.SettingValueComboBoxChangedBackgroundBrush;
                comboBox.BorderBrush = ResourceHelper.SettingValueComboBoxChangedBorderBrush;
                comboBox.Foreground = ResourceHelper.SettingValueComboBoxChangedForegroundBrush;
            }
            else
            {
                comboBox.Background = ResourceHelper.SettingValueComboBoxBackgroundBrush;
                comboBox.BorderBrush = ResourceHelper.SettingValueComboBoxBorderBrush;
                comboBox.Foreground = ResourceHelper.SettingValueComboBoxForegroundBrush;
            }

            // This step must come after the changed or normal branch; placed before it, its
            // background would be overwritten.
            if (error)
            {
                comboBox.Background = ResourceHelper.SettingValueComboBoxErrorBackgroundBrush;
            }
        }

        /// <summary>
        /// Same order as the combo box overload: disabled returns early, then changed or normal,
        /// then error replaces only the background.
        /// </summary>
        public static void Update(this TextBox textBox, bool changed = false, bool error = false)
        {
            // The disabled branch leaves CaretBrush and SelectionBrush as the last enabled call
            // set them.
            if (!textBox.IsEnabled)
            {
                textBox.Background = ResourceHelper.SettingValueTextBoxDisabledBackgroundBrush;
                textBox.BorderBrush = ResourceHelper.SettingValueTextBoxDisabledBorderBrush;
                textBox.Foreground = ResourceHelper.SettingValueTextBoxDisabledForegroundBrush;
                return;
            }

            if (changed)
            {
                textBox.Background = ResourceHelper.SettingValueTextBoxChangedBackgroundBrush;
                textBox.BorderBrush = ResourceHelper.SettingValueTextBoxChangedBorderBrush;
                textBox.Foreground = ResourceHelper.SettingValueTextBoxChangedForegroundBrush;
                // Caret and selection follow the changed scheme here, and the else branch restores
                // the normal ones, so switching back and forth leaves no mixed brushes.
                textBox.CaretBrush = ResourceHelper.SettingValueChangedCaretBrush;
                textBox.SelectionBrush = ResourceHelper.SettingValueChangedSelectionBrush;
            }
            else
            {
                textBox.Background = ResourceHelper.SettingValueTextBoxBackgroundBrush;
                textBox.BorderBrush = ResourceHelper.SettingValueTextBoxBorderBrush;
                textBox.Foreground = ResourceHelper.SettingValueTextBoxForegroundBrush;
                textBox.CaretBrush = ResourceHelper.SettingValueCaretBrush;
                textBox.SelectionBrush = ResourceHelper.SettingValueSelectionBrush;
            }

            // An error keeps the changed or normal caret, selection, border and text brushes; only
            // the background turns to the error brush.
            if (error)
            {
                textBox.Background = ResourceHelper.SettingValueTextBoxErrorBackgroundBrush;
            }
        }
    }
}
