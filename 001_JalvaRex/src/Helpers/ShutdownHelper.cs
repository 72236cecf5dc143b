using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using CtxLog;

namespace JalvaRex.Helpers
{
	public static class ShutdownHelper
	{
		public static bool IsClosingProgram { get; set; }

		private static void ShutdownApplication()
		{
			// Set before the close so closing handlers can see the program is exiting on purpose.
			IsClosingProgram = true;

			// Closing the main window, not shutting down, lets its closing handler ask about unsaved
			// changes, keep the program open on Cancel, and clean up; the program ends with its last
			// window.
			System.Windows.Application.Current.MainWindow.Close();
		}

		/// <summary>
		/// Caller attributes are filled in by the compiler, so the trace line records who requested
		/// the power change.
		/// </summary>
		public static void SuspendWindows([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			Log.AlwaysWriteLine(Log.Level.Trace, "Called from " + Log.FormatCallerInfo(memberName, sourceFilePath, sourceLineNumber));

			// force false lets applications object to the suspend; the call returns without ending
			// this program.
			Application.SetSuspendState(PowerState.Suspend, force: false, disableWakeEvent: false);
		}

		public static void HibernateWindows([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			Log.AlwaysWriteLine(Log.Level.Trace, "Called from " + Log.FormatCallerInfo(memberName, sourceFilePath, sourceLineNumber));

			Application.SetSuspendState(PowerState.Hibernate, force: false, disableWakeEvent: false);
		}

		public static void CloseProgram([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			Log.AlwaysWriteLine(Log.Level.Trace, "Called from " + Log.FormatCallerInfo(memberName, sourceFilePath, sourceLineNumber));

			ShutdownApplication();
		}

		public static void ShutdownWindows([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
		{
			Log.AlwaysWriteLine(Log.Level.Trace, "Called from " + Log.FormatCallerInfo(memberName, sourceFilePath, sourceLineNumber));

			// "/s /t 0" requests an immediate system shutdown; the application then exits itself
			// instead of waiting to be terminated.
			Process.Start("shutdown", "/s /t 0");
			ShutdownApplication();
		}
	}
}
