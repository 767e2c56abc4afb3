using System;
using System.Runtime.InteropServices;

namespace Pelvobex.Imager {
    /// <summary>
    /// Window messages sent between ImageView instances.
    /// </summary>
    internal enum WM {
        APP = 0x8000
    }

    /// <summary>
    /// user32 functions (under Mono the stand-in in stubs/user32, mapped in App.config).
    /// </summary>
    internal static class NativeMethods {
        [DllImport("user32.dll")]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr LoadCursorFromFile(string fileName);
    }
}
