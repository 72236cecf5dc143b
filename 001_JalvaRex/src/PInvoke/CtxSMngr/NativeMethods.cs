/*
 * Wraps the functions exported by CtxSMngr.dll in managed methods that return plain results. Each
 * wrapper forwards its arguments, passing an owner window as an integer handle where one is
 * needed, and turns the native int into a bool, except DaysRunning, which returns it unchanged.
 * The wrappers share no state and need no particular call order.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace JalvaRex.PInvoke.CtxSMngr
{
    static class NativeMethods
    {
        #region Imports

        /// <summary>
        /// Every import uses the Cdecl calling convention and sends strings as UTF-16 pointers
        /// (LPWStr); these must match the native exports, or the stack or the text will be
        /// corrupted.
        /// </summary>
        [DllImport("CtxSMngr.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CtxSMngrCheck([MarshalAs(UnmanagedType.LPWStr)]string sProduct);

        [DllImport("CtxSMngr.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CtxSMngrIsCheck(int hwnd, ref int id, [MarshalAs(UnmanagedType.LPWStr)]string serial);

        [DllImport("CtxSMngr.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CtxSMngrRegisterSerialNumber(int hwnd, ref int id, [MarshalAs(UnmanagedType.LPWStr)]string serial);

        [DllImport("CtxSMngr.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CtxSMngrRegisterProduct(int hwnd, ref int id, [MarshalAs(UnmanagedType.LPWStr)]string product);

        [DllImport("CtxSMngr.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CtxSMngrDaysRunning(int hwnd, ref int id, [MarshalAs(UnmanagedType.LPWStr)]string product);

        #endregion

        #region Wrapper for NativeMethods

        /// <summary>
        /// Any nonzero native result counts as true, so both 1 and -1 mean registered.
        /// </summary>
        internal static bool IsRegistered(string product)
        {
            var result = CtxSMngrCheck(product);
            return result != 0;
        }

        /// <summary>
        /// WindowInteropHelper.Handle is IntPtr.Zero until the window has an HWND, so a window that
        /// has not been shown passes a handle of 0.
        /// </summary>
        internal static bool IsSerialValid(Window parent, int id, string serial)
        {
            var h = new WindowInteropHelper(parent);
            // Because id is a by-value parameter, ref id passes only this method's copy, and the
            // caller never sees any value the native code writes back.
            var result = CtxSMngrIsCheck(h.Handle.ToInt32(), ref id, serial);
            return result != 0;
        }

        internal static bool RegisterSerial(Window parent, int id, string serial)
        {
            var h = new WindowInteropHelper(parent);
            var result = CtxSMngrRegisterSerialNumber(h.Handle.ToInt32(), ref id, serial);
            return result != 0;
        }

        internal static bool RegisterProduct(Window parent, int id, string product)
        {
            var h = new WindowInteropHelper(parent);
            var result = CtxSMngrRegisterProduct(h.Handle.ToInt32(), ref id, product);
            return result != 0;
        }

        /// <summary>
        /// Passes handle 0 and id 0, so no owner window is given, and returns the native count
        /// unchanged.
        /// </summary>
        internal static int DaysRunning(string product)
        {
            int id = 0;
            var result = CtxSMngrDaysRunning(0, ref id, product);
            return result;
        }
        #endregion
    }
}
