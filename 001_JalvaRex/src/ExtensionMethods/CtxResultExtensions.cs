/*
 * Reports a failed CtxResult to both the log and the user. The public HandleError posts the work
 * to the given SynchronizationContext. The private overload then gets English and localized error
 * text from the task, logs the English text and shows the localized text in a message box. Both
 * outputs put "Module-Value" in front of the text and use warning or error severity according to
 * the result's category. With no task, only the bare code is logged. With no context, the work
 * runs on the calling thread.
 */
using System.Threading;
using System.Windows;
using CtxLog;
using Ctx.Errors;
using GS.Logic.TaskWrapper;

namespace JalvaRex.ExtensionMethods
{
    public static class CtxResultExtensions
    {
        public static void HandleError(this CtxResult ctxResult, ManagedTask task, SynchronizationContext context)
        {
            if (task == null)
            {
                Log.WriteLine(Log.Level.Error, "task == null, Error: " + FormatText(ctxResult, ""));
                return;
            }

	        if (context == null)
	        {
		        Log.WriteLine(Log.Level.Error, $"{nameof(context)} == null");
				HandleError(ctxResult, task);
		        return;
	        }


			// Post queues the call asynchronously, so the message box opens on the context's
			// thread and this method returns before the box appears.
			context.Post(o => HandleError(ctxResult, task), null);
			
        }

		static void HandleError (this CtxResult ctxResult, ManagedTask task)
		{
			var error = task.GetErrorText(ctxResult.Code, 1024);
			WriteLog(ctxResult, error.English);
			ShowMessageBox(ctxResult, error.Localized);
		}

        static void WriteLog (this CtxResult ctxResult, string text)
        {
            string message = FormatText(ctxResult, text);

            Log.WriteLine(
                ctxResult.Category == CtxErrorCategory.Warning
                    ? Log.Level.Warning
                    : Log.Level.Error,
                message
            );
        }

        static void ShowMessageBox (this CtxResult ctxResult, string text)
        {
            string message = FormatText(ctxResult, text);

            StyledMessageBox.Show(
                message,
                "",
                MessageBoxButton.OK,
                ctxResult.Category == CtxErrorCategory.Warning
                    ? MessageBoxImage.Warning
                    : MessageBoxImage.Error
            );
        }

        static string FormatText (this CtxResult ctxResult, string text)
        {
            return string.IsNullOrWhiteSpace(text)
                ? $"{ctxResult.Module}-{ctxResult.Value}"
                : $"{ctxResult.Module}-{ctxResult.Value}: {text}";
        }
    }
}
