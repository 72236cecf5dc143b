using Microsoft.WindowsAPICodePack.Dialogs;

namespace JalvaRex.ExtensionMethods
{
    /// <summary>
    /// Helpers for the code-pack file dialogs.
    /// </summary>
    public static class CommonFileDialogExtensions
    {
        #region Methods

        /// <summary>
        ///     Tries to fix the FileName bug in CommonFileDialog
        /// </summary>
        public static string CorrectedFileName(this CommonFileDialog dialog)
        {
            // The shell item's parsing name is used in place of FileName; any null along the chain
            // gives an empty string.
            return dialog?.FileAsShellObject?.ParsingName ?? "";
        }

        #endregion
    }
}
