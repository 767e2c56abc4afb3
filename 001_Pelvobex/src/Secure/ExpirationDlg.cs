/*
 * Shows a yes/no notice that an application expires in a given number of days, then fits the form
 * to the message. The constructor fills the text, title and colours from AppData. On Load,
 * ResizeMessageControl must run before ResizeDialog, because it records the right margin and the
 * height growth that ResizeDialog applies to the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Pelvobex.Secure
{
    partial class ExpirationDlg : Form
    {
        private int _growth;
        private int _rightPad;

        public ExpirationDlg(AppData data)
        {
            InitializeComponent();
            BackColor = data.BackColor;
            ForeColor = data.ForeColor;

            rtbMsg.Text = PelvobexBase.Format(Properties.Resources.FmtWillExpirePrompt, data.ApplicationName,
                data.RemainingDays, Environment.NewLine);
            Text = PelvobexBase.Format(Properties.Resources.FmtExpireNotice, data.ApplicationName);
        }

        private void ExpirationDlg_Load(object sender, EventArgs e)
        {
            rtbMsg.BackColor = BackColor;
            rtbMsg.ForeColor = ForeColor;
            ResizeMessageControl();
            ResizeDialog();
        }

        private void ResizeDialog()
        {
            int newWidth = rtbMsg.Location.X + rtbMsg.Size.Width + _rightPad;
            ClientSize = new Size(newWidth, ClientSize.Height + _growth);
        }
        private void ResizeMessageControl()
        {
            // Measured before the text box is resized, so the original right margin is kept; with
            // the designer sizes it is 336 - 313 - 10 = 13.
            _rightPad = ClientSize.Width - rtbMsg.Size.Width - rtbMsg.Location.X;
            int vertical = (int)(Screen.PrimaryScreen.Bounds.Height * 0.5);

            const int maximum = 325;

            using (Graphics g = rtbMsg.CreateGraphics())
            {
                SizeF size = g.MeasureString(rtbMsg.Text, rtbMsg.Font);

                //[1] width
                int newWidth = (int)Math.Ceiling(size.Width);
                // With the designer sizes the minimum is 263 - 26 = 237. A measured width of 200
                // is raised to 237, 280 stays at the current 313, and 500 is capped at 325.
                int minimum = MinimumSize.Width - 2 * _rightPad;
                if (newWidth < minimum)
                    newWidth = minimum;
                else
                    if (newWidth <= rtbMsg.Width)
                        newWidth = rtbMsg.Width;
                    else
                        if (newWidth > maximum)
                            newWidth = maximum;
                rtbMsg.Size = new Size(newWidth, rtbMsg.Height);

                //[2] height
                int lines = rtbMsg.GetLineFromCharIndex(rtbMsg.TextLength) + 1;
                int heightSave = rtbMsg.Height;
                Console.WriteLine("Lines = " + PelvobexBase.ToString(lines));
                size = g.MeasureString(Properties.Resources.ExpirationFormTitle, rtbMsg.Font);
                int lineHeight = (int)Math.Ceiling(size.Height) + 2; //+2 for spacing
                rtbMsg.Size = new Size(newWidth, lineHeight * lines);
                _growth = rtbMsg.Height - heightSave;

                //[3] activate scrollbar if height exceeds the half-screen height
                if (size.Height > vertical)
                    rtbMsg.ScrollBars = RichTextBoxScrollBars.Vertical;
            }
        }
    }
}
