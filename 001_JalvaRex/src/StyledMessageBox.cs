using System.Windows;
using JalvaRex.Dialogs;

namespace JalvaRex
{
    /// <summary>
    /// MessageBox.Show in the program's own style: shows a MessageBoxDialog modally and returns the
    /// button pressed. Without an owner the main window owns the box once it is shown.
    /// </summary>
    public static class StyledMessageBox
    {
        /// <summary>
        /// Captions that replace the standard button texts.
        /// </summary>
        public class ButtonTexts
        {
            public string OK { get; set; }
        }

        /// <summary>
        /// Button texts for the next box only; showing a box clears them.
        /// </summary>
        public static ButtonTexts OneTimeButtonTexts { get; set; }

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(null, messageBoxText, null, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return Show(null, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(null, messageBoxText, caption, button, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(null, messageBoxText, caption, button, icon);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return Show(owner, messageBoxText, null, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return Show(owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);
        }

        private static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            var texts = OneTimeButtonTexts;
            OneTimeButtonTexts = null;

            var dialog = new MessageBoxDialog(messageBoxText, caption, button, icon, MessageBoxResult.None, MessageBoxOptions.None);

            if (texts?.OK != null)
            {
                dialog.OKButton.Content = texts.OK;
            }

            // A window can own the box only after it has been shown.
            owner = owner ?? Application.Current?.MainWindow;
            if (owner != null && owner.IsLoaded)
            {
                dialog.Owner = owner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            dialog.ShowDialog();
            return dialog.Result;
        }
    }
}
