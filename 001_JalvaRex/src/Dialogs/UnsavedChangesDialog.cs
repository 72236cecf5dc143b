/*
 * Asks the user whether to go ahead with an action that would discard unsaved work, and returns OK
 * at once when nothing is unsaved. Each public Show method supplies the action's description, its
 * OK button label, and whether only the current page or the whole document counts. Show checks
 * HasUnsavedChanges, builds the message and shows an OK/Cancel box. Cancelling while batch
 * scanning is on also switches Batch off and announces the changed scan setting.
 */
using System;
using System.Text;
using System.Windows;
using SW = JalvaRex.Properties.Resources;
using CtxLog;
using JalvaRex.ExtensionMethods;
using JalvaRex.DataTypes.Enums;

namespace JalvaRex.Dialogs
{
    using State = JalvaRex.State.SharedState;

    public static class UnsavedChangesDialog
    {
        /// <summary>
        /// Page counts only an edited image, while Document also counts unsaved pages of a
        /// multipage scan. Closing an image, opening a file and scanning use Page; the other five
        /// actions use Document.
        /// </summary>
        private enum ChangeType { Document, Page }

        public static MessageBoxResult ShowCloseCollate(State state) => Show(
            state,
            ChangeType.Document,
            SW.UnsavedChangesDialog_CloseCollateText,
            SW.UnsavedChangesDialog_CloseCollateButtonText);

        public static MessageBoxResult ShowCloseImage(State state) => Show(
            state,
            ChangeType.Page,
            SW.UnsavedChangesDialog_CloseImageText,
            SW.UnsavedChangesDialog_CloseImageButtonText);

        public static MessageBoxResult ShowCloseProgram(State state) => Show(
            state,
            ChangeType.Document,
            SW.UnsavedChangesDialog_CloseProgramText,
            SW.UnsavedChangesDialog_CloseProgramButtonText);

        public static MessageBoxResult ShowCloseMultipage(State state) => Show(
            state,
            ChangeType.Document,
            SW.UnsavedChangesDialog_CloseMultipageText,
            SW.UnsavedChangesDialog_CloseMultipageButtonText);

        public static MessageBoxResult ShowNewCollate(State state) => Show(
            state,
            ChangeType.Document,
            SW.UnsavedChangesDialog_NewCollateText,
            SW.UnsavedChangesDialog_NewCollateButtonText);

        public static MessageBoxResult ShowNewMultipage(State state) => Show(
            state,
            ChangeType.Document,
            SW.UnsavedChangesDialog_NewMultipageText,
            SW.UnsavedChangesDialog_NewMultipageButtonText);

        public static MessageBoxResult ShowOpenFile(State state) => Show(
            state,
            ChangeType.Page,
            SW.UnsavedChangesDialog_OpenFileText,
            SW.UnsavedChangesDialog_OpenFileButtonText);

        public static MessageBoxResult ShowScan(State state) => Show(
            state,
            ChangeType.Page,
            SW.UnsavedChangesDialog_ScanText,
            SW.UnsavedChangesDialog_ScanButonText);

        public static Boolean HasUnsavedPageChanges(State state) =>
            HasUnsavedChanges(state, ChangeType.Page);

        public static Boolean HasUnsavedDocumentChanges(State state) =>
            HasUnsavedChanges(state, ChangeType.Document);

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the result is (image present and edited) or
        /// (Document check and multipage and unsaved pages). Example: with no image but multipage
        /// on and unsaved pages, a Page check gives false and a Document check gives true. An image
        /// counts as edited when the preview image settings differ from the reset ones.
        /// </summary>
        private static Boolean HasUnsavedChanges(State state, ChangeType changeType)
        {
            // A null state counts as having nothing unsaved.
            if (state == null)
            {
                Log.WriteLine(
                    Log.Level.Error,
                    "state == null");
                return false;
            }

            // Do we have any image
            Boolean image =
                !state.GetDataSize().IsEmpty;

            Boolean imageChanged =
                !state.Settings.Preview.Image.Equals(state.Settings.Reset.Image);

            Boolean multipage =
                state.Settings.Scan.Scan.Multipage;

            Boolean unsavedPages =
                state.DocumentHandler.UnsavedPages;

            return image && imageChanged ||
                !(changeType == ChangeType.Page) &&
                multipage && unsavedPages;
        }

        private static MessageBoxResult Show(
            State state,
            ChangeType changeType,
            String description,
            String buttonText)
        {
            if (state == null)
            {
                Log.WriteLine(
                    Log.Level.Error,
                    "state == null");
                // Go ahead by default
                return MessageBoxResult.OK;
            }

            // Check if changes have been made
            if (!HasUnsavedChanges(state, changeType))
            {
                return MessageBoxResult.OK;
            }

            // Read once so that the message text and the cancel handling agree.
            Boolean batchFlag =
                state.BatchHandler.Enabled;

            // W/ or w/o Batch text
            String text =
                GetText(
                    description,
                    batchFlag);

            // Create buttons
            StyledMessageBox.OneTimeButtonTexts =
                new StyledMessageBox.ButtonTexts
                {
                    OK = buttonText
                };

            MessageBoxResult result = StyledMessageBox.Show(
                text,
                SW.UnsavedChangesDialog_Title,
                MessageBoxButton.OKCancel);

            // Cancelling in batch mode turns Batch off and sends a ScanSetup update. The update
            // carries the batch panel label, or an empty string when that resource is null, plus
            // the new on/off text.
            if (result == MessageBoxResult.Cancel &&
                batchFlag)
            {
                state.Settings.Scan.Scan.Batch = false;
                state.Update.SendSettingsUpdated(
                    UpdateType.ScanSetup,
                    Properties.Resources.BatchPanel_Label ?? "",
                    state.Settings.Scan.Scan.Batch.OnOffText());
            }

            return result;
        }

        /// <summary>
        /// Builds the general text, a blank line, then the description. In batch mode, two line
        /// breaks and the batch note follow. The result reads as header, blank line, description,
        /// blank line, batch note.
        /// </summary>
        private static String GetText(
            String description,
            Boolean batch)
        {
            StringBuilder text =
                new StringBuilder();

            text.AppendLine(
                SW.UnsavedChangesDialog_Text);

            text.AppendLine();
            text.Append(description);

            if (batch)
            {
                text.AppendLine();
                text.AppendLine();
                text.Append(
                    SW.UnsavedChangesDialog_BatchText);
            }
            return text.ToString();
        }
    }
}
