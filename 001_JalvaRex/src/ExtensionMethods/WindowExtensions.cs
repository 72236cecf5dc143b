/*
 * Removes the system menu, and with it the caption buttons and icon, by clearing WS_SYSMENU in the
 * window's Win32 style; it needs an existing window handle.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using JalvaRex.PInvoke.User32;

namespace JalvaRex.ExtensionMethods
{
	public static class WindowExtensions
	{
		private const int GWL_STYLE = -16;
		private const int WS_SYSMENU = 0x80000;

		public static void HideSystemMenu(this Window window)
		{
			lock (window)
			{
				var wih = new WindowInteropHelper(window);
				IntPtr handle = wih.Handle;

				var value = (int)NativeMethods.GetWindowLongPtr(handle, GWL_STYLE);
				value &= ~WS_SYSMENU;

				NativeMethods.SetWindowLongPtr(handle, GWL_STYLE, new IntPtr(value));
			}
		}
	}
}
