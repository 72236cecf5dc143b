/*
 * Gives every dialog a common surface for remote control. Subclasses supply their buttons and
 * texts, FillRemoteStatus copies them into a status event argument, and PressRemoteButton clicks
 * one of the same buttons by its position in that list. GetCurrentWindow finds the open dialog to
 * act on, or null if none is open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CtxLog;
using JalvaRex.DataTypes.CustomEventArgs;
using Button = System.Windows.Controls.Button;

namespace JalvaRex.Dialogs
{
    public abstract class BaseDialogWindow : Window
    {
        public static BaseDialogWindow GetCurrentWindow()
        {
            return Application.Current.Windows.OfType<BaseDialogWindow>().FirstOrDefault();
        }

        public abstract List<Button> GetRemoteButtons();
        public abstract List<string> GetRemoteTexts();

        /// <summary>
        /// The first text becomes the title and each later text a section; buttons are reported by
        /// their content, in list order.
        /// </summary>
        public void FillRemoteStatus(MessageStatusEventArgs args)
        {
            if (args == null)
            {
                Log.WriteLine(Log.Level.Error, "args == null");
                return;
            }

            var buttons = GetRemoteButtons();
            var texts = GetRemoteTexts();

            args.Buttons.AddRange(buttons.Select(x => (string)x.Content));
            args.Title = texts?[0] ?? "";
            args.TextSections.AddRange(texts.Skip(1));
        }

        public virtual void PressRemoteButton(int index)
        {
            var buttons = GetRemoteButtons();
            if (index < 0 || index >= buttons.Count)
            {
                return;
            }

            // Invoking through the automation peer raises Click as a real press would, so the
            // dialog's own handler runs.
            var peer = new System.Windows.Automation.Peers.ButtonAutomationPeer(buttons[index]);
            var invokeProv = peer.GetPattern(System.Windows.Automation.Peers.PatternInterface.Invoke) as System.Windows.Automation.Provider.IInvokeProvider;
            invokeProv.Invoke();
        }
    }
}
