/*
 * Loads the stored print settings into the controls when constructed and writes them back on OK.
 * Setting printerBox.SelectedItem raises SelectedIndexChanged, which fills paperBox for that
 * printer, so paperName has to be read before the printer is selected. okButton has no
 * DialogResult of its own; okButton_Click sets it, and that is what closes the form.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    /// <summary>
    /// Keeps the printer, paper, orientation, fit and auto-orient choices under Printer Settings
    /// (Last Printer, Paper Name, Orientation 1 = landscape, FitPrintImage, AutoOrientation) and
    /// closes with Yes when auto-orient is on, No when it is off, Cancel when cancelled.
    /// </summary>
    public class PrintSetup : Form
    {
        private string paperName;
        private Label printerLabel;
        private ComboBox printerBox;
        private Label paperLabel;
        private ComboBox paperBox;
        private RadioButton portraitButton;
        private RadioButton landscapeButton;
        private CheckBox fitBox;
        private CheckBox autoOrientBox;
        private Button okButton;
        private Button cancelButton;

        public PrintSetup()
        {
            InitializeComponent();
            using (ImageViewRegistry reg = new ImageViewRegistry())
            {
                paperName = reg.ReadProfileString("Printer Settings", "Paper Name", true);
                // A missing value gives 2, which is not 1, so orientation falls back to portrait
                // and the two check boxes start unticked.
                landscapeButton.Checked = 1 == reg.ReadProfileInt("Printer Settings", "Orientation", 2, true);
                portraitButton.Checked = !landscapeButton.Checked;
                fitBox.Checked = 1 == reg.ReadProfileInt("Printer Settings", "FitPrintImage", 2, true);
                autoOrientBox.Checked = 1 == reg.ReadProfileInt("Printer Settings", "AutoOrientation", 2, true);
                foreach (string printer in PrinterSettings.InstalledPrinters)
                    printerBox.Items.Add(printer);
                // The system default printer is used only when the stored name is null.
                printerBox.SelectedItem = reg.ReadProfileString("Printer Settings", "Last Printer", true) ?? new PrinterSettings().PrinterName;
            }
        }

        /// <summary>
        /// Lists the papers of the chosen printer and selects the stored one, else its default.
        /// </summary>
        private void printerBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrinterSettings settings = new PrinterSettings();
            // Once PrinterName is set, PaperSizes and DefaultPageSettings report that printer's
            // papers.
            settings.PrinterName = (string)printerBox.SelectedItem;
            paperBox.Items.Clear();
            foreach (PaperSize size in settings.PaperSizes)
                paperBox.Items.Add(size.PaperName);
            // paperName stays as read at start, so every printer change tries that stored paper
            // and falls back to the printer's default only when none was stored.
            paperBox.SelectedItem = paperName ?? settings.DefaultPageSettings.PaperSize.PaperName;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            using (ImageViewRegistry reg = new ImageViewRegistry())
            {
                // When nothing is selected, the stored printer or paper name is left as it was.
                if (printerBox.SelectedItem != null)
                    reg.WriteProfileString("Printer Settings", "Last Printer", (string)printerBox.SelectedItem);
                if (paperBox.SelectedItem != null)
                    reg.WriteProfileString("Printer Settings", "Paper Name", (string)paperBox.SelectedItem);
                reg.WriteProfileInt("Printer Settings", "Orientation", landscapeButton.Checked ? 1 : 0);
                reg.WriteProfileInt("Printer Settings", "FitPrintImage", fitBox.Checked ? 1 : 0);
                reg.WriteProfileInt("Printer Settings", "AutoOrientation", autoOrientBox.Checked ? 1 : 0);
            }
            // Enter (AcceptButton) also arrives here, so pressing it both saves and closes.
            DialogResult = autoOrientBox.Checked ? DialogResult.Yes : DialogResult.No;
        }

        private void InitializeComponent()
        {
            this.printerLabel = new System.Windows.Forms.Label();
            this.printerBox = new System.Windows.Forms.ComboBox();
            this.paperLabel = new System.Windows.Forms.Label();
            this.paperBox = new System.Windows.Forms.ComboBox();
            this.portraitButton = new System.Windows.Forms.RadioButton();
            this.landscapeButton = new System.Windows.Forms.RadioButton();
            this.fitBox = new System.Windows.Forms.CheckBox();
            this.autoOrientBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // printerLabel
            // 
            this.printerLabel.Location = new System.Drawing.Point(12, 17);
            this.printerLabel.Size = new System.Drawing.Size(70, 20);
            this.printerLabel.Text = "Printer";
            // 
            // printerBox
            // 
            this.printerBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.printerBox.Location = new System.Drawing.Point(85, 14);
            this.printerBox.Name = "printerBox";
            this.printerBox.Size = new System.Drawing.Size(260, 24);
            this.printerBox.TabIndex = 0;
            this.printerBox.SelectedIndexChanged += new System.EventHandler(this.printerBox_SelectedIndexChanged);
            // 
            // paperLabel
            // 
            this.paperLabel.Location = new System.Drawing.Point(12, 49);
            this.paperLabel.Size = new System.Drawing.Size(70, 20);
            this.paperLabel.Text = "Paper";
            // 
            // paperBox
            // 
            this.paperBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.paperBox.Location = new System.Drawing.Point(85, 46);
            this.paperBox.Name = "paperBox";
            this.paperBox.Size = new System.Drawing.Size(260, 24);
            this.paperBox.TabIndex = 1;
            // 
            // portraitButton
            // 
            this.portraitButton.Location = new System.Drawing.Point(85, 80);
            this.portraitButton.Name = "portraitButton";
            this.portraitButton.Size = new System.Drawing.Size(110, 24);
            this.portraitButton.TabIndex = 2;
            this.portraitButton.Text = "Portrait";
            // 
            // landscapeButton
            // 
            this.landscapeButton.Location = new System.Drawing.Point(200, 80);
            this.landscapeButton.Name = "landscapeButton";
            this.landscapeButton.Size = new System.Drawing.Size(110, 24);
            this.landscapeButton.TabIndex = 3;
            this.landscapeButton.Text = "Landscape";
            // 
            // fitBox
            // 
            this.fitBox.Location = new System.Drawing.Point(85, 110);
            this.fitBox.Name = "fitBox";
            this.fitBox.Size = new System.Drawing.Size(260, 24);
            this.fitBox.TabIndex = 4;
            this.fitBox.Text = "Fit image to page";
            // 
            // autoOrientBox
            // 
            this.autoOrientBox.Location = new System.Drawing.Point(85, 138);
            this.autoOrientBox.Name = "autoOrientBox";
            this.autoOrientBox.Size = new System.Drawing.Size(260, 24);
            this.autoOrientBox.TabIndex = 5;
            this.autoOrientBox.Text = "Auto orient";
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(170, 175);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 6;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(265, 175);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 28);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "Cancel";
            // 
            // PrintSetup
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(360, 215);
            this.Controls.Add(this.printerLabel);
            this.Controls.Add(this.printerBox);
            this.Controls.Add(this.paperLabel);
            this.Controls.Add(this.paperBox);
            this.Controls.Add(this.portraitButton);
            this.Controls.Add(this.landscapeButton);
            this.Controls.Add(this.fitBox);
            this.Controls.Add(this.autoOrientBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintSetup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Print Setup";
            this.ResumeLayout(false);
        }
    }
}
