using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Pelvobex.Controls;
using Pelvobex.Properties;

namespace Pelvobex
{
	/// <summary>
	/// Dialog wrapping a FileSystemBrowser; most properties pass straight through to fsb, so their
	/// state lives in the control, not in this form.
	/// </summary>
	public sealed class FSBrowseDlg :
		BaseDlg
	{
		private string _prompt;
		private string _closedDir;
		#region Controls

		private TextBox txtDir;
		private PelvobexButton btnOK;
		private PelvobexButton btnCancel;
		private Label lblSelect;
		private FileSystemBrowser fsb;
		private CheckBox chkRecurse;
		private Label lblMessage;
		private Label lblAction;
		private Container components = null;

		#endregion

		#region Constructors

		#region Pass thrus

		/// <summary>
		/// Constructs an instance of the FSBrowseDlg class using default values.
		/// </summary>
		public FSBrowseDlg() : base()
		{
			InitializeComponent();
			// Set after InitializeComponent because fsb does not exist before it.
			ViewStyle = FileView.List;
		}

		/// <summary>
		/// Constructs an instance of the FSBrowseDlg class using the provided values.
		/// </summary>
		/// <param name="mode">Specifies the mode of file system object being browsed.</param>
		public FSBrowseDlg( FileSystemBrowseStyle mode )
			: this()
		{
			// Mode is set after the base constructor so its label and OK-button updates run
			// against the created controls.
			Mode = mode;
		}

		/// <summary>
		/// Constructs an instance of the FSBrowseDlg class using the provided values.
		/// </summary>
		/// <param name="mode">Specifies the mode of file system object being browsed.</param>
		/// <param name="initDir">Specifies the initial directory to start browsing at.</param>
		public FSBrowseDlg( FileSystemBrowseStyle mode, string initDir )
			: this( mode )
		{
			// Null is rejected here, although InitDir would turn an empty or missing path into the
			// My Computer folder instead of failing.
			if ( null == initDir ) throw new ArgumentNullException( "initDir" );
			
			InitDir = initDir;
		}

		/// <summary>
		/// Constructs an instance of the FSBrowseDlg class using the provided values.
		/// </summary>
		/// <param name="mode">Specifies the mode of file system object being browsed.</param>
		/// <param name="initDir">Specifies the initial directory to start browsing at.</param>
		/// <param name="allowCreate">Specifies whether the user is allowed to create directories.</param>
		/// <param name="allowChangeDir">Specifies whether or not the initial directory can be changed.</param>
		public FSBrowseDlg( FileSystemBrowseStyle mode, string initDir, bool allowCreate, bool allowChangeDir )
			: this( mode, initDir )
		{
			AllowCreateDir = allowCreate;
			AllowDirectoryChange = allowChangeDir;
		}

		/// <summary>
		/// Constructs an instance of the FSBrowseDlg class using the provided values.
		/// </summary>
		/// <param name="mode">Specifies the mode of file system object being browsed.</param>
		/// <param name="initDir">Specifies the initial directory to start browsing at.</param>
		/// <param name="allowCreate">Specifies whether the user is allowed to create directories.</param>
		/// <param name="allowChangeDir">Specifies whether or not the initial directory can be changed.</param>
		/// <param name="allowRecurse">Specifies whether directory searches are recursed or not.</param>
		public FSBrowseDlg( FileSystemBrowseStyle mode, string initDir, bool allowCreate, bool allowChangeDir, bool allowRecurse )
			: this( mode, initDir, allowCreate, allowChangeDir )
		{
			IsRecursible = allowRecurse;
		}

		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the user is allowed to create new directories.
		/// </summary>
		public bool AllowCreateDir
		{
			get	{ return fsb.AllowCreateDir; }
			set	{ fsb.AllowCreateDir = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the initial directory can be changed.
		/// </summary>
		public bool AllowDirectoryChange
		{
			get	{ return fsb.AllowChangeDir; }
			set	{ fsb.AllowChangeDir = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the browse view can be changed.
		/// </summary>
		public bool AllowViewChange
		{
			get	{ return fsb.AllowViewChange; }
			set	{ fsb.AllowViewChange = value; }
		}

		/// <summary>
		/// Gets the selected directory.
		/// </summary>
		public string Directory
		{
			get
			{
				// Mono clears the tree's selection with the closed dialog's handle: the folder
				// kept at the close stands in for it.
				string dir = fsb.SelectedDirectory;
				return ( 0 == dir.Length && !Visible && null != _closedDir ) ? _closedDir : dir;
			}
		}

		public UniqueStringCollection Filters
		{
			get { return fsb.Filters; }
		}

		/// <summary>
		/// Gets or sets the directory to start browsing.
		/// </summary>
		public string InitDir
		{
			get { return fsb.InitDir; }
			set
			{
				// A path that is empty or does not exist falls back to My Computer rather than
				// throwing.
				if ( !String.IsNullOrEmpty( value ) && System.IO.Directory.Exists( value ) )
					fsb.InitDir = value;
				else
					fsb.InitDir = Environment.GetFolderPath( Environment.SpecialFolder.MyComputer );
			}
		}

		/// <summary>
		/// Gets or sets whether to display an option that allows the selection of recursive searches.
		/// </summary>
		public bool IsRecursible
		{
			// Visibility doubles as the recursion flag, so hiding the box hides the option but
			// leaves Recurse returning its last checked state.
			get	{ return chkRecurse.Visible; }
			set	{ chkRecurse.Visible = value; }
		}

		/// <summary>
		/// Gets or sets an explanation of the action being performed.
		/// </summary>
		public string Prompt
		{
			// Never returns null, so callers can test the length directly.
			get { return String.IsNullOrEmpty( _prompt ) ? String.Empty : _prompt; }
			set
			{
				// Null or empty values are ignored, so once set the prompt cannot be cleared
				// through this setter.
				if ( !String.IsNullOrEmpty( value ) )
				{
					_prompt = value;
					lblAction.Text = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether selected directories should be recursed.
		/// </summary>
		public bool Recurse
		{
			get	{ return chkRecurse.Checked; }
			set	{ chkRecurse.Checked = value; }
		}

		/// <summary>
		/// Gets the selected file, if in FileSystemBrowseStyle.SingleFile mode, otherwise returns 
		/// an empty string.
		/// </summary>
		public string SelectedFile
		{
			get
			{
				if ( Mode != FileSystemBrowseStyle.SingleFile )
					return String.Empty;
				else
				{
					try
					{
						// An empty selection shows up as an out-of-range index, which maps to an
						// empty string.
						return fsb.Files[ 0 ];
					}
					catch ( ArgumentOutOfRangeException )
					{
						return String.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Gets a ReadOnlyCollection of the selected files.
		/// </summary>
		public ReadOnlyCollection<string> SelectedFiles
		{
			get { return fsb.Files; }
		}

		/// <summary>
		/// Gets or sets the file system object to browse for.
		/// </summary>
		public FileSystemBrowseStyle Mode
		{
			get { return fsb.BrowseStyle; }
			set
			{
				// BrowseStyle is set first so Directory and the labels reflect the new mode.
				fsb.BrowseStyle = value;
				if ( value == FileSystemBrowseStyle.Directory )
				{
					lblSelect.Text = Resources.SelectDirectoryPrompt;
					// OK appears only once a directory is selected; its visibility in turn toggles
					// lblMessage through btnOK_VisibleChanged.
					btnOK.Visible = !String.IsNullOrEmpty( Directory );
					lblAction.Text = "Select a directory:";
					lblMessage.Text = "My Computer is not a selectable directory.";
				}
				else 
				{
					lblSelect.Text = Resources.CurrentDirectoryPrompt;
					lblMessage.Text = "No files available in the current directory.";
					if ( value == FileSystemBrowseStyle.SingleFile )
						lblAction.Text = "Select a file:";
					else
						lblAction.Text = "Select one or more files:";
				}

				// A custom prompt always overrides the mode's default action text.
				if ( !String.IsNullOrEmpty( Prompt ) )
					lblAction.Text = _prompt;
			}
		}

		/// <summary>
		/// Gets or sets the position of the splitter between the directory and file views.
		/// </summary>
		public int SplitterPosition
		{
			get	{ return fsb.SplitterPosition; }
			set	{ fsb.SplitterPosition = value; }
		}

		/// <summary>
		/// Gets or sets the style in which to display directory contents.
		/// </summary>
		public FileView ViewStyle
		{
			get	{ return fsb.ViewStyle; }
			set	{ fsb.ViewStyle = value; }
		}

		#endregion

		#region Event Members

		/// <summary>
		/// Changes the visibility of the submit prompt and selection changed message 
		/// label as necessary.
		/// </summary>
		private void btnOK_VisibleChanged( object sender, EventArgs e )
		{
			// The message and OK button are mutually exclusive, so the hint shows exactly when
			// nothing can be accepted.
			lblMessage.Visible = !btnOK.Visible;
		}

		private void fsb_DirectoryChanged( object sender, DirectoryChangedEventArgs e )
		{
			txtDir.Text = e.Directory;
			// Only directory mode ties OK to the directory; file modes rely on SelectionsChanged
			// instead.
			if ( fsb.BrowseStyle == FileSystemBrowseStyle.Directory ) btnOK.Visible = e.Directory.Length > 0;
		}

		protected override void OnFormClosed( FormClosedEventArgs e )
		{
			_closedDir = fsb.SelectedDirectory;
			base.OnFormClosed( e );
		}

		/// <summary>
		/// Accepts the selected file when a file is selected.
		/// </summary>
		private void fsb_FileDoubleClicked( object sender, EventArgs e )
		{
			// A double-click accepts immediately, bypassing the OK button even while it is hidden.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Enables the submit button as necessary.
		/// </summary>
		private void fsb_SelectionsChanged( object sender, FileSelectionsChangedEventArgs e )
		{
			btnOK.Visible = ( e.Count > 0 );
		}

		/// <summary>
		/// Validates the selected directory once the user has tabbed/clicked away from 
		/// the directory text box.
		/// </summary>
		private void txtDir_Validated( object sender, EventArgs e )
		{
			// Only an existing path that differs from the current directory moves the browser, so
			// typing the same path causes no reload.
			if ( !Object.Equals( Directory, txtDir.Text ) && System.IO.Directory.Exists( txtDir.Text ) )
				fsb.InitDir = txtDir.Text;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
				components.Dispose();

			base.Dispose( disposing );
			// Suppresses finalization after disposal so the finalizer does not repeat the cleanup.
			GC.SuppressFinalize( this );
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblSelect = new System.Windows.Forms.Label();
			this.txtDir = new System.Windows.Forms.TextBox();
			this.btnOK = new Pelvobex.Controls.PelvobexButton();
			this.btnCancel = new Pelvobex.Controls.PelvobexButton();
			this.chkRecurse = new System.Windows.Forms.CheckBox();
			this.fsb = new Pelvobex.Controls.FileSystemBrowser();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lblAction = new System.Windows.Forms.Label();
			( (System.ComponentModel.ISupportInitialize)( this.errors ) ).BeginInit();
			this.SuspendLayout();
			// 
			// lblSelect
			// 
			this.lblSelect.BackColor = System.Drawing.Color.Transparent;
			this.lblSelect.Location = new System.Drawing.Point( 16, 48 );
			this.lblSelect.Name = "lblSelect";
			this.lblSelect.Size = new System.Drawing.Size( 136, 15 );
			this.lblSelect.TabIndex = 0;
			this.lblSelect.Text = "Current Directory:";
			// 
			// txtDir
			// 
			this.txtDir.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.txtDir.Location = new System.Drawing.Point( 16, 63 );
			this.txtDir.Name = "txtDir";
			this.txtDir.Size = new System.Drawing.Size( 460, 21 );
			this.txtDir.TabIndex = 1;
			this.txtDir.Validated += new System.EventHandler( this.txtDir_Validated );
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnOK.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.ForeColor = System.Drawing.Color.Black;
			this.btnOK.Location = new System.Drawing.Point( 357, 306 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 58, 24 );
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "&OK";
			this.tips.SetToolTip( this.btnOK, "Closes the dialog and accepts the selected value(s)." );
			this.btnOK.UseVisualStyleBackColor = false;
			this.btnOK.Visible = false;
			this.btnOK.VisibleChanged += new System.EventHandler( this.btnOK_VisibleChanged );
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnCancel.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ForeColor = System.Drawing.Color.Black;
			this.btnCancel.Location = new System.Drawing.Point( 419, 306 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 57, 24 );
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.tips.SetToolTip( this.btnCancel, "Closes the dialog discarding any selections." );
			this.btnCancel.UseVisualStyleBackColor = false;
			// 
			// chkRecurse
			// 
			this.chkRecurse.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.chkRecurse.BackColor = System.Drawing.Color.Transparent;
			this.chkRecurse.Location = new System.Drawing.Point( 17, 308 );
			this.chkRecurse.Name = "chkRecurse";
			this.chkRecurse.Size = new System.Drawing.Size( 129, 17 );
			this.chkRecurse.TabIndex = 3;
			this.chkRecurse.Text = "Recurse Directories";
			this.chkRecurse.UseVisualStyleBackColor = false;
			this.chkRecurse.Visible = false;
			// 
			// fsb
			// 
			this.fsb.AllowCreateDir = false;
			this.fsb.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.fsb.BrowseStyle = Pelvobex.Controls.FileSystemBrowseStyle.Directory;
			this.fsb.Location = new System.Drawing.Point( 16, 88 );
			this.fsb.Name = "fsb";
			this.fsb.Size = new System.Drawing.Size( 460, 191 );
			this.fsb.SplitterPosition = 185;
			this.fsb.TabIndex = 2;
			this.fsb.ViewStyle = Pelvobex.Controls.FileView.List;
			this.fsb.DirectoryChanged += new System.EventHandler<Pelvobex.Controls.DirectoryChangedEventArgs>( this.fsb_DirectoryChanged );
			this.fsb.SelectionsChanged += new System.EventHandler<Pelvobex.Controls.FileSelectionsChangedEventArgs>( this.fsb_SelectionsChanged );
			this.fsb.FileDoubleClicked += new System.EventHandler<System.EventArgs>( this.fsb_FileDoubleClicked );
			// 
			// lblMessage
			// 
			this.lblMessage.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblMessage.Location = new System.Drawing.Point( 16, 284 );
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size( 460, 14 );
			this.lblMessage.TabIndex = 6;
			this.lblMessage.Text = "Message";
			this.lblMessage.Visible = false;
			// 
			// lblAction
			// 
			this.lblAction.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblAction.Font = new System.Drawing.Font( "Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
								( (byte)( 0 ) ) );
			this.lblAction.Location = new System.Drawing.Point( 16, 19 );
			this.lblAction.Name = "lblAction";
			this.lblAction.Size = new System.Drawing.Size( 460, 19 );
			this.lblAction.TabIndex = 7;
			this.lblAction.Text = "Action";
			// 
			// FSBrowseDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 14 );
			this.ClientSize = new System.Drawing.Size( 492, 350 );
			this.Controls.Add( this.lblAction );
			this.Controls.Add( this.lblMessage );
			this.Controls.Add( this.fsb );
			this.Controls.Add( this.chkRecurse );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.txtDir );
			this.Controls.Add( this.lblSelect );
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.MinimumSize = new System.Drawing.Size( 357, 313 );
			this.Name = "FSBrowseDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "View";
			( (System.ComponentModel.ISupportInitialize)( this.errors ) ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
