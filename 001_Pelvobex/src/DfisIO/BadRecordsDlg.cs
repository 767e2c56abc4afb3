/*
 * Shows the outcome of a load that found invalid records. The constructor fills the file box,
 * three summary labels and a text box holding one line per error record, and keeps the collection
 * so Save can call its WriteToFile. On load, summary labels with empty text are hidden, the rest
 * get one common size and are stacked under the results header, and the caption and text box move
 * up to close the gap while the text box keeps its bottom edge. With a null collection the labels
 * keep their designer text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Pelvobex.DfisIO
{
    /// <summary>
    /// Dialog shown when records are not loaded due to invalid data.
    /// </summary>
    public class BadRecordsDlg : BaseDlg
    {
        private ErrorRecordsCollection _errors;

        private System.Windows.Forms.Label lblSuccessful;
        private System.Windows.Forms.RichTextBox rtbData;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.Label lblInvalids;
        private System.Windows.Forms.Label lblOmitted;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.TextBox txtFile;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblResults;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes an instance of this class.
        /// </summary>
        public BadRecordsDlg(int total, ErrorRecordsCollection errors)
        {
            InitializeComponent();
            _errors = errors;

            if (null != errors)
            {
                txtFile.Text = errors.File;
                // Records neither loaded with invalid data nor omitted count as successful: total
                // 100, 3 loaded invalid, 2 omitted gives "95 of 100".
                lblSuccessful.Text =
                    PelvobexBase.Format("{0} of {1} records loaded successfully", total - errors.RecordsLoaded -
                    errors.RecordsOmitted, total);

                int count = errors.RecordsLoaded;
                if (0 < count)
                    lblInvalids.Text = PelvobexBase.Format(
                        "{0} of {1} records loaded with invalid data", errors.RecordsLoaded, total);
                else
                    lblInvalids.Text = string.Empty;

                // The test uses entries in the collection not counted as loaded, while the message
                // shows RecordsOmitted; Count 5 with 3 loaded gives 2, so the label is shown.
                count = errors.Count - count;
                if (0 < count)
                    lblOmitted.Text = PelvobexBase.Format(
                        "{0} of {1} records omitted due to invalid data", errors.RecordsOmitted, total);
                else
                    lblOmitted.Text = string.Empty;

                // Each error record's ToString becomes one line of the text box.
                StringBuilder sb = new StringBuilder(5000);
                foreach (ErrorRecord er in errors)
                    sb.AppendLine(er.ToString());
                rtbData.Text = sb.ToString();
            }
        }

        private void BadRecordsDlg_Load(object sender, EventArgs e)
        {
            // The designer gap between the omitted label and the caption is read before
            // PrepareLabelsForDisplay moves the labels, so it can be reapplied below whichever
            // label ends up last.
            int dif = lblCaption.Top - lblOmitted.Top;
            Label label = PrepareLabelsForDisplay();

            // The caption only ever moves up, to sit one designer gap below the last shown label;
            // it never moves down.
            if (lblCaption.Top > label.Top + dif)
            {
                int rtfDif = rtbData.Top - lblCaption.Top;
                // The old bottom is kept so the text box grows by as much as it moved up.
                int bottom = rtbData.Bottom;
                lblCaption.Location = new Point(lblCaption.Left, label.Top + dif);
                rtbData.Location = new Point(rtbData.Left, lblCaption.Top + rtfDif);

                rtbData.Size = new Size(rtbData.Width, bottom - rtbData.Top);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            _errors.WriteToFile();
        }

        /// <summary>
        /// Adjusts labels for display based on the lengths
        /// of the messages in the labels.
        /// </summary>
        /// <returns>The last label displayed.</returns>
        private Label PrepareLabelsForDisplay()
        {
            // Starts at the successful label's size and grows to the largest width and height
            // among the shown labels.
            Label last = lblSuccessful;
            Size size = new Size(lblSuccessful.Width, lblSuccessful.Height);

            if (0 == lblInvalids.Text.Length)
                lblInvalids.Visible = false;
            else
            {
                last = lblInvalids;
                if (size.Width < last.Width)
                    size.Width = last.Width;
                if (size.Height < last.Height)
                    size.Height = last.Height;
            }

            if (0 == lblOmitted.Text.Length)
                lblOmitted.Visible = false;
            else
            {
                last = lblOmitted;
                if (size.Width < last.Width)
                    size.Width = last.Width;
                if (size.Height < last.Height)
                    size.Height = last.Height;
            }

            PrepareLabels(size);

            return last;
        }

        /// <summary>
        /// Each shown label is placed directly under the previous shown one, so hidden labels leave
        /// no gap.
        /// </summary>
        private void PrepareLabels(Size size)
        {
            PrepareLabel(lblResults, size, null);
            PrepareLabel(lblSuccessful, size, lblResults);
            if (lblInvalids.Visible)
                PrepareLabel(lblInvalids, size, lblSuccessful);
            if (lblOmitted.Visible)
                PrepareLabel(lblOmitted, size,
                    lblInvalids.Visible ? lblInvalids : lblSuccessful);
        }

        private static void PrepareLabel(Label label, Size size, Label previous)
        {
            // AutoSize is turned off so the assigned size is not replaced by the text's own size.
            label.AutoSize = false;
            // The header has no previous label, so it keeps its height and position and takes only
            // the common width.
            label.Size = new Size(size.Width, previous == null ? label.Height : size.Height);
            if (previous != null)
                label.Location = new Point(label.Left, previous.Top + previous.Height);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblSuccessful = new System.Windows.Forms.Label();
            this.rtbData = new System.Windows.Forms.RichTextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblCaption = new System.Windows.Forms.Label();
            this.lblInvalids = new System.Windows.Forms.Label();
            this.lblOmitted = new System.Windows.Forms.Label();
            this.lblFile = new System.Windows.Forms.Label();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblResults = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblSuccessful
            // 
            this.lblSuccessful.AutoSize = true;
            this.lblSuccessful.BackColor = System.Drawing.SystemColors.Window;
            this.lblSuccessful.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSuccessful.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSuccessful.Location = new System.Drawing.Point(16, 138);
            this.lblSuccessful.Name = "lblSuccessful";
            this.lblSuccessful.Size = new System.Drawing.Size(71, 19);
            this.lblSuccessful.TabIndex = 0;
            this.lblSuccessful.Text = "successful";
            // 
            // rtbData
            // 
            this.rtbData.AcceptsTab = true;
            this.rtbData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.rtbData.Location = new System.Drawing.Point(16, 252);
            this.rtbData.Name = "rtbData";
            this.rtbData.Size = new System.Drawing.Size(942, 373);
            this.rtbData.TabIndex = 1;
            this.rtbData.Text = "";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(878, 640);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 30);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(792, 640);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(80, 30);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.Location = new System.Drawing.Point(15, 232);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(159, 17);
            this.lblCaption.TabIndex = 4;
            this.lblCaption.Text = "Bad Record Information:";
            // 
            // lblInvalids
            // 
            this.lblInvalids.AutoSize = true;
            this.lblInvalids.BackColor = System.Drawing.SystemColors.Window;
            this.lblInvalids.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInvalids.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInvalids.Location = new System.Drawing.Point(16, 161);
            this.lblInvalids.Name = "lblInvalids";
            this.lblInvalids.Size = new System.Drawing.Size(47, 19);
            this.lblInvalids.TabIndex = 5;
            this.lblInvalids.Text = "invalid";
            // 
            // lblOmitted
            // 
            this.lblOmitted.AutoSize = true;
            this.lblOmitted.BackColor = System.Drawing.SystemColors.Window;
            this.lblOmitted.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblOmitted.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOmitted.Location = new System.Drawing.Point(16, 184);
            this.lblOmitted.Name = "lblOmitted";
            this.lblOmitted.Size = new System.Drawing.Size(57, 19);
            this.lblOmitted.TabIndex = 6;
            this.lblOmitted.Text = "omitted";
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(13, 56);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(31, 17);
            this.lblFile.TabIndex = 7;
            this.lblFile.Text = "File:";
            // 
            // txtFile
            // 
            this.txtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFile.Location = new System.Drawing.Point(16, 77);
            this.txtFile.Name = "txtFile";
            this.txtFile.ReadOnly = true;
            this.txtFile.Size = new System.Drawing.Size(942, 24);
            this.txtFile.TabIndex = 8;
            this.txtFile.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(12, 21);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(946, 21);
            this.lblTitle.TabIndex = 9;
            this.lblTitle.Text = "Load Results";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblResults
            // 
            this.lblResults.AutoSize = true;
            this.lblResults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblResults.Font = new System.Drawing.Font("Tahoma", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblResults.Location = new System.Drawing.Point(16, 115);
            this.lblResults.Name = "lblResults";
            this.lblResults.Size = new System.Drawing.Size(67, 23);
            this.lblResults.TabIndex = 10;
            this.lblResults.Text = "Results";
            this.lblResults.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BadRecordsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(977, 691);
            this.Controls.Add(this.lblResults);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.lblOmitted);
            this.Controls.Add(this.lblInvalids);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.rtbData);
            this.Controls.Add(this.lblSuccessful);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Name = "BadRecordsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BadRecordsDlg";
            this.Load += new System.EventHandler(this.BadRecordsDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
