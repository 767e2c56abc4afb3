using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IO = System.IO;
using Pelvobex.Properties;

namespace Pelvobex.Controls
{
    /// <summary>
    /// Base for the file and folder pickers. It owns the caption label and the browse button and
    /// lays them out around one input control that a derived class adds. It is hidden from the
    /// toolbox because only derived controls are meant to be placed on a form.
    /// </summary>
    [ToolboxItem(false)]
    public class FileControlBase : UserControl
    {
        /// <summary>
        /// The flag indicating if the title is displayed.
        /// </summary>
        private bool _showLabel;

        /// <summary>
        /// The flag indicating if the file dialog would display a open file dialog or a
        /// save file dialog.
        /// </summary>
        private BrowseStyle _browsingStyle;

        /// <summary>
        /// The flag indicating if the file or directory should exist.
        /// </summary>
        private bool _checkExists;

        /// <summary>
        /// The filter for the browsing dialog.
        /// </summary>
        private string _filter;

        /// <summary>
        /// The index of the currently the filter.
        /// </summary>
        private int _filterIndex;

        /// <summary>
        /// The default folder displayed in the dialog.
        /// </summary>
        private string _initDir;

        /// <summary>
        /// The flag indicating the way that the selected file name is displayed.
        /// </summary>
        private DisplayStyle _displayStyle;

        /// <summary>
        /// Save the current file name.
        /// </summary>
        private string _currentFile;

        /// <summary>
        /// The flag indicating the relative position of the label and the controls.
        /// </summary>
        private LabelPositionStyle _labelPosition;

        /// <summary>
        /// The flag indicating if the visibility of the title is changing.
        /// </summary>
        private bool _titleVisibleChanging;

        /// <summary>
        /// The event raised when the file name changes.
        /// </summary>
        public event EventHandler<EventArgs> TextDataChanged;
        #region Controls

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ToolTip tips;
        private PelvobexButton btnBrowse;

        #endregion Controls

        #region Construction
        /// <summary>
        /// Protected, so only derived controls create it. Each derived control supplies the input
        /// control that RedrawControls positions.
        /// </summary>
        protected FileControlBase()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The designer code sets BackColor to Transparent, and WinForms rejects a transparent
            // back color unless this style is on.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            _showLabel = true;
            _browsingStyle = BrowseStyle.FileOpen;
            _filter = string.Empty;
            // MyComputer is a virtual folder, and GetFolderPath returns an empty string for it.
            // The first dialog therefore opens at the dialog's own default location.
            _initDir = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            _displayStyle = DisplayStyle.FullPathName;
            _labelPosition = LabelPositionStyle.Vertical;
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// Gets/Sets a value indicating whether the browse button can
        /// respond to user interaction.
        /// </summary>
        [Description("Gets/Sets a value indicating whether the browse button can respond to user interaction.")]
        [Category("Behavior")]
        [Browsable(false)]
        protected bool BrowsingEnabled
        {
            get
            {
                return btnBrowse.Enabled;
            }
            set
            {
                btnBrowse.Enabled = value;
            }
        }

        /// <summary>
        /// Gets/Sets a value that determines whether the
        /// the control is used to display a file or a directory.
        /// </summary>
        [DefaultValue("FileOpen"), Category("Behavior")]
        [Description("Gets/Sets a value that determines whether the the control is used to display a file or a directory.")]
        public BrowseStyle BrowsingStyle
        {
            get
            {
                return _browsingStyle;
            }
            set
            {
                if (!_browsingStyle.Equals(value))
                {
                    _browsingStyle = value;
                    OnBrowsingStyleChanged();
                }
            }
        }

        [Description("Background color for the browse button.")]
        [Category("Appearance")]
        public Color ButtonBackColor
        {
            get
            {
                return btnBrowse.BackColor;
            }
            set
            {
                btnBrowse.BackColor = value;
            }
        }

        [Category("Appearance")]
        [Description("Color for the browse button text.")]

        public Color ButtonForeColor
        {
            get
            {
                return btnBrowse.ForeColor;
            }

            set
            {
                btnBrowse.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets/Sets a flag value that indicates whether the file or directory
        /// must already exist.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [Description("Gets/Sets a flag value that indicates whether the file or directory must already exist.")]
        [DefaultValue(false)]
        public virtual bool CheckExists
        {
            get
            {
                return _checkExists;
            }
            set
            {
                _checkExists = value;
            }
        }

        /// <summary>
        /// Gets the string representation of the current file name
        /// with a style indicator.
        /// </summary>
        [Browsable(true)]
        protected string DisplayValue
        {
            get
            {
                return FixFileName(FullPathName);
            }
        }

        /// <summary>
        /// Gets/Sets the filter for the file browsing dialog.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue("All file (*.*)|*.*")]
        [Description("The list of default filters")]
        public string Filter
        {
            get
            {
                return _filter;
            }

            set
            {
                // Null is stored as an empty string, so Browse can pass the filter on without a
                // null check.
                _filter = value == null ? string.Empty : value;
            }
        }

        /// <summary>
        /// Gets/Sets the index of the currently selected filter in the file dialog box.
        /// </summary>
        [Description("Gets/Sets the index of the currently selected filter.")]
        [Category("Behavior")]
        public int FilterIndex
        {
            get
            {
                return _filterIndex;
            }

            set
            {
                // Only negatives are rejected. An index past the number of filter entries is
                // accepted here and passed to the dialog unchanged.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                _filterIndex = value;
            }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                base.Font = value;
                // The child controls are given the new font explicitly, so they match even if they
                // have a font of their own.
                lblTitle.Font = Font;
                btnBrowse.Font = Font;
                RedrawControls();
            }
        }

        /// <summary>
        /// Gets/Sets the full path name of the selected file or directory.
        /// </summary>
        [Browsable(false)]
        protected string FullPathName
        {
            get
            {
                return _currentFile == null ? string.Empty : _currentFile;
            }
            set
            {
                // Surrounding whitespace is trimmed before storing. A null value becomes an empty
                // string, so the getter never returns null.
                _currentFile = value == null ? string.Empty : value.Trim();
                // An empty path leaves the initial directory unchanged, so the next dialog still
                // opens where the last non-empty choice was.
                if (!string.IsNullOrEmpty(_currentFile))
                {
                    // For a folder, the folder itself becomes the next start point. For a file,
                    // its parent directory does. For example, C:\data\a.txt makes C:\data the
                    // start point.
                    _initDir = BrowsingStyle.Equals(BrowseStyle.Folder)
                        ? _currentFile
                        : IO.Path.GetDirectoryName(_currentFile);
                }
            }
        }

        /// <summary>
        /// Gets or sets the initial directory displayed by the file dialog box.
        /// </summary>
        [Description("Gets or sets the initial directory displayed by the file dialog box.")]
        [DefaultValue("")]
        [Category("Data")]
        public string InitialDirectory
        {
            get
            {
                return _initDir;
            }

            set
            {
                _initDir = value == null ? string.Empty : value;
            }
        }

        /// <summary>
        /// Gets/Sets the relative position of the control and the title of the control
        /// </summary>
        [DefaultValue("Vertical"), Category("Behavior")]
        [Description("Gets/Sets a value that determines whether the the control is used to display a file or a directory.")]
        public LabelPositionStyle LabelPosition
        {
            get
            {
                return _labelPosition;
            }
            set
            {
                if (value != _labelPosition)
                {
                    _labelPosition = value;
                    RedrawControls();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the displayed caption.
        /// </summary>
        [Description("The displayed caption.")]
        [Category("Appearance"), DefaultValue("Title")]
        public string LabelText
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value == null ? string.Empty : value;
            }

        }


        /// <summary>
        /// Gets/Sets a value that controls whether the label of the control will be visible.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets/Sets a value that controls whether the label is displayed.")]
        public bool ShowLabel
        {
            get
            {
                return _showLabel;
            }
            set
            {
                _showLabel = value;
                if (_showLabel)
                {
                    lblTitle.Visible = true;
                }
                else
                {
                    lblTitle.Visible = false;
                }
            }
        }

        /// <summary>
        /// Gets/Set the tool tip string for the button part of the control.
        /// </summary>
        [Description("Gets/Sets the tool tip for the Browse button part of the control.")]
        [Category("Misc")]
        [DefaultValue("")]
        [Browsable(true)]
        public string TipsForBrowseButton
        {
            get
            {
                return tips.GetToolTip(btnBrowse);
            }
            set
            {
                if (null == value)
                    tips.SetToolTip(btnBrowse, string.Empty);
                else
                    tips.SetToolTip(btnBrowse, value);
            }
        }

        /// <summary>
        /// Gets the protected member of the tool tip.
        /// </summary>
        [Browsable(false)]
        protected ToolTip Tips
        {
            get
            {
                return tips;
            }
        }

        /// <summary>
        /// Gets/Sets a value indicating how to display the selected (inputted) file name
        /// </summary>
        [Description("Gets or set a value that determines how the file name is displayed."), Category("Behavior")]

        public DisplayStyle ValueDisplayStyle
        {
            get
            {
                // Folders are always shown with their full path, whatever style is stored. The
                // stored style is used again when the control switches back to a file mode.
                if (_browsingStyle.Equals(BrowseStyle.Folder))
                    return DisplayStyle.FullPathName;
                else
                    return _displayStyle;
            }
            set
            {
                if (!_displayStyle.Equals(value))
                {
                    _displayStyle = value;
                    OnDisplayStyleChanged();
                }
            }
        }
        #endregion Properties

        #region Events
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OnBrowseButtonClicked();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Base handling only runs while there are at most three child controls, counting the
            // label, the button and one input control. Any later addition skips it.
            if (Controls.Count <= 3)
                base.OnControlAdded(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            btnBrowse.Enabled = this.Enabled;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // Both handlers below use the same re-entrancy guard.
            OnTitleVisibleChanged();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);

            lblTitle.ForeColor = ForeColor;
            btnBrowse.ForeColor = ForeColor;
        }

        /// <summary>
        /// Changing the label's visibility triggers a relayout, and RedrawControls can set Visible
        /// again.
        /// </summary>
        private void lblTitle_VisibleChanged(object sender, EventArgs e)
        {
            OnTitleVisibleChanged();
        }
        #endregion Events

        #region Methods
        /// <summary>
        /// Display the browse dialog.
        /// </summary>
        /// <returns></returns>
        protected string Browse()
        {
            string currentSelection = null;
            // A folder style opens the folder dialog and FileOpen opens the open dialog. Any other
            // value falls through to the save dialog.
            if (BrowseStyle.Folder == (BrowsingStyle))
            {
                currentSelection = FileAssist.BrowseForDirectory(_initDir);
            }
            else if (BrowseStyle.FileOpen == (BrowsingStyle))
            {
                currentSelection = FileAssist.BrowseForFile(_initDir, null, _filter,
                    _filterIndex, true);
            }
            else
            {
                currentSelection = FileAssist.BrowseSaveFile(_initDir, null, _filter,
                    _filterIndex, null);
            }

            return currentSelection;
        }

        /// <summary>
        /// Formats a path for display according to ValueDisplayStyle. For example, C:\data\a.txt
        /// becomes "C:\data\a.txt", "a.txt" or "a". A null or empty path gives an empty string.
        /// </summary>
        protected string FixFileName(string pathName)
        {
            string fileName = string.Empty;

            if (!string.IsNullOrEmpty(pathName))
            {
                switch (ValueDisplayStyle)
                {
                    case DisplayStyle.FullPathName:
                        fileName = pathName;
                        break;

                    case DisplayStyle.FileName:
                        fileName = IO.Path.GetFileName(pathName);
                        break;

                    case DisplayStyle.FileNameNoExtension:
                        fileName = IO.Path.GetFileNameWithoutExtension(pathName);
                        break;
                }
            }

            return fileName;
        }

        /// <summary>
        /// Handle the click event of the browse button.
        /// </summary>
        protected virtual void OnBrowseButtonClicked()
        {
            string currentSelection = Browse();
            // An empty result means no choice was made. The current path is kept, and no change
            // event is raised.
            if (currentSelection.Length > 0)
            {
                FullPathName = currentSelection;

                OnTextDataChanged();
            }
        }

        /// <summary>
        /// Handle the BrowsingStyleChanged
        /// </summary>
        protected virtual void OnBrowsingStyleChanged()
        {
            // The old path is cleared because a file path is not valid for folder mode, and a
            // folder path is not valid for file mode. Because the value is empty, the initial
            // directory is kept.
            FullPathName = string.Empty;

            switch (_browsingStyle)
            {
                default:
                    tips.SetToolTip(btnBrowse, Resources.FileControlBaseToolTipBrowseFile);
                    break;

                case BrowseStyle.Folder:
                    tips.SetToolTip(btnBrowse, Resources.FileControlBaseToolTipBrowseFolder);
                    break;
            }
        }

        /// <summary>
        /// Handle the DisplayStyleChanged event.
        /// </summary>
        protected virtual void OnDisplayStyleChanged()
        {
        }

        /// <summary>
        /// Handle the TextDataChanged event.
        /// </summary>
        protected virtual void OnTextDataChanged()
        {
            if (TextDataChanged != null)
            {
                TextDataChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handle the TitleVisibleChanged event.
        /// </summary>
        protected virtual void OnTitleVisibleChanged()
        {
            Control control;

            // Guards against re-entry. RedrawControls can change the label's visibility, which
            // raises VisibleChanged, which calls back into this method.
            if (!_titleVisibleChanging)
            {
                try
                {
                    _titleVisibleChanging = true;

                    control = GetInputControl();
                    if (control != null)
                        RedrawControls();
                }
                finally
                {
                    _titleVisibleChanging = false;
                }
            }
        }

        /// <summary>
        /// Locates the sub control for displaying file name and arrange them in the client area.
        /// </summary>
        protected virtual void RedrawControls()
        {
            Control inputControl = GetInputControl();

            // Nothing is laid out until the derived class has added its input control.
            if (inputControl == null)
                return;

            lblTitle.AutoSize = true;

            int rowTop;

            if (ShowLabel)
            {
                if (LabelPositionStyle.Vertical == LabelPosition)
                {
                    // Vertical layout: the input row starts 1 pixel below the label. With the
                    // label at 0 and 13 pixels high, the row starts at y = 14.
                    rowTop = lblTitle.Top + lblTitle.Height + 1;

                    // The height is fitted to the content. Only the width is kept from the current
                    // client size.
                    ClientSize = new Size(ClientSize.Width, inputControl.Height + rowTop);
                    btnBrowse.SetBounds(ClientSize.Width - btnBrowse.Width, rowTop, btnBrowse.Width, inputControl.Height);
                    // The input control fills the width from the left edge to the button, leaving
                    // the button's left margin as a gap.
                    inputControl.SetBounds(0, rowTop, btnBrowse.Location.X - btnBrowse.Margin.Left, inputControl.Height);
                }
                else
                {
                    ClientSize = new Size(ClientSize.Width, inputControl.Height + 2);
                    btnBrowse.SetBounds(ClientSize.Width - btnBrowse.Width, 1, btnBrowse.Width, inputControl.Height);
                    // Horizontal layout: the input control starts right after the label and ends
                    // at the button.
                    inputControl.SetBounds(lblTitle.Width, 1, btnBrowse.Location.X - btnBrowse.Margin.Left - lblTitle.Width, inputControl.Height);

                    // Centres the label vertically on the input row. For example, with an input 21
                    // pixels high and a label 13 pixels high, (21 - 13) / 2 + 1 = 5.
                    int labelTop = (inputControl.Height - lblTitle.Height) / 2 + 1;
                    lblTitle.Location = new System.Drawing.Point(lblTitle.Left, labelTop);
                }
                lblTitle.Visible = true;
            }
            else
            {
                // With no label the row sits at y = 1. Here the outer Size is used instead of
                // ClientSize.
                ClientSize = new Size(Size.Width, inputControl.Height + 1);
                btnBrowse.SetBounds(Size.Width - btnBrowse.Width, 1, btnBrowse.Width, inputControl.Height);
                inputControl.SetBounds(0, 1, btnBrowse.Location.X - btnBrowse.Margin.Left, inputControl.Height);
            }

            Console.WriteLine("UserControl: {0}, {1}, {2}, {3}", Location.X, Location.Y, Size.Width, Size.Height);
            Console.WriteLine("Label control: {0}, {1}, {2}, {3}", lblTitle.Location.X, lblTitle.Location.Y, lblTitle.Size.Width, lblTitle.Size.Height);
            Console.WriteLine("Input control: {0}, {1}, {2}, {3}", inputControl.Location.X, inputControl.Location.Y, inputControl.Size.Width, inputControl.Size.Height);
            Console.WriteLine("Button control: {0}, {1}, {2}, {3}", btnBrowse.Location.X, btnBrowse.Location.Y, btnBrowse.Size.Width, btnBrowse.Size.Height);
        }

        /// <summary>
        /// Acquires the control for displaying file or directory names.
        /// </summary>
        private Control GetInputControl()
        {
            Control ret = null;

            foreach (Control ctrl in Controls)
            {
                if (ctrl is Label || ctrl is Button)
                {
                    continue;
                }
                else
                {
                    ret = ctrl;
                    break;
                }
            }

            return ret;
        }
        #endregion Methods

        #region Disposable
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Disposable

        #region Initialization
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lblTitle = new System.Windows.Forms.Label();
            tips = new System.Windows.Forms.ToolTip(components);
            btnBrowse = new PelvobexButton();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Margin = new Padding(1, 1, 1, 1);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(27, 13);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Title";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.VisibleChanged += new System.EventHandler(lblTitle_VisibleChanged);
            // 
            // btnBrowse
            // 
            btnBrowse.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            btnBrowse.AutoSize = true;
            btnBrowse.BackColor = System.Drawing.Color.WhiteSmoke;
            btnBrowse.FlatStyle = FlatStyle.System;
            btnBrowse.Font = new System.Drawing.Font("Tahoma", 8F);
            btnBrowse.ForeColor = System.Drawing.Color.Black;
            btnBrowse.Location = new System.Drawing.Point(255, 25);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new System.Drawing.Size(33, 27);
            btnBrowse.TabIndex = 2;
            btnBrowse.Text = "...";
            btnBrowse.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // FileControlBase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(btnBrowse);
            Controls.Add(lblTitle);
            Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            Margin = new Padding(4, 4, 4, 4);
            Name = "FileControlBase";
            Size = new System.Drawing.Size(288, 52);
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion
        #endregion Initialization

    }
}
