/*
 * Lets a console program suppress the window's close button and receive console control signals
 * through ClosedEvent. DisableCloseButton registers ConsoleCtrlCheck as a Win32 console control
 * handler and then removes Close from the window's system menu. Every signal the handler gets is
 * forwarded to ClosedEvent, whatever its type.
 */
using System;
using System.Runtime.InteropServices;

namespace R.ConsoleProcess
{
    public static class RconsoleControl
    {
        public delegate Boolean HandlerRoutine(CtrlTypes CtrlType);

        public static event HandlerRoutine ClosedEvent;

        private const int MF_BYCOMMAND = 0x00000000;
        private const int SC_CLOSE = 0xF060;

        private static HandlerRoutine ctrlHandler;

        public static void DisableCloseButton()
        {
            // The delegate is kept in a static field so the garbage collector cannot reclaim it
            // while native code still holds the callback.
            ctrlHandler = new HandlerRoutine(ConsoleCtrlCheck);
            SetConsoleCtrlHandler(ctrlHandler, true);

            // Deleting SC_CLOSE by command from the system menu also greys out the title-bar close
            // button.
            DeleteMenu(GetSystemMenu(GetConsoleWindow(), false), SC_CLOSE, MF_BYCOMMAND);
        }

        private static Boolean ConsoleCtrlCheck(CtrlTypes ctrlType)
        {
            if (ClosedEvent != null) ClosedEvent(ctrlType);

            // Returning true reports the signal as handled, so handlers further down the chain are
            // not called for it.
            return true;
        }
        
        #region WinApi
        [DllImport("user32.dll")]
        private static extern int DeleteMenu(IntPtr hMenu, int nPosition, int wFlags);

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("Kernel32")]
        private static extern bool SetConsoleCtrlHandler(HandlerRoutine Handler, bool Add);
        
        #endregion
    }
}
