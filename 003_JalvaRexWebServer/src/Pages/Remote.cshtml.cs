/*
 * Page model for the remote-control page, which shows the state reported through
 * PipeCommandFactory and sends it commands. OnGet reads a fresh RemoteStatus through
 * RemoteStatusHelper.Receive, loads the per-user SessionData and reconciles which message dialog
 * to show. Every OnGet handler sends a command through CreateAndExecuteRemoteCommand, changes
 * SessionData, or both, and then redirects to the page so the next render runs OnGet again.
 * Handlers that change SessionData load it from HttpContext.Session, modify it and call Save.
 * Confirmation dialogs are built by setting InternalMessage and CurrentMessageType, and the
 * pressed button comes back to OnGetMessageCustomButtonClicked, which dispatches on that type.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using JalvaRex.WebServer.Utilities;
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.Pages
{
    public class RemoteModel : PageModel
    {
        /// <summary>
        /// Used both to read status through RemoteStatusHelper.Receive and to send commands;
        /// supplied by dependency injection.
        /// </summary>
        private readonly PipeCommandFactory Factory;

        public RemoteModel(PipeCommandFactory factory)
        {
            Factory = factory;
        }

        /// <summary>
        /// Session and Status hold state for this request only. Razor Pages creates a new page
        /// model per request, so each handler loads what it needs again.
        /// </summary>
        public SessionData Session { get; set; }
        public RemoteStatus Status { get; set; }

        /// <summary>
        /// Order matters: UpdateMessage reads both Status and Session, so both must be loaded
        /// first.
        /// </summary>
        public void OnGet()
        {
            Status = RemoteStatusHelper.Receive(Factory);
            Session = SessionData.Load(HttpContext.Session);

            UpdateMessage();
        }

        /// <summary>
        /// A message reported in Status.Message takes precedence: any internal dialog is discarded
        /// and the type becomes External. A button press is then forwarded by the default case of
        /// OnGetMessageCustomButtonClicked. Otherwise, set mode during a Scan task raises the
        /// unsupported-multipage dialog. In any other case the session is left unchanged and is not
        /// saved.
        /// </summary>
        private void UpdateMessage()
        {
            if (Status.Message.HasMessage)
            {
                Session.InternalMessage = new MessageStatus() { HasMessage = false };
                Session.CurrentMessageType = SessionData.MessageType.External;
                Session.Save(HttpContext.Session);
            }
            else if (Status.Control.SetMode && Status.Control.Task == ControlStatus.TaskType.Scan)
            {
                Session.CurrentMessageType = SessionData.MessageType.UnsupportedMultipage;
                Session.InternalMessage = new MessageStatus()
                {
                    HasMessage = true,
                    Title = Properties.Resource.Remote_UnsupportedMultipageTitle,
                    TextSections = new List<string>() { Properties.Resource.Remote_UnsupportedMultipageText },
                    Buttons = new List<string>() { Properties.Resource.Remote_UnsupportedMultipageButtonText }
                };

                Session.Save(HttpContext.Session);
            }
        }

        #region MessageCustomButtonClicked

        public static string MessageCustomButtonClickedRoute { get { return "MessageCustomButtonClicked"; } }
        /// <summary>
        /// index is the zero-based position of the pressed button in the dialog's Buttons list, and
        /// messageType comes from the query string. The dialog is cleared and saved before
        /// dispatching, so it closes whatever the branch does.
        /// </summary>
        public IActionResult OnGetMessageCustomButtonClicked(int index, SessionData.MessageType messageType)
        {
            Session = SessionData.Load(HttpContext.Session);

            Session.CurrentMessageType = SessionData.MessageType.None;
            Session.InternalMessage = new MessageStatus() { HasMessage = false };

            Session.Save(HttpContext.Session);

            switch (messageType)
            {
                case SessionData.MessageType.Rescan:
                    HandleRescanMessageButtonClicked(index);
                    break;

                case SessionData.MessageType.DeleteRescan:
                    HandleDeleteRescanMessageButtonClicked(index);
                    break;

                // This dialog has a single button, so index is ignored and set mode is switched
                // off.
                case SessionData.MessageType.UnsupportedMultipage:
                    HandleUnsupportedMultipageButtonClicked();
                    break;

                case SessionData.MessageType.DeleteSet:
                    HandleDeleteSetMessageButtonClicked(index);
                    break;

                // None, External and any other type send the button index as RemoteMessageClicked.
                default:
                    Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteMessageClicked, index);
                    break;
            }

            // The redirect makes the browser request the page again, which runs OnGet with fresh
            // status.
            return RedirectToPage("/" + Controller);
        }

        /// <summary>
        /// Rescan dialogs have the buttons [Rescan, Cancel], while DeleteRescan dialogs have
        /// [Delete, Rescan, Cancel]; adding 1 aligns them. For example, Rescan at 0 becomes 1 and
        /// sends RemoteRescan, while Cancel at 1 becomes 2, matches no case and sends nothing.
        /// </summary>
        private void HandleRescanMessageButtonClicked(int index)
        {
            //Rescan is the same as DeleteRescan, except for Rescan the Current file is not removed from the list
            HandleDeleteRescanMessageButtonClicked(index + 1);
        }

        /// <summary>
        /// Relies on Session having been loaded by OnGetMessageCustomButtonClicked. Index 0 deletes
        /// the selected file, 1 rescans it, and any other value, such as the Cancel button, sends
        /// nothing.
        /// </summary>
        private void HandleDeleteRescanMessageButtonClicked(int index)
        {
            //Request the thumbnail collection again to make sure it is up to date
            Status = RemoteStatusHelper.Receive(Factory);

            //Get the image we need
            int selectedIndex = Session.GetIndex(Status.Thumbnails.Items.Count);
            // Items must be non-empty. Taking selectedIndex from the freshly received count makes
            // the path refer to the current list.
            string path = Status.Thumbnails.Items[selectedIndex].FilePath;

            switch (index)
            {
                case 0:
                    //Delete and stay
                    Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteDelete, path);
                    break;

                case 1:
                    //Delete and scan
                    Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteRescan, path);
                    break;
            }
        }

        /// <summary>
        /// The DeleteSet dialog's buttons are [Delete, Keep], so only Delete at 0 sends
        /// RemoteDeleteSet.
        /// </summary>
        private void HandleDeleteSetMessageButtonClicked(int index)
        {
            if (index == 0)
            {
                Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteDeleteSet);
            }
        }

        private void HandleUnsupportedMultipageButtonClicked()
        {
            Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteSetSetMode, false);
        }
        #endregion

        #region Setting

        /// <summary>
        /// Each setting has a Clicked handler that toggles its drop-down and a Selected handler
        /// that closes it and sends the chosen name with the matching RemoteSet command. The static
        /// Route properties return the Razor Pages handler names, which are the method names
        /// without OnGet.
        /// </summary>
        public static string SettingPresetClickedRoute { get { return "SettingPresetClicked"; } }
        public IActionResult OnGetSettingPresetClicked()
        {
            ShowDropDown(SessionData.SettingDropDownType.Preset);

            return RedirectToPage("/" + Controller);
        }

        public static string SettingPresetSelectedRoute { get { return "SettingPresetSelected"; } }
        /// <summary>
        /// A missing query value binds the default empty string, and that string is sent as is.
        /// </summary>
        public IActionResult OnGetSettingPresetSelected(string preset = "")
        {
            SelectDropDownItem(CommandType.RemoteSetPreset, preset);

            return RedirectToPage("/" + Controller);
        }

        public static string SettingScannerClickedRoute { get { return "SettingScannerClicked"; } }
        public IActionResult OnGetSettingScannerClicked()
        {
            ShowDropDown(SessionData.SettingDropDownType.Scanner);

            return RedirectToPage("/" + Controller);
        }

        public static string SettingScannerSelectedRoute { get { return "SettingScannerSelected"; } }
        public IActionResult OnGetSettingScannerSelected(string scanner = "")
        {
            SelectDropDownItem(CommandType.RemoteSetScanner, scanner);

            return RedirectToPage("/" + Controller);
        }

        public static string SettingOutputClickedRoute { get { return "SettingOutputClicked"; } }
        public IActionResult OnGetSettingOutputClicked()
        {
            ShowDropDown(SessionData.SettingDropDownType.Output);

            return RedirectToPage("/" + Controller);
        }

        public static string SettingOutputSelectedRoute { get { return "SettingOutputSelected"; } }
        public IActionResult OnGetSettingOutputSelected(string output = "")
        {
            SelectDropDownItem(CommandType.RemoteSetOutput, output);

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region Setting support
        /// <summary>
        /// Only one drop-down is open at a time. For example, with Preset open, clicking Preset
        /// gives None; with Scanner open, clicking Preset gives Preset.
        /// </summary>
        private void ShowDropDown(SessionData.SettingDropDownType dropDown)
        {
            var session = SessionData.Load(HttpContext.Session);

            //Toggle if the menu is already open
            session.SettingDropDown = session.SettingDropDown == dropDown ? SessionData.SettingDropDownType.None : dropDown;

            session.Save(HttpContext.Session);
        }

        /// <summary>
        /// The session is closed and saved before the command is sent, so the drop-down stays
        /// closed even if sending throws.
        /// </summary>
        private void SelectDropDownItem(CommandType command, string selected)
        {
            var session = SessionData.Load(HttpContext.Session);

            //Close the drop down
            session.SettingDropDown = SessionData.SettingDropDownType.None;

            session.Save(HttpContext.Session);

            //Name to pipe
            Factory.CreateAndExecuteRemoteCommand(command, selected);
        }
        #endregion

        #region ActionScanClicked

        public static string ActionScanClickedRoute { get { return "ActionScanClicked"; } }
        /// <summary>
        /// Scan, Stop and Print send their command with an empty string argument and change no
        /// session state.
        /// </summary>
        public IActionResult OnGetActionScanClicked()
        {
            Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteScan, "");

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region ActionStopClicked

        public static string ActionStopClickedRoute { get { return "ActionStopClicked"; } }
        public IActionResult OnGetActionStopClicked()
        {
            Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteCancel, "");

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region ActionPrintClicked

        public static string ActionPrintClickedRoute { get { return "ActionPrintClicked"; } }
        public IActionResult OnGetActionPrintClicked()
        {
            Factory.CreateAndExecuteRemoteCommand(CommandType.RemotePrint, "");

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region ModeBatchClicked

        public static string ModeBatchClickedRoute { get { return "ModeBatchClicked"; } }
        /// <summary>
        /// enable is bound from the query string. The Batch, Preview and Set mode handlers pass it
        /// straight to CreateAndExecuteRemoteCommand.
        /// </summary>
        public IActionResult OnGetModeBatchClicked(bool enable)
        {
            Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteSetBatchMode, enable);

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region ModePreviewClicked

        public static string ModePreviewClickedRoute { get { return "ModePreviewClicked"; } }
        public IActionResult OnGetModePreviewClicked(bool enable)
        {
            Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteSetPreviewMode, enable);

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region ModeSetClicked

        public static string ModeSetClickedRoute { get { return "ModeSetClicked"; } }
        public IActionResult OnGetModeSetClicked(bool enable)
        {
            Factory.CreateAndExecuteRemoteCommand(CommandType.RemoteSetSetMode, enable);

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region ModeDeleteSet

        public static string ModeDeleteSetClickedRoute { get { return "ModeDeleteSetClicked"; } }
        /// <summary>
        /// Builds the delete-set confirmation, whose buttons map to 0 (Delete) and 1 (Keep) in
        /// HandleDeleteSetMessageButtonClicked. Only the dialog is stored; nothing is sent until a
        /// button is pressed.
        /// </summary>
        public IActionResult OnGetModeDeleteSetClicked()
        {
            Status = RemoteStatusHelper.Receive(Factory);
            Session = SessionData.Load(HttpContext.Session);

            Session.CurrentMessageType = SessionData.MessageType.DeleteSet;

            Session.InternalMessage = new MessageStatus()
            {
                HasMessage = true,
                Title = Properties.Resource.Remote_DeleteSetMessageTitle,
                TextSections = new List<string>() { Properties.Resource.Remote_DeleteSetMessageText },
                Buttons = new List<string>() { Properties.Resource.Remote_DeleteSetButtonDelete, Properties.Resource.Remote_DeleteSetButtonKeep }
            };

            Session.Save(HttpContext.Session);

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region ImageMainClicked

        public static string ImageMainClickedRoute { get { return "ImageMainClicked"; } }
        /// <summary>
        /// Builds the confirmation for the thumbnail chosen by Session.GetIndex. In a Copy task the
        /// title uses the name without its extension, and both delete and rescan are offered. In
        /// other tasks, delete is offered only when selectedIndex is above 0. For example,
        /// selectedIndex 0 gives a Rescan dialog with [Rescan, Cancel], while selectedIndex 2 gives
        /// DeleteRescan with [Delete, Rescan, Cancel].
        /// </summary>
        public IActionResult OnGetImageMainClicked()
        {
            Status = RemoteStatusHelper.Receive(Factory);
            Session = SessionData.Load(HttpContext.Session);

            MessageStatus messageStatus = new MessageStatus()
            {
                HasMessage = true
            };

            //Get the image we need
            int selectedIndex = Session.GetIndex(Status.Thumbnails.Items.Count);
            bool deleteAndRescan;

            if (Status.Control.Task == ControlStatus.TaskType.Copy)
            {
                var page = System.IO.Path.GetFileNameWithoutExtension(Status.Thumbnails.Items[selectedIndex].Filename);
                messageStatus.Title = string.Format(Properties.Resource.Remote_DeleteOrRescanTitle, page);

                deleteAndRescan = true;
                messageStatus.TextSections = new List<string>() {
                    string.Format(Properties.Resource.Remote_DeletePageText, page),
                    string.Format(Properties.Resource.Remote_RescanPageText, page)
                };
            }
            else
            {
                var filename = Status.Thumbnails.Items[selectedIndex].Filename;
                messageStatus.Title = string.Format(Properties.Resource.Remote_DeleteOrRescanTitle, filename);

                deleteAndRescan = selectedIndex > 0;

                if (deleteAndRescan)
                {
                    messageStatus.TextSections = new List<string>() {
                        string.Format(Properties.Resource.Remote_DeleteFileText, filename),
                        string.Format(Properties.Resource.Remote_RescanFileText, filename)
                    };
                }
                else
                {
                    messageStatus.TextSections = new List<string>() {
                        string.Format(Properties.Resource.Remote_RescanFileText, filename)
                    };
                }
            }

            // The type chosen here decides how the button index is read later, either by
            // HandleRescanMessageButtonClicked or by HandleDeleteRescanMessageButtonClicked.
            if (deleteAndRescan)
            {
                Session.CurrentMessageType = SessionData.MessageType.DeleteRescan;
                messageStatus.Buttons = new List<string>
                {
                    Properties.Resource.Remote_DeleteButtonText,
                    Properties.Resource.Remote_RescanButtonText,
                    Properties.Resource.Remote_CancelButtonText
                };
            }
            else
            {
                Session.CurrentMessageType = SessionData.MessageType.Rescan;
                messageStatus.Buttons = new List<string>
                {
                    Properties.Resource.Remote_RescanButtonText,
                    Properties.Resource.Remote_CancelButtonText
                };
            }

            Session.InternalMessage = messageStatus;
            Session.Save(HttpContext.Session);

            return RedirectToPage("/" + Controller);
        }
        #endregion

        #region ImageHistoryClicked

        public static string ImageHistoryClickedRoute { get { return "ImageHistoryClicked"; } }
        /// <summary>
        /// Stores the clicked history position as ReverseImageIndex and also passes it as the index
        /// route value of the redirect.
        /// </summary>
        public IActionResult OnGetImageHistoryClicked(int index)
        {
            var session = SessionData.Load(HttpContext.Session);
            session.ReverseImageIndex = index;
            session.Save(HttpContext.Session);

            return RedirectToPage("/" + Controller, new { index });
        }
        #endregion

        /// <summary>
        /// Page name used by every redirect in this class. The field is static and writable, so
        /// assigning it changes all of them.
        /// </summary>
        public static string Controller = "Remote";
    }
}
