using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Pelvobex.Imager {
    /// <summary>
    /// A top-level window and its title.
    /// </summary>
    internal class EnumWindowsItem {
        public EnumWindowsItem(IntPtr handle, string text) {
            Handle = handle;
            Text = text;
        }

        public IntPtr Handle { get; private set; }
        public string Text { get; private set; }
    }

    /// <summary>
    /// Lists the top-level windows of the desktop with their titles.
    /// </summary>
    internal class EnumWindows {
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool enumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        private List<EnumWindowsItem> items = new List<EnumWindowsItem>();

        public List<EnumWindowsItem> Items {
            get { return items; }
        }

        /// <summary>
        /// Fills Items anew.
        /// </summary>
        /// <returns>The number of windows found.</returns>
        public int GetWindows() {
            items.Clear();
            enumWindows(delegate(IntPtr hWnd, IntPtr lParam) {
                StringBuilder text = new StringBuilder(256);
                GetWindowText(hWnd, text, text.Capacity);
                items.Add(new EnumWindowsItem(hWnd, text.ToString()));
                return true;
            }, IntPtr.Zero);
            return items.Count;
        }
    }
}
