/*
 * The constructor takes the extensions ending in "plot" from ImageViewRegistry.FileExtList. It
 * reads each one's Software\Classes default value and shows one checkbox per extension, checked
 * when that value contains "ImageView". okButton_Click then writes or deletes the association for
 * each box. associated keeps the state found at opening, so a key is deleted only for a type that
 * was associated then.
 */
using System;
using System.Windows.Forms;

namespace PELVOBEX.PO.ImageViewInit
{
    /// <summary>
    /// Auto print: ImageView prints a "…plot" file it is opened with and closes. Each checked plot
    /// type gets Software\Classes\.ext = ImageView.ext, the ProgID with the open, print and printto
    /// verbs that FirstTimeInstall registers; an unchecked one is released. Uninstall removes every
    /// plot type. The names are the plot part of ImageViewInit's mimeName.
    /// </summary>
    internal class AutoPrint : Form
    {
        private static readonly string[] plotNames = { "Cals Auto Print - CT1PLOT", "Cals Type 1 PLOT", "Cals Auto Print - G4PLOT", "CCITT - CITPLOT", "EDMICS PLOT", "Run Length Encoded plot", "Tiff Group 4 PLOT", "Tiled Group 4 plot" };
        private readonly ImageViewRegistry ivr = new ImageViewRegistry();
        private readonly string[] plotExt;
        private readonly bool[] associated;
        private CheckedListBox typeList;
        private Button okButton;
        private Button cancelButton;

        internal AutoPrint()
        {
            InitializeComponent();
            plotExt = Array.FindAll(ivr.FileExtList, ext => ext.EndsWith("plot"));
            associated = new bool[plotExt.Length];
            for (int i = 0; i < plotExt.Length; i++)
            {
                string filetype = ivr.ReadSystemString(@"Software\Classes\." + plotExt[i], "");
                associated[i] = filetype != null && filetype.Contains("ImageView");
                // plotNames[i] pairs with plotExt[i] by position, so FileExtList must list the
                // plot extensions in the same order as plotNames and hold no more than eight of
                // them.
                typeList.Items.Add(plotNames[i] + "  (." + plotExt[i] + ")", associated[i]);
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < plotExt.Length; i++)
            {
                if (typeList.GetItemChecked(i))
                    ivr.WriteSystemString("." + plotExt[i], "", "ImageView." + plotExt[i]);
                else if (associated[i])
                    ivr.DeleteSystemKey(@"Software\Classes\", "." + plotExt[i]);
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
            this.typeList.Size = new System.Drawing.Size(330, 150);
            this.typeList.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(167, 175);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(262, 175);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 28);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            // 
            // AutoPrint
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(355, 215);
            this.Controls.Add(this.typeList);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoPrint";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Auto Print";
            this.ResumeLayout(false);
        }
    }
}
