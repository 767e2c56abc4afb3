/*
 * Shows one check box per file type, ticked from that type's MIME Types flag, and on OK writes or
 * removes the association and flag of each row. The constructor and okButton_Click both walk the
 * two static arrays by index, so list item i, extensions[i], mimeNames[i] and associated[i] always
 * describe the same type. Cancel writes nothing.
 */
using System;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    /// <summary>
    /// Associates the checked file types with ImageView (Software\Classes\.ext = ImageView.ext, the
    /// ProgID ImageViewInit registers) and marks each as ours with the DWORD MIME Types\name = 1
    /// in HKCU, where ImageViewInit's uninstall looks. Unchecking a type it marked releases it.
    /// The lists follow ImageViewInit's FileExtList and mimeName, entry for entry.
    /// </summary>
    public class FileExtensionsDialog : Form
    {
        /// <summary>
        /// extensions and mimeNames are parallel arrays and must keep the same length and order;
        /// list item i is added at index i, and OK reads it back by that index.
        /// </summary>
        private static readonly string[] extensions = { "bmp", "cal", "ct1", "g4", "cit", "c4", "dib", "ef", "nif", "rle", "tg4", "tif", "txt", "zrl", "bpti", "ct1plot", "calplot", "g4plot", "citplot", "c4plot", "rleplot", "tifplot", "tg4plot" };
        private static readonly string[] mimeNames = { "Bitmap MIME", "CALS Type 1 MIME", "CALS Type 1 - CT1 MIME", "CALS Type 1 - G4 MIME", "CCITT MIME", "EDMICS MIME", "Device Independent Bitmap MIME", "Group 4 Wrap MIME", "NIRS - NIFF MIME", "Run Length Encoded MIME", "Tiled Group 4 MIME", "Tiff Group 4 MIME", "Text MIME", "Zipped Redline Files MIME", "Batch Print To ImageView", "Cals Auto Print - CT1PLOT", "Cals Type 1 PLOT", "Cals Auto Print - G4PLOT", "CCITT - CITPLOT", "EDMICS PLOT", "Run Length Encoded plot", "Tiff Group 4 PLOT", "Tiled Group 4 plot" };
        /// <summary>
        /// The flags as read when the dialog opened. OK releases an unchecked type only if it was
        /// marked then, so types never marked by ImageView are left untouched.
        /// </summary>
        private readonly bool[] associated = new bool[extensions.Length];
        private CheckedListBox typeList;
        private Button okButton;
        private Button cancelButton;

        public FileExtensionsDialog()
        {
            InitializeComponent();
            using (ImageViewRegistry reg = new ImageViewRegistry())
            {
                for (int i = 0; i < extensions.Length; i++)
                {
                    // Only a stored value of exactly 1 ticks the box; a missing value (default 0)
                    // or any other number leaves it unticked.
                    associated[i] = 1 == reg.ReadProfileInt("MIME Types", mimeNames[i], 0, true);
                    typeList.Items.Add(mimeNames[i] + "  (." + extensions[i] + ")", associated[i]);
                }
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            using (ImageViewRegistry reg = new ImageViewRegistry())
            {
                for (int i = 0; i < extensions.Length; i++)
                {
                    // A checked type is written again on every OK, even when it was already
                    // associated.
                    if (typeList.GetItemChecked(i))
                    {
                        reg.WriteUserSystemString("." + extensions[i], "", "ImageView." + extensions[i]);
                        reg.WriteLocalProfileInt("MIME Types", mimeNames[i], 1);
                    }
                    else if (associated[i])
                    {
                        reg.deleteUserKey(@"Software\Classes", "." + extensions[i]);
                        reg.deleteMimeKey("MIME Types", mimeNames[i]);
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            this.typeList = new System.Windows.Forms.CheckedListBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // typeList
            // 
            this.typeList.CheckOnClick = true;
            this.typeList.Location = new System.Drawing.Point(12, 12);
            this.typeList.Name = "typeList";
            this.typeList.Size = new System.Drawing.Size(330, 400);
            this.typeList.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(167, 425);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(262, 425);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 28);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            // 
            // FileExtensionsDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(355, 465);
            this.Controls.Add(this.typeList);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileExtensionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set File Associations";
            this.ResumeLayout(false);
        }
    }
}
