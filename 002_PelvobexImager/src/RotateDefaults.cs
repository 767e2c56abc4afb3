/*
 * Shows the saved default rotation of three file types in drop-down lists, each loaded from the
 * registry section Settings, and writes all three back only when OK is clicked. Cancel closes
 * without writing.
 */
using System;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    /// <summary>
    /// Default rotation of C4, CALS and TIFF files opened afterwards, kept as Settings\C4Default,
    /// CalDefault and TifDefault ("none", "Right", "Left" or "180"). ImageViewInit shows it too.
    /// </summary>
    public class RotateDefaults : Form
    {
        /// <summary>
        /// valueNames, fileTypes and rotationBoxes are parallel by index, so adding a file type
        /// means extending both arrays.
        /// </summary>
        private static readonly string[] valueNames = { "C4Default", "CalDefault", "TifDefault" };
        private static readonly string[] fileTypes = { "C4 files", "CALS files", "TIFF files" };
        private ComboBox[] rotationBoxes;
        private Button okButton;
        private Button cancelButton;

        public RotateDefaults()
        {
            InitializeComponent();
            using (ImageViewRegistry reg = new ImageViewRegistry())
            {
                // A missing value reads as "none", and an unknown string gives IndexOf -1, which
                // Math.Max turns into index 0, "none".
                for (int i = 0; i < valueNames.Length; i++)
                    rotationBoxes[i].SelectedIndex = Math.Max(0, rotationBoxes[i].Items.IndexOf(reg.ReadProfileString("Settings", valueNames[i], true) ?? "none"));
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            using (ImageViewRegistry reg = new ImageViewRegistry())
            {
                // Every box was given an index of at least 0, so SelectedItem is one of the four
                // strings.
                for (int i = 0; i < valueNames.Length; i++)
                    reg.WriteProfileString("Settings", valueNames[i], (string)rotationBoxes[i].SelectedItem);
            }
        }

        private void InitializeComponent()
        {
            this.rotationBoxes = new ComboBox[valueNames.Length];
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            for (int i = 0; i < valueNames.Length; i++)
            {
                Label label = new System.Windows.Forms.Label();
                label.Location = new System.Drawing.Point(12, 17 + i * 32);
                label.Size = new System.Drawing.Size(90, 20);
                label.Text = fileTypes[i];
                this.rotationBoxes[i] = new System.Windows.Forms.ComboBox();
                this.rotationBoxes[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.rotationBoxes[i].Items.AddRange(new object[] { "none", "Right", "Left", "180" });
                this.rotationBoxes[i].Location = new System.Drawing.Point(105, 14 + i * 32);
                this.rotationBoxes[i].Name = valueNames[i];
                this.rotationBoxes[i].Size = new System.Drawing.Size(100, 24);
                this.rotationBoxes[i].TabIndex = i;
                this.Controls.Add(label);
                this.Controls.Add(this.rotationBoxes[i]);
            }
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(30, 112);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(125, 112);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 28);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            // 
            // RotateDefaults
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(225, 155);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RotateDefaults";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Default Rotation";
            this.ResumeLayout(false);
        }
    }
}
