/*
 * Gives code typed access to layout sizes, brushes and styles that are defined as
 * application-level WPF resources. Every property passes a fixed key to the private Find helper,
 * which asks the running Application to look the key up, and then casts the returned object to the
 * property's declared type. Nothing is cached, so each read performs a new lookup and reflects
 * whatever the resource dictionaries hold at that moment. Most keys pair a control kind, such as
 * check box, combo box or text box, with a normal, changed, disabled or error state.
 */
using System.Windows;
using System.Windows.Media;

namespace JalvaRex.Helpers
{
    /// <summary>
    /// The class holds no state of its own; it can only be read once a WPF Application object has
    /// been created, because that is what sets Application.Current.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Reads from Application.Current, so it fails with a NullReferenceException when no WPF
        /// Application exists, for example in a unit test or a plain class library host.
        /// </summary>
        private static object Find(string key)
        {
            // FindResource searches the application's resources and then the system resources, and
            // throws ResourceReferenceKeyNotFoundException instead of returning null when no entry
            // matches, so a misspelled key in any property surfaces as an exception at its first
            // read.
            return Application.Current.FindResource(key);
        }

        /// <summary>
        /// The cast unboxes, so the resource must be stored as a GridLength object; a value stored
        /// as a string or a double throws InvalidCastException.
        /// </summary>
        public static GridLength PanelDefaultWidth
        {
            get { return (GridLength)Find("PanelDefaultWidth"); }
        }

        /// <summary>
        /// Unboxing to double requires the resource to be exactly a boxed double; a key defined as
        /// an Int32 in XAML would throw InvalidCastException even though its value is numeric.
        /// </summary>
        public static double PanelMinWidth
        {
            get { return (double)Find("PanelMinWidth"); }
        }

        /// <summary>
        /// The same unboxing rule as PanelMinWidth applies to this key.
        /// </summary>
        public static double DocumentPanelWidth
        {
            get { return (double)Find("DocumentPanelWidth"); }
        }

        /// <summary>
        /// Brush properties use a direct cast, so a resource of another Brush type, such as a
        /// LinearGradientBrush under this key, throws InvalidCastException rather than returning
        /// null.
        /// </summary>
        public static SolidColorBrush BackgroundBrush
        {
            get { return (SolidColorBrush)Find("BackgroundBrush"); }
        }

        public static SolidColorBrush BorderBrush
        {
            get { return (SolidColorBrush)Find("BorderBrush"); }
        }

        /// <summary>
        /// The key must name a Style resource; its TargetType is not checked here, so a mismatch
        /// only shows up where the style is applied.
        /// </summary>
        public static Style SettingValueComboBoxItemStyle
        {
            get { return (Style)Find("SettingValueComboBoxItemStyle"); }
        }

        /// <summary>
        /// The lookup string has to match the resource key character for character.
        /// </summary>
        public static Style SettingValueSeparatorComboBoxItemStyle
        {
            get { return (Style)Find("SettingValueSeparatorComboBoxItemStyle"); }
        }

        /// <summary>
        /// Key brushes come in plain, changed and disabled variants, with a parallel set for
        /// special keys below; choosing between them is left to the callers.
        /// </summary>
        public static SolidColorBrush SettingKeyForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingKeyForegroundBrush"); }
        }

        public static SolidColorBrush SettingKeyChangedForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingKeyChangedForegroundBrush"); }
        }

        public static SolidColorBrush SettingKeyDisabledForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingKeyDisabledForegroundBrush"); }
        }

        public static SolidColorBrush SettingSpecialKeyForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingSpecialKeyForegroundBrush"); }
        }

        public static SolidColorBrush SettingSpecialKeyChangedForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingSpecialKeyChangedForegroundBrush"); }
        }

        public static SolidColorBrush SettingSpecialKeyDisabledForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingSpecialKeyDisabledForegroundBrush"); }
        }

        /// <summary>
        /// Check box brushes cover background, border and foreground for the normal, changed and
        /// disabled states, nine keys in all; unlike combo and text boxes, there is no error
        /// background.
        /// </summary>
        public static SolidColorBrush SettingValueCheckBoxBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueCheckBoxBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxBorderBrush"); }
        }

        public static SolidColorBrush SettingValueCheckBoxForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxForegroundBrush"); }
        }

        public static SolidColorBrush SettingValueCheckBoxChangedBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxChangedBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueCheckBoxChangedBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxChangedBorderBrush"); }
        }

        public static SolidColorBrush SettingValueCheckBoxChangedForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxChangedForegroundBrush"); }
        }

        public static SolidColorBrush SettingValueCheckBoxDisabledBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxDisabledBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueCheckBoxDisabledBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxDisabledBorderBrush"); }
        }

        public static SolidColorBrush SettingValueCheckBoxDisabledForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCheckBoxDisabledForegroundBrush"); }
        }

        /// <summary>
        /// Combo box brushes repeat the check box's nine keys and add an error background at the
        /// end.
        /// </summary>
        public static SolidColorBrush SettingValueComboBoxBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxBorderBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxForegroundBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxChangedBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxChangedBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxChangedBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxChangedBorderBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxChangedForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxChangedForegroundBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxDisabledBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxDisabledBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxDisabledBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxDisabledBorderBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxDisabledForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxDisabledForegroundBrush"); }
        }

        public static SolidColorBrush SettingValueComboBoxErrorBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueComboBoxErrorBackgroundBrush"); }
        }

        /// <summary>
        /// Caret and selection brushes exist only in a normal and a changed variant, with no
        /// disabled or error form.
        /// </summary>
        public static SolidColorBrush SettingValueCaretBrush
        {
            get { return (SolidColorBrush)Find("SettingValueCaretBrush"); }
        }

        public static SolidColorBrush SettingValueSelectionBrush
        {
            get { return (SolidColorBrush)Find("SettingValueSelectionBrush"); }
        }

        public static SolidColorBrush SettingValueChangedCaretBrush
        {
            get { return (SolidColorBrush)Find("SettingValueChangedCaretBrush"); }
        }

        public static SolidColorBrush SettingValueChangedSelectionBrush
        {
            get { return (SolidColorBrush)Find("SettingValueChangedSelectionBrush"); }
        }

        /// <summary>
        /// Text box brushes follow the same ten-key layout as the combo box, ending with an error
        /// background.
        /// </summary>
        public static SolidColorBrush SettingValueTextBoxBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxBorderBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxForegroundBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxChangedBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxChangedBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxChangedBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxChangedBorderBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxChangedForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxChangedForegroundBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxDisabledBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxDisabledBackgroundBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxDisabledBorderBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxDisabledBorderBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxDisabledForegroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxDisabledForegroundBrush"); }
        }

        public static SolidColorBrush SettingValueTextBoxErrorBackgroundBrush
        {
            get { return (SolidColorBrush)Find("SettingValueTextBoxErrorBackgroundBrush"); }
        }
    }
}
