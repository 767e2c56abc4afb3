using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Pelvobex.Controls
{
    /// <summary>
    /// File picker whose input is a combo box. The box keeps every path that has been chosen, and
    /// each path appears in it only once.
    /// </summary>
    [ToolboxBitmap(typeof(ComboBox))]
    [ToolboxItem(true)]
    public sealed class FileComboBox : FileControlBase
    {
        #region Fields
        /// <summary>
        /// The flag indicating if the display style is changed,
        /// used to trip the TextDataChanged event.
        /// </summary>
        private bool _displayStyleChanging;

        /// <summary>
        /// The flag for tracking the input from the keyboard.
        /// </summary>
        private bool _enteringText;

        /// <summary>
        /// the event indicating the selected index changed.
        /// </summary>
        public event EventHandler<EventArgs> SelectedIndexChanged;
        #endregion Fields

        #region Controls

        private System.Windows.Forms.ComboBox cboFile;

        #endregion Controls

        #region Construction
        public FileComboBox()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// Gets the number of items contained in the list.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                return cboFile.Items.Count;
            }
        }

        /// <summary>
        /// Gets/Sets the style of the combo box.
        /// </summary>
        [DefaultValue(typeof(ComboBoxStyle), "DropDown")]
        [Category("Behavior"), Browsable(true)]
        [Description("Gets/Sets a value specifying the style of the combo box.")]
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return cboFile.DropDownStyle;
            }
            set
            {
                cboFile.DropDownStyle = value;
            }
        }

        /// <summary>
        /// Gets/Sets the index of the currently selected file.
        /// </summary>
        [Browsable(false)]
        public int SelectedIndex
        {
            get
            {
                return cboFile.SelectedIndex;
            }
            set
            {
                // The range is -1 (no selection) up to Count - 1. Any other value throws.
                if (value < -1 || value > cboFile.Items.Count - 1)
                    throw new ArgumentOutOfRangeException("value");

                cboFile.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets/Sets the selected item.
        /// </summary>
        [Browsable(false)]
        public string SelectedItem
        {
            get
            {
                FileData fd = (FileData)cboFile.SelectedItem;
                if (fd != null)
                    return fd.Name;
                else
                    return null;
            }
            set
            {
                // Finds the item by comparing a FileData built with the current styles. If no item
                // matches, the selection stays as it is.
                FileData fd = new FileData(value, ValueDisplayStyle, BrowsingStyle);
                int index = cboFile.Items.IndexOf(fd);
                if (index >= 0)
                    cboFile.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Gets the selected file name in the combo box.
        /// </summary>
        [Browsable(false)]
        public string SelectedFile
        {
            get
            {
                FileData fd = (FileData)cboFile.SelectedItem;
                if (fd != null)
                    return fd.Name;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets/Sets a flag value indicating whether the file names in the combo box
        /// is sorted.
        /// </summary>
        [Browsable(true)]
        public bool Sorted
        {
            get
            {
                return cboFile.Sorted;
            }
            set
            {
                cboFile.Sorted = value;
            }
        }

        /// <summary>
        /// Gets/Sets the full path name of the selected file.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets/Sets the full path name of the file or directory.")]
        [Browsable(true)]
        public override string Text
        {
            get
            {
                return cboFile.Text;
            }
            set
            {
                // At design time the value is not stored in the list, so the designer does not put
                // a path into the list.
                if (!this.DesignMode)
                {
                    // Adds or selects the value through OnTextDataChanged, which then raises
                    // TextDataChanged.
                    FullPathName = value == null ? string.Empty : value;

                    OnTextDataChanged();
                }
            }
        }
        #endregion Properties

        #region Indexer
        /// <summary>
        /// Gets file name at the specified index.
        /// </summary>
        public string this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");

                // Returns the item's display form, not its stored Name.
                return ((FileData)cboFile.Items[index]).ToString();
            }
        }
        #endregion Indexer

        #region Properties

        /// <summary>
        /// Gets/Sets the tool tip string for the combobox part of the control.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets/Sets the tool tip for the ComboBox part of the control.")]
        [Browsable(true)]
        public string TipForComboBox
        {
            get
            {
                return Tips.GetToolTip(cboFile);
            }
            set
            {
                if (null == value)
                    Tips.SetToolTip(cboFile, string.Empty);
                else
                    Tips.SetToolTip(cboFile, value);
            }
        }
        #endregion

        #region Events
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);

            cboFile.ForeColor = base.ForeColor;
        }

        /// <summary>
        /// Opening the list means the next change comes from a selection, not from typing. This
        /// keeps Validated from raising a duplicate change event.
        /// </summary>
        private void cboFile_DropDown(object sender, EventArgs e)
        {
            _enteringText = false;
        }

        private void cboFile_Enter(object sender, EventArgs e)
        {
            cboFile.SelectAll();
        }

        private void cboFile_KeyPress(object sender, KeyPressEventArgs e)
        {
            _enteringText = true;
        }

        private void cboFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            _enteringText = false;

            // A cleared selection sets the path to empty, which leaves the initial directory
            // unchanged.
            FileData fi = (FileData)cboFile.SelectedItem;
            if (fi == null)
                FullPathName = null;
            else
                FullPathName = fi.Name;

            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, e);
        }

        private void cboFile_Validated(object sender, EventArgs e)
        {
            // Text typed into the box is stored on validation. TextDataChanged is raised only if a
            // key was pressed since the last selection.
            FullPathName = cboFile.Text;

            if (_enteringText)
                OnTextDataChanged();
        }

        private void FileComboBox_Load(object sender, EventArgs e)
        {
            RedrawControls();
        }

        protected override void OnBrowsingStyleChanged()
        {
            base.OnBrowsingStyleChanged();
            // The list is emptied as well, because its entries were made under the previous
            // browsing style.
            Clear();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            cboFile.Enabled = this.Enabled;
        }

        protected override void OnTextDataChanged()
        {
            // Skipped while the items are being rebuilt for a new display style, so the rebuild
            // does not add items or raise change events.
            if (!_displayStyleChanging)
            {
                _enteringText = false;

                if (FullPathName.Length == 0)
                    cboFile.SelectedIndex = -1;
                else
                {
                    // Adds the path if it is new, or finds the existing entry, and selects it.
                    cboFile.SelectedIndex = Add(FullPathName);
                }

                base.OnTextDataChanged();
            }
        }

        protected override void OnDisplayStyleChanged()
        {
            try
            {
                _displayStyleChanging = true;

                base.OnDisplayStyleChanged();

                // The selected item is saved before the list is cleared, so it can be selected
                // again after the rebuild.
                FileData fi = (FileData)cboFile.SelectedItem;

                // Items are copied out, cleared and added back, so the combo box takes the new
                // text from each item's updated style.
                FileData[] lfd = new FileData[cboFile.Items.Count];
                cboFile.Items.CopyTo(lfd, 0);
                cboFile.Items.Clear();

                foreach (FileData fd in lfd)
                {
                    fd.Style = ValueDisplayStyle;
                    cboFile.Items.Add(fd);
                }

                if (fi != null)
                    cboFile.SelectedIndex = cboFile.Items.IndexOf(fi);
            }
            finally
            {
                _displayStyleChanging = false;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Add the file name to the combo box.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public int Add(string file)
        {
            // Returns the index of an existing equal item rather than adding a second one.
            int index = 0;

            FileData fi = new FileData(file, ValueDisplayStyle, BrowsingStyle);
            index = cboFile.Items.IndexOf(fi);
            if (index == -1)
                index = cboFile.Items.Add(fi);
            return index;
        }

        /// <summary>
        /// Adds a range of files to the control.
        /// </summary>
        /// <param name="files"></param>
        public void AddRange(string[] files)
        {
            if (files != null)
            {
                foreach (string file in files)
                {
                    Add(file);
                }
            }
        }

        /// <summary>
        /// Clears the combo box.
        /// </summary>
        public void Clear()
        {
            cboFile.Items.Clear();
            cboFile.Text = string.Empty;
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Determed whether a specified file name is in the combo box.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool Contains(string file)
        {
            FileData fi = new FileData(file, ValueDisplayStyle, BrowsingStyle);
            return cboFile.Items.Contains(fi);
        }

        /// <summary>
        /// Inserts a new file name to the combo box.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="file"></param>
        public void Insert(int index, string file)
        {
            // Unlike Add, this does not check for an equal existing item, so it can create a
            // duplicate.
            cboFile.Items.Insert(index, new FileData(file, ValueDisplayStyle, BrowsingStyle));
        }

        /// <summary>
        /// Remove a specified file name from the combo box.
        /// </summary>
        /// <param name="file"></param>
        public void Remove(string file)
        {
            cboFile.Items.Remove(new FileData(file, ValueDisplayStyle, BrowsingStyle));
        }

        /// <summary>
        /// Removes the file name at the specified index.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            cboFile.Items.RemoveAt(index);
        }
        #endregion Methods

        #region Disposable
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion Disposable

        #region Initialization
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboFile = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cboFile
            // 
            this.cboFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cboFile.Font = new System.Drawing.Font("Tahoma", 8F);
            this.cboFile.FormattingEnabled = true;
            this.cboFile.Location = new System.Drawing.Point(0, 14);
            this.cboFile.Name = "cboFile";
            this.cboFile.Size = new System.Drawing.Size(216, 21);
            this.cboFile.TabIndex = 1;
            this.cboFile.DropDown += new System.EventHandler(this.cboFile_DropDown);
            this.cboFile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboFile_KeyPress);
            this.cboFile.SelectedIndexChanged += new System.EventHandler(this.cboFile_SelectedIndexChanged);
            this.cboFile.Enter += new System.EventHandler(this.cboFile_Enter);
            this.cboFile.Validated += new System.EventHandler(this.cboFile_Validated);
            // 
            // FileComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboFile);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FileComboBox";
            this.Size = new System.Drawing.Size(247, 34);
            this.Load += new System.EventHandler(this.FileComboBox_Load);
            this.Controls.SetChildIndex(this.cboFile, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion Initialization


    }
}
