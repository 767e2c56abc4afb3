/*
 * The two track bars write straight into the owning ImageView's lineRotate and linePosX and
 * repaint the selected tab's picture box on every scroll, so each change shows at once. OK, which
 * also serves as the cancel button, only closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    /// <summary>
    /// Moves and tilts the reading line of the selected tab while the bars are dragged: sets the
    /// form's linePosX (height of the line's middle) and lineRotate (rise of its right end).
    /// </summary>
    public class TiltLine : Form
    {
        private readonly ImageView form;
        private readonly PictureBox pictureBox;
        private TrackBar tiltBar;
        private TrackBar positionBar;
        private Label tiltLabel;
        private Label positionLabel;
        private Button okButton;

        public TiltLine(ImageView form)
        {
            InitializeComponent();
            this.form = form;
            pictureBox = ImageView.GetPictureBox(form.tabControl.SelectedTab);
            // Tilt ranges over plus or minus half the picture box height: height 600 gives
            // -300..300. The stored values are clamped into range because TrackBar.Value throws
            // outside Minimum..Maximum.
            tiltBar.Maximum = pictureBox.Height / 2;
            tiltBar.Minimum = -tiltBar.Maximum;
            tiltBar.Value = Math.Max(tiltBar.Minimum, Math.Min(tiltBar.Maximum, form.lineRotate));
            positionBar.Maximum = pictureBox.Height;
            positionBar.Value = Math.Max(0, Math.Min(positionBar.Maximum, form.linePosX));
        }

        private void bar_Scroll(object sender, EventArgs e)
        {
            form.lineRotate = tiltBar.Value;
            form.linePosX = positionBar.Value;
            pictureBox.Refresh();
        }

        private void InitializeComponent()
        {
            this.tiltLabel = new System.Windows.Forms.Label();
            this.tiltBar = new System.Windows.Forms.TrackBar();
            this.positionLabel = new System.Windows.Forms.Label();
            this.positionBar = new System.Windows.Forms.TrackBar();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tiltLabel
            // 
            this.tiltLabel.Location = new System.Drawing.Point(12, 12);
            this.tiltLabel.Size = new System.Drawing.Size(90, 20);
            this.tiltLabel.Text = "Tilt";
            // 
            // tiltBar
            // 
            this.tiltBar.Location = new System.Drawing.Point(105, 8);
            this.tiltBar.Name = "tiltBar";
            this.tiltBar.Size = new System.Drawing.Size(250, 45);
            this.tiltBar.TabIndex = 0;
            this.tiltBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tiltBar.Scroll += new System.EventHandler(this.bar_Scroll);
            // 
            // positionLabel
            // 
            this.positionLabel.Location = new System.Drawing.Point(12, 62);
            this.positionLabel.Size = new System.Drawing.Size(90, 20);
            this.positionLabel.Text = "Position";
            // 
            // positionBar
            // 
            this.positionBar.Location = new System.Drawing.Point(105, 58);
            this.positionBar.Name = "positionBar";
            this.positionBar.Size = new System.Drawing.Size(250, 45);
            this.positionBar.TabIndex = 1;
            this.positionBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.positionBar.Scroll += new System.EventHandler(this.bar_Scroll);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(275, 110);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            // 
            // TiltLine
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(370, 150);
            this.Controls.Add(this.tiltLabel);
            this.Controls.Add(this.tiltBar);
            this.Controls.Add(this.positionLabel);
            this.Controls.Add(this.positionBar);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TiltLine";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Line Rotation";
            this.ResumeLayout(false);
        }
    }
}
