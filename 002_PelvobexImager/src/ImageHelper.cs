using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    /// <summary>
    /// Shared values of the main form's menu handlers (help file, print font, Save As filters).
    /// </summary>
    internal static class ImageHelper
    {
        internal static string productPath = Application.ExecutablePath;
        internal static Font TextFont;
        internal static Form _helpWindow;
        internal static IEnumerable<string> filtername = new string[] { "Image Files (*.c4;*.cal;*.rle;*.tif;*.bmp;*.jpg)", "Text Files (*.txt)" };
    }
}
