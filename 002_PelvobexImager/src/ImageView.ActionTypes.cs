using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Leadtools;
using Leadtools.Codecs;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using Leadtools.ImageProcessing.Effects;
using Leadtools.WinForms;

namespace Pelvobex.Imager {
    /// <summary>
    /// Extended WindowsForms.Form for generic programs need resource loader and SelectedForm[] processing
    /// </summary>
    public partial class ImageView : Form {
        internal static string AboutDialogMessage = "Not Licensed";
        static readonly string helpfile = "\\help\\ImageView.chm".Replace('\\', System.IO.Path.DirectorySeparatorChar);

        #region Nested Types

        /// <summary>
        /// Each member carries an explicit value from 0 to 7, so reordering or inserting members
        /// does not shift the numbers that existing code compares against.
        /// </summary>
        internal enum ActionTypes {
            Fit = 0,
            Zoom = 1,
            RotateLeft = 2,
            RotateRight = 3,
            FlipHorizontal = 4,
            FlipVertical = 5,
            Invert = 6,
            NoAction = 7
        }
        #endregion
    }
}
