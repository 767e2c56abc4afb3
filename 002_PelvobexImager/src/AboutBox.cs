using System.Windows.Forms;

namespace Pelvobex.Imager
{
    /// <summary>
    /// Shows the product version and the message it is given (the licence state).
    /// </summary>
    public class AboutBox : Form
    {
        private Label versionLabel;
        private Label messageLabel;
        private Button okButton;

        public AboutBox(string message)
        {
            InitializeComponent();
            versionLabel.Text = "ImageView  Version " + Application.ProductVersion;
            messageLabel.Text = message;
        }

        private void InitializeComponent()
        {
            this.versionLabel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // versionLabel
            // 
            this.versionLabel.Location = new System.Drawing.Point(12, 15);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(300, 20);
            // 
            // messageLabel
            // 
            this.messageLabel.Location = new System.Drawing.Point(12, 45);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(300, 60);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(232, 112);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            // 
            // AboutBox
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(325, 152);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About ImageView";
            this.ResumeLayout(false);
        }
    }
}
