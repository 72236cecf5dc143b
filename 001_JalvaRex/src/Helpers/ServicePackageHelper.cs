/*
 * Lets the user choose where to save a zip support package, then builds it by running
 * SupportPackage.exe from the program folder. SaveFileDialog returns the chosen path, or null if
 * the user does not confirm. Export passes that path to the executable, together with the
 * SupportPackage.xml template from the predefined XML folder, and blocks until the process exits.
 */
using System;
using System.Diagnostics;
using System.IO;

using Microsoft.WindowsAPICodePack.Dialogs;

using JalvaRex.ExtensionMethods;

namespace JalvaRex.Helpers
{
	public static class ServicePackageHelper
	{
		public static string SaveFileDialog()
		{
			using (CommonSaveFileDialog dialog = new CommonSaveFileDialog())
			{
				dialog.OverwritePrompt = true;
				dialog.AlwaysAppendDefaultExtension = true;
				dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				// GetFileNameWithoutExtension strips ".zip" so the dialog shows only the dated
				// name; DefaultExtension re-adds it, e.g. "2024-05-01 ZendaRio Imaging service".
				dialog.DefaultFileName = Path.GetFileNameWithoutExtension($"{DateTime.Now:yyyy-MM-dd} ZendaRio Imaging service.zip");
				dialog.Filters.Add(new CommonFileDialogFilter("Zip", ".zip"));
				dialog.DefaultExtension = ".zip";

				// Any result other than Ok, such as Cancel or closing the dialog, returns null, so
				// callers must check for null before exporting.
				if (dialog.ShowDialog(System.Windows.Application.Current.MainWindow) != CommonFileDialogResult.Ok)
				{
					return null;
				}

				return dialog.CorrectedFileName();
			}
		}

		public static void Export(string output)
		{
			string predefinedXmlPath = PathHelper.GetPredefinedXmlPath();
			string programPath = PathHelper.GetProgramPath();
			string exePath = Path.Combine(programPath, "SupportPackage.exe");
			string xmlTemplatePath = Path.Combine(predefinedXmlPath, "SupportPackage.xml");

			// Each path is wrapped in double quotes so that spaces in the template or output path
			// still reach the executable as one argument each.
			ProcessStartInfo startInfo = new ProcessStartInfo
			{
				FileName = Path.Combine(exePath),
				Arguments = "\"" + xmlTemplatePath + "\" \"" + output + "\""
			};

			using (Process process = new Process() { StartInfo = startInfo })
			{
				process.Start();
				// Blocks the calling thread, the UI thread if called from the UI, until the
				// packaging process finishes.
				process.WaitForExit();
			}
		}
	}
}
