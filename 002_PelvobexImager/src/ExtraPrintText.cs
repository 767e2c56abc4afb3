using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    /// <summary>
    /// The extra text printed on every page, from Printer Settings: "Extra TimeStamp or text" holds
    /// "TimeStamp" or a first text line, "Extra Text" the other line, "Extra Text Origin" Top or
    /// Bottom (kept upper case here, as PrintEngine compares it) and "Extra Text X,Y" the offset.
    /// PrintEngine reads the settings; administrators change them through ShowDialog.
    /// </summary>
    public class ExtraPrintText : Form
    {
        private const string TimeStampValue = "TimeStamp";

        internal bool NoExtraText { get; private set; }
        internal bool TimeStamp { get; private set; }
        internal bool TwoLineText { get; private set; }
        internal string ExtraText1 { get; private set; }
        internal string ExtraText2 { get; private set; }
        internal string ExtraTextOrigin { get; private set; }
        internal Point ExtraTextPos { get; private set; }

        private CheckBox timeStampBox;
        private Label text1Label;
        private TextBox text1Box;
        private Label text2Label;
        private TextBox text2Box;
        private Label originLabel;
        private ComboBox originBox;
        private NumericUpDown xBox;
        private NumericUpDown yBox;
        private Button okButton;
        private Button cancelButton;

        public ExtraPrintText()
        {
            InitializeComponent();
            using (ImageViewRegistry reg = new ImageViewRegistry())
            {
                ExtraText1 = reg.ReadProfileString("Printer Settings", "Extra TimeStamp or text", false) ?? "";
                ExtraText2 = reg.ReadProfileString("Printer Settings", "Extra Text", false) ?? "";
                ExtraTextOrigin = (reg.ReadProfileString("Printer Settings", "Extra Text Origin", false) ?? "Top").ToUpper();
                string[] xy = (reg.ReadProfileString("Printer Settings", "Extra Text X,Y", false) ?? "").Split(',');
                ExtraTextPos = xy.Length == 2 ? new Point(int.Parse(xy[0]), int.Parse(xy[1])) : Point.Empty;
            }
            TimeStamp = ExtraText1 == TimeStampValue;
            TwoLineText = !TimeStamp && ExtraText1.Length > 0;
            NoExtraText = ExtraText1.Length == 0 && ExtraText2.Length == 0;

            timeStampBox.Checked = TimeStamp;
            text1Box.Text = TimeStamp ? "" : ExtraText1;
            text2Box.Text = ExtraText2;
            originBox.SelectedIndex = ExtraTextOrigin == "BOTTOM" ? 1 : 0;
            xBox.Value = ExtraTextPos.X;
            yBox.Value = ExtraTextPos.Y;
        }

        private void timeStampBox_CheckedChanged(object sender, EventArgs e)
        {
            text1Box.Enabled = !timeStampBox.Checked;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            using (ImageViewRegistry reg = new ImageViewRegistry())
            {
                reg.WriteImagerProfileString("Printer Settings", "Extra TimeStamp or text", timeStampBox.Checked ? TimeStampValue : text1Box.Text);
                reg.WriteImagerProfileString("Printer Settings", "Extra Text", text2Box.Text);
                reg.WriteImagerProfileString("Printer Settings", "Extra Text Origin", (string)originBox.SelectedItem);
                reg.WriteImagerProfileString("Printer Settings", "Extra Text X,Y", xBox.Value + "," + yBox.Value);
            }
        }

        private void InitializeComponent()
        {
            this.timeStampBox = new System.Windows.Forms.CheckBox();
            this.text1Label = new System.Windows.Forms.Label();
            this.text1Box = new System.Windows.Forms.TextBox();
            this.text2Label = new System.Windows.Forms.Label();
            this.text2Box = new System.Windows.Forms.TextBox();
            this.originLabel = new System.Windows.Forms.Label();
            this.originBox = new System.Windows.Forms.ComboBox();
            this.xBox = new System.Windows.Forms.NumericUpDown();
            this.yBox = new System.Windows.Forms.NumericUpDown();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // timeStampBox
            // 
            this.timeStampBox.Location = new System.Drawing.Point(12, 12);
            this.timeStampBox.Name = "timeStampBox";
            this.timeStampBox.Size = new System.Drawing.Size(330, 24);
            this.timeStampBox.TabIndex = 0;
            this.timeStampBox.Text = "Print the time stamp as the first line";
            this.timeStampBox.CheckedChanged += new System.EventHandler(this.timeStampBox_CheckedChanged);
            // 
            // text1Label, text1Box
            // 
            this.text1Label.Location = new System.Drawing.Point(12, 47);
            this.text1Label.Size = new System.Drawing.Size(80, 20);
            this.text1Label.Text = "First line";
            this.text1Box.Location = new System.Drawing.Point(95, 44);
            this.text1Box.Name = "text1Box";
            this.text1Box.Size = new System.Drawing.Size(250, 22);
            this.text1Box.TabIndex = 1;
            // 
            // text2Label, text2Box
            // 
            this.text2Label.Location = new System.Drawing.Point(12, 79);
            this.text2Label.Size = new System.Drawing.Size(80, 20);
            this.text2Label.Text = "Extra text";
            this.text2Box.Location = new System.Drawing.Point(95, 76);
            this.text2Box.Name = "text2Box";
            this.text2Box.Size = new System.Drawing.Size(250, 22);
            this.text2Box.TabIndex = 2;
            // 
            // originLabel, originBox, xBox, yBox
            // 
            this.originLabel.Location = new System.Drawing.Point(12, 111);
            this.originLabel.Size = new System.Drawing.Size(80, 20);
            this.originLabel.Text = "From, X, Y";
            this.originBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.originBox.Items.AddRange(new object[] { "Top", "Bottom" });
            this.originBox.Location = new System.Drawing.Point(95, 108);
            this.originBox.Name = "originBox";
            this.originBox.Size = new System.Drawing.Size(90, 24);
            this.originBox.TabIndex = 3;
            this.xBox.Location = new System.Drawing.Point(195, 108);
            this.xBox.Maximum = new decimal(5000);
            this.xBox.Name = "xBox";
            this.xBox.Size = new System.Drawing.Size(70, 22);
            this.xBox.TabIndex = 4;
            this.yBox.Location = new System.Drawing.Point(275, 108);
            this.yBox.Maximum = new decimal(5000);
            this.yBox.Name = "yBox";
            this.yBox.Size = new System.Drawing.Size(70, 22);
            this.yBox.TabIndex = 5;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(170, 148);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 6;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(265, 148);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 28);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "Cancel";
            // 
            // ExtraPrintText
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(360, 190);
            this.Controls.Add(this.timeStampBox);
            this.Controls.Add(this.text1Label);
            this.Controls.Add(this.text1Box);
            this.Controls.Add(this.text2Label);
            this.Controls.Add(this.text2Box);
            this.Controls.Add(this.originLabel);
            this.Controls.Add(this.originBox);
            this.Controls.Add(this.xBox);
            this.Controls.Add(this.yBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExtraPrintText";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Print Text";
            this.ResumeLayout(false);
        }
    }
}
