/*
 * A Windows Forms user control that wraps a single TextBox for entering a file or folder path, on
 * top of FileControlBase, which holds the path, browsing style, display style and tool tips. Text
 * typed into the box is copied into FullPathName when the box validates. OnTextDataChanged then
 * rewrites the box from DisplayValue, recolours it and calls the base handler. With CheckExists
 * on, a path that does not exist is drawn in IndianRed. The first click after entering the box
 * selects all its text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Pelvobex.Properties;

namespace Pelvobex.Controls
{
    [ToolboxBitmap(typeof(TextBox))]
    [ToolboxItem(true)]
    public class FileTextBox : FileControlBase
    {
        /// <summary>
        /// Set by the first mouse click inside the box and cleared on Leave, so only that first
        /// click selects everything; later clicks place the caret normally.
        /// </summary>
        private bool _insideTextBox;
        private TextBox txtFile;
        private IContainer components = null;
        public FileTextBox()
        {
            this.InitializeComponent();
        }

        #region Properties

        [Category("Behavior"), Browsable(true), Description("Gets/Sets a flag indicating whether to check for the existence of the file or directory. When true not existing files and directory names will appear in red text."), DefaultValue("false")]
        public override bool CheckExists
        {
            get
            {
                return base.CheckExists;
            }

            set
            {
                base.CheckExists = value;
                // Turning the check off returns the box to the normal colour.
                AdjustForeColor();
            }
        }

        [Category("Behavior"), Browsable(true), Description("Gets/Sets the read only flag."), DefaultValue("false")]
        public bool ReadOnly
        {
            get
            {
                return txtFile.ReadOnly;
            }

            set
            {
                txtFile.ReadOnly = value;
                // Ties browsing to the read-only flag: making the box read-only turns browsing
                // off, and clearing the flag turns it back on.
                BrowsingEnabled = !value;
            }
        }

        [Category("Appearance"), Browsable(true), Description("Gets/Sets the full pathname of the file or directory."), DefaultValue("")]
        public override string Text
        {
            get
            {
                return txtFile.Text;
            }
            set
            {
                // The raw value is compared before null becomes empty, so setting null on an empty
                // box still counts as new: null != "" is true, and OnTextDataChanged runs.
                bool newValue = value != txtFile.Text;
                FullPathName = value == null ? string.Empty : value;
                if (newValue)
                    OnTextDataChanged();
            }
        }

        [Category("Misc"), Browsable(true), Description("Gets/Sets the tool tip for the TextBox part of the control."), DefaultValue("")]
        public string TipForTextBox
        {
            get
            {
                return Tips.GetToolTip(txtFile);
            }

            set
            {
                // A null tip is stored as an empty string.
                if (value == null)
                    Tips.SetToolTip(txtFile, string.Empty);
                else
                    Tips.SetToolTip(txtFile, value);
            }
        }

        #endregion Properties

        #region Protected Methods

        protected override void OnBrowsingStyleChanged()
        {
            base.OnBrowsingStyleChanged();
            // Switching between file and folder browsing blanks the box; FullPathName is not
            // changed here.
            txtFile.Text = string.Empty;
        }

        protected override void OnDisplayStyleChanged()
        {
            base.OnDisplayStyleChanged();
            // Redraws the current path in the new display style.
            txtFile.Text = DisplayValue;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            txtFile.Enabled = Enabled;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            // Keeps the inner box in step with the control's colour, which AdjustForeColor treats
            // as the normal colour.
            txtFile.ForeColor = base.ForeColor;
        }
        protected override void OnTextDataChanged()
        {
            // The box text is set before AdjustForeColor runs, because that method checks the
            // displayed text for the SelectAll prefix.
            txtFile.Text = DisplayValue;
            AdjustForeColor();
            base.OnTextDataChanged();
        }

        #endregion Protected Methods

        #region Private Methods

        private void FileTextBox_Load(object sender, EventArgs e)
        {
            OnTitleVisibleChanged();    // make sure the title is visible
            Tips.SetToolTip(txtFile, Resources.FileTextBoxToolTipFile);
        }

        private void txtFile_Leave(object sender, EventArgs e)
        {
            _insideTextBox = false;
        }

        private void txtFile_MouseClick(object sender, MouseEventArgs e)
        {
            if (!_insideTextBox)
            {
                txtFile.SelectAll();
                _insideTextBox = true;
            }
        }

        private void txtFile_Validated(object sender, EventArgs e)
        {
            // Commits whatever was typed each time the box validates, even if unchanged; unlike
            // the Text setter, this does not compare first.
            FullPathName = txtFile.Text;
            OnTextDataChanged();
        }

        private void AdjustForeColor()
        {
            // An empty path leaves the box in whatever colour it already has.
            if (FullPathName.Length == 0)
                return;
            if (!CheckExists)
                txtFile.ForeColor = base.ForeColor;
            else
            {
                // In folder mode a missing directory turns the text red. In file mode a missing
                // file does too, unless the box text starts with the SelectAll resource string.
                // Any other browsing style always gets the normal colour.
                if ((BrowsingStyle == BrowseStyle.Folder && !Directory.Exists(FullPathName)) || (BrowsingStyle == BrowseStyle.File && !File.Exists(FullPathName) && !txtFile.Text.StartsWith(Resources.SelectAll)))
                {
                    txtFile.ForeColor = Color.IndianRed;
                }
                else txtFile.ForeColor = base.ForeColor;
            }
        }
        /// <summary>
        /// This and the three properties below pass selection straight through to the inner
        /// TextBox.
        /// </summary>
        public void SelectAll()
        {
            txtFile.SelectAll();
        }

        public string SelectedText
        {
            get
            {
                return txtFile.SelectedText;
            }

            set
            {
                txtFile.SelectedText = value;
            }
        }

        public int SelectionLength
        {
            get
            {
                return txtFile.SelectionLength;
            }

            set
            {
                txtFile.SelectionLength = value;
            }
        }

        public int SelectionStart
        {
            get
            {
                return txtFile.SelectionStart;
            }

            set
            {
                txtFile.SelectionStart = value;
            }
        }

        #endregion Private Methods

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtFile = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtFile
            // 
            this.txtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFile.Location = new System.Drawing.Point(0, 14);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(204, 20);
            this.txtFile.TabIndex = 1;
            this.txtFile.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtFile_MouseClick);
            this.txtFile.Leave += new System.EventHandler(this.txtFile_Leave);
            this.txtFile.Validated += new System.EventHandler(this.txtFile_Validated);
            // 
            // FileTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.txtFile);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FileTextBox";
            this.Size = new System.Drawing.Size(235, 34);
            this.Load += new System.EventHandler(this.FileTextBox_Load);
            this.Controls.SetChildIndex(this.txtFile, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Releases the components container when disposing explicitly, then lets the base class
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion
    }
}
