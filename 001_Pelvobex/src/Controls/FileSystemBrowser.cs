/*
 * A Windows Forms control that pairs a folder tree with a file list in a split container. The tree
 * starts from a computer node holding the logical drives, which are labeled through DriveInfo and
 * WMI lookups. A node's subfolders are loaded when it is about to be selected. Selecting a folder
 * fills the list with the files that match the filter masks, adds size and modified-date columns
 * only in detail view, and raises DirectoryChanged; list selection and double-click raise their
 * own events. InitDir walks or builds the tree down to a given path. The tree's context menu
 * creates a folder on disk once the new node's label is committed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Management;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Pelvobex.Properties;

namespace Pelvobex.Controls
{
    [ToolboxBitmap(typeof(FolderBrowserDialog))]
    [SecurityCritical]
    public sealed class FileSystemBrowser : UserControl
    {
        /// <summary>
        /// Values are image indexes into ilImages, in the order the designer code gives its icon
        /// keys; tree nodes pass them as both the normal and the selected image.
        /// </summary>
        private enum FSImages
        {
            Floppy = 0,
            FixedDrive = 1,
            OpticalDrive = 2,
            ClosedFolder = 3,
            OpenFolder = 4,
            MyComputer = 5,
            NetShare = 6,
            Removable = 7
        }

        /// <summary>
        /// Backing delegates for the three public events, raised by OnDirectoryChange and the
        /// list's event handlers.
        /// </summary>
        private EventHandler<DirectoryChangedEventArgs> directoryChanged;
        private EventHandler<FileSelectionsChangedEventArgs> selectionsChanged;
        private EventHandler<EventArgs> fileDoubleClicked;
        /// <summary>
        /// True between a right-button press and its release on the tree; tvFS_BeforeSelect reads
        /// it to cancel selection changes during that time.
        /// </summary>
        private bool _isRightMousing;
        private bool _allowFolderCreation;
        private bool _allowViewChange;
        private string _initDir;
        /// <summary>
        /// File masks passed one at a time to Directory.GetFiles; the collection starts with only
        /// the all-files mask from resources.
        /// </summary>
        private UniqueStringCollection _filters;
        private FileSystemBrowseStyle _browseStyle;

        public FileSystemBrowser()
        {
            InitializeComponent();
            _allowViewChange = true;
            _initDir = string.Empty;
            _filters = new UniqueStringCollection(false);
            _filters.Add(Resources.AllFilesFilter);
            // Subscribed after the default mask is added, so that first add does not trigger a
            // removal; every later add runs _filters_ItemAdded.
            _filters.ItemAdded += _filters_ItemAdded;
            // Builds the computer node, its drive nodes and the list's three columns, so it needs
            // the controls that InitializeComponent creates first.
            InitTree();
        }

        public event EventHandler<DirectoryChangedEventArgs> DirectoryChanged
        {
            add { directoryChanged += value; }
            remove { directoryChanged -= value; }
        }

        public event EventHandler<FileSelectionsChangedEventArgs> SelectionsChanged
        {
            add { selectionsChanged += value; }
            remove { selectionsChanged -= value; }
        }

        public event EventHandler<EventArgs> FileDoubleClicked
        {
            add { fileDoubleClicked += value; }
            remove { fileDoubleClicked -= value; }
        }

        [Browsable(true)]
        [Description(
            "Gets/Sets a flag that indicates whether the user can change directories.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool AllowChangeDir
        {
            // The flag is the tree's own Enabled state rather than a field, and a disabled tree is
            // painted in the control colour.
            get { return tvFS.Enabled; }
            set
            {
                tvFS.Enabled = value;
                tvFS.BackColor = tvFS.Enabled ? SystemColors.Window : SystemColors.Control;
            }
        }

        [Description(
            "Gets/Sets a flag that indicates whether the user can create directories.")]
        [DefaultValue(true)]
        [Browsable(true)]
        [Category("Behavior")]
        public bool AllowCreateDir
        {
            get { return _allowFolderCreation; }
            set
            {
                _allowFolderCreation = value;
                // Folder creation is offered only through the tree's context menu, so detaching
                // cmTree is what turns it off.
                tvFS.ContextMenu = _allowFolderCreation ? cmTree : null;
            }
        }

        [DefaultValue(true)]
        [Browsable(true)]
        [Description("Gets/Sets a flag that indicates whether the user can change display style.")]
        [Category("Behavior")]
        public bool AllowViewChange
        {
            get
            {
                return _allowViewChange;
            }
            set
            {
                _allowViewChange = value;
                // Detaching cmList removes Clear, Details and List together, so the
                // clear-selection item goes away along with the view switch.
                lvFiles.ContextMenu = _allowViewChange ? cmList : null;
            }
        }

        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets/Sets the browser mode.")]
        [DefaultValue(FileSystemBrowseStyle.MultipleFiles)]
        public FileSystemBrowseStyle BrowseStyle
        {
            get { return _browseStyle; }
            set
            {
                _browseStyle = value;

                // Directory mode disables the file list and leaves its MultiSelect value as it
                // was; a value outside these three cases leaves the list untouched.
                switch (_browseStyle)
                {
                    case FileSystemBrowseStyle.Directory:
                        lvFiles.Enabled = false;
                        break;
                    case FileSystemBrowseStyle.MultipleFiles:
                        lvFiles.Enabled = true;
                        lvFiles.MultiSelect = true;
                        break;
                    case FileSystemBrowseStyle.SingleFile:
                        lvFiles.Enabled = true;
                        lvFiles.MultiSelect = false;
                        break;
                }
            }
        }

        [Browsable(false)]
        public ReadOnlyCollection<string> Files
        {
            get
            {
                // Each entry is the item's Text, which AddFiles sets to the bare file name, so a
                // full path needs SelectedDirectory joined to it. The result is a snapshot that
                // does not follow later selection changes.
                var sl = new List<string>(lvFiles.SelectedItems.Count);

                for (var i = 0; i < lvFiles.SelectedItems.Count; i++)
                {
                    sl.Add(lvFiles.SelectedItems[i].Text);
                }

                return new ReadOnlyCollection<string>(sl);
            }
        }

        public int FilesCount
        {
            // Counts every item in the list, selected or not.
            get { return lvFiles.Items.Count; }
        }

        [Browsable(true)]
        [Description("Gets a reference to the collection of file masks used to control which files get displayed.")]
        [DefaultValue("")]
        public UniqueStringCollection Filters
        {
            get { return _filters; }
        }

        [Description("Gets/Sets the startup directory.")]
        [DefaultValue("")]
        [Browsable(true)]
        public string InitDir
        {
            get { return _initDir; }
            set
            {
                // Null is rejected, but an empty string is accepted and changes nothing: _initDir
                // and the tree selection stay as they were.
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }

                if (value.Length > 0)
                {
                    if (!Directory.Exists(value))
                    {
                        string msg = "The directory '{0}' does not exist.".Format(value);
                        throw new DirectoryNotFoundException(msg);
                    }

                    _initDir = value;
                    // Example: for C:\Data\Logs the root is C:\, which matches the Tag of the C:\
                    // drive node made by AddRootDrives; FindRootNode also expands that node.
                    string path = Path.GetPathRoot(_initDir);
                    TreeNode rootNode = FindRootNode(tvFS.Nodes[0].Nodes, path);
                    // FindNode returns the deepest node already loaded along the path. This may be
                    // an ancestor of _initDir, not _initDir itself. A drive left out of the tree, or
                    // a relative path, starts from the computer node.
                    TreeNode node = rootNode == null ? tvFS.Nodes[0] : FindNode(rootNode, _initDir);

                    // If the walk stopped short, for example with only C:\ loaded, BuildTreePath
                    // reads and matches the remaining parts Data and Logs one level at a time.
                    if (!node.Tag.ToString().EqualsString(_initDir, true))
                    {
                        node = BuildTreePath(node, _initDir);
                    }

                    // Unless this node is already selected, selecting it runs tvFS_BeforeSelect
                    // and tvFS_AfterSelect, which fill the file list and raise DirectoryChanged
                    // for this node, even when it is an ancestor of _initDir.
                    tvFS.SelectedNode = node;
                }
            }
        }

        [Browsable(false)]
        public string SelectedDirectory
        {
            get
            {
                // Before the user picks anything this yields an empty string, and so does the
                // computer node, whose Tag is empty.
                if (tvFS.SelectedNode == null)
                {
                    return string.Empty;
                }

                return tvFS.SelectedNode.Tag.ToString();
            }
        }

        [Browsable(false)]
        public int SplitterPosition
        {
            get { return splitContainer1.SplitterDistance; }
            set
            {
                // A negative value centres the splitter, so a width of 500 gives 250; a value
                // above the width is ignored and the splitter stays where it is.
                if (value < 0)
                {
                    splitContainer1.SplitterDistance = splitContainer1.Width/2;
                }
                else
                {
                    if (value <= splitContainer1.Width)
                    {
                        splitContainer1.SplitterDistance = value;
                    }
                }
            }
        }

        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(FileView.List)]
        [Description("Gets/Sets the file display style.")]
        public FileView ViewStyle
        {
            get { return lvFiles.View == View.Details ? FileView.Detail : FileView.List; }
            set
            {
                if (value == FileView.Detail)
                {
                    lvFiles.View = View.Details;

                    // The name column is fitted to its content only when there are items; an empty
                    // list keeps its width.
                    if (lvFiles.Items.Count > 0)
                    {
                        lvFiles.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                    }

                    // Only the menu item for the other view stays visible.
                    mnuDetails.Visible = false;
                    mnuList.Visible = true;

                    if (tvFS.SelectedNode != null)
                    {
                        // The list is rebuilt because AddFiles adds size and date sub-items only
                        // while the view is Detail, and files loaded in List view have none.
                        // Switching back to List does no reload, and the existing sub-items are
                        // simply not shown.
                        AddFiles(tvFS.SelectedNode);
                    }
                }
                else
                {
                    lvFiles.View = View.List;
                    mnuDetails.Visible = true;
                    mnuList.Visible = false;
                }
            }
        }

        private static TreeNode AddFolder(TreeNode root, string dir)
        {
            // Text is the last path component, such as Logs for C:\Data\Logs, while Tag keeps the
            // full path that lookups and file listings use.
            var node = new TreeNode(Path.GetFileName(dir), (int) FSImages.ClosedFolder, (int) FSImages.OpenFolder);
            Console.WriteLine(dir);
            node.Tag = dir;
            root.Nodes.Add(node);
            return node;
        }

        private static void AddRootDrives(TreeNode root)
        {
            string[] logicalDrives = Directory.GetLogicalDrives();
            // Drives are sorted by name, ignoring case, whatever order GetLogicalDrives returns
            // them in.
            Array.Sort(logicalDrives, StringComparer.CurrentCultureIgnoreCase);

            foreach (string drive in logicalDrives)
            {
                string text = null;
                string path = null;
                var imageIndex = (int) FSImages.FixedDrive;

                // DriveInfo and the WMI deviceid lookups take the form without the trailing
                // separator, e.g. "C:\" becomes "C:". The node Tag keeps the original "C:\". A
                // Unix root "/" is kept whole.
                if (drive.Length > 1 && drive.EndsWith(Path.DirectorySeparatorChar))
                {
                    path = drive.Remove(drive.LastIndexOf(Path.DirectorySeparatorChar));
                }
                else
                {
                    path = drive;
                }

                var di = new DriveInfo(path);

                // A drive whose type matches none of these cases, or a CD-ROM whose WMI lookup
                // gives no name, keeps a null text and gets no node.
                switch (di.DriveType)
                {
                    case DriveType.Removable:
                        // Every removable drive gets the floppy icon; only the label tells a
                        // floppy apart from other removable disks.
                        imageIndex = (int) FSImages.Floppy;

                        if (IsFloppyDrive(path))
                        {
                            text = "Floppy Drive ({0})".Format(drive);
                        }
                        else
                        {
                            text = "Removable Disk ({0})".Format(drive);
                        }

                        break;
                    case DriveType.Fixed:
                        imageIndex = (int) FSImages.FixedDrive;
                        text = "Local Disk ({0})".Format(drive);
                        break;
                    case DriveType.Network:
                        imageIndex = (int) FSImages.NetShare;
                        // The label comes from the WMI provider name, or is a generic network
                        // share label built from the trimmed path, such as Z: without its
                        // separator.
                        text = GetNetDriveInfo(path);
                        break;
                    case DriveType.CDRom:
                        imageIndex = (int) FSImages.OpticalDrive;

                        string driveType = GetOpticalDriveInfo(path);

                        if (!string.IsNullOrEmpty(driveType))
                        {
                            text = "{0} ({1})".Format(driveType, drive);
                        }

                        break;
                }

                if (!string.IsNullOrEmpty(text))
                {
                    var driveNode = new TreeNode(text, imageIndex, imageIndex);
                    // Tag keeps the drive with its trailing separator, such as C:\. FindRootNode
                    // compares it with Path.GetPathRoot output, and BuildTreePath strips it as a
                    // prefix.
                    driveNode.Tag = drive;
                    root.Nodes.Add(driveNode);
                }
            }
        }

        private static void AddSubFolders(TreeNode root)
        {
            // The computer node's Tag is empty, not null; Directory.Exists returns false for an
            // empty string, so nothing is added under it.
            if (root.Tag != null)
            {
                string dir = root.Tag.ToString();

                try
                {
                    // Nothing here checks whether subfolders were already added. tvFS_BeforeSelect
                    // calls this only for a node that has no children yet.
                    if (Directory.Exists(dir))
                    {
                        string[] dirNames = Directory.GetDirectories(dir);
                        Array.Sort(dirNames, StringComparer.CurrentCultureIgnoreCase);

                        for (int i = 0; i < dirNames.Length; i++)
                        {
                            AddFolder(root, dirNames[i]);
                        }
                    }
                }
                catch (IOException x)
                {
                    // Only an IOException whose message contains the not-ready text is rewrapped
                    // with a hint about the disk, and the original is kept as the inner exception.
                    // Any other IOException is rethrown unchanged. UnauthorizedAccessException is
                    // not an IOException and goes straight out to the caller.
                    int i = x.Message.IndexOf("device is not ready");

                    if (i >= 0)
                    {
                        throw new IOException(
                            "Device is not ready, make sure there is a disk in the drive.",
                            x);
                    }

                    throw;
                }
            }
        }

        private void AddFiles(TreeNode root)
        {
            if (root.Tag != null)
            {
                string dir = root.Tag.ToString();
                // The list is cleared before the existence check, so a folder that no longer
                // exists leaves an empty list.
                lvFiles.Items.Clear();

                if (Directory.Exists(dir))
                {
                    lvFiles.BeginUpdate();

                    // Each mask is queried separately, so a file that matches two masks is listed
                    // once for each. The list's ascending Sorting keeps entries in name order.
                    foreach (string mask in _filters)
                    {
                        string[] files = Directory.GetFiles(dir, mask);

                        for (int i = 0; i < files.Length; i++)
                        {
                            var item = new ListViewItem(Path.GetFileName(files[i]));
                            lvFiles.Items.Add(item);
                            // Colours are set on each item, so lvFiles_EnabledChanged has to
                            // repaint them when the list is enabled or disabled.
                            item.BackColor = lvFiles.Enabled ? lvFiles.BackColor : SystemColors.Control;

                            if (ViewStyle == FileView.Detail)
                            {
                                var fi = new FileInfo(files[i]);

                                // An empty file shows 0, the only way to get a size below 1.
                                if (fi.Length == 0)
                                {
                                    item.SubItems.Add(FileSizeText(0));
                                }
                                else
                                {
                                    // Sizes are whole kilobytes rounded up: 1 byte gives 0.0009…,
                                    // which truncates to 0 and is bumped to 1; 2048 bytes gives
                                    // exactly 2, and 2049 gives 3.
                                    double size = fi.Length/1024d;
                                    int sizeI = (int) size;

                                    if (size - sizeI > 0.0d)
                                    {
                                        sizeI = sizeI + 1;
                                    }

                                    item.SubItems.Add(FileSizeText(sizeI));
                                }

                                // Month, day and four-digit year with 12-hour time and the AM/PM
                                // designator, formatted with PelvobexBase.Culture.
                                item.SubItems.Add(fi.LastWriteTime.ToString("M/d/yyyy h:mm tt", PelvobexBase.Culture));
                            }
                        }
                    }

                    lvFiles.EndUpdate();
                }
            }
        }

        private static string FileSizeText(int size)
        {
            // The count is grouped with the #,##0 pattern and then followed by the resource
            // suffix; with a comma-grouping culture, 1536 becomes 1,536 plus that suffix.
            return PelvobexBase.ToString(size, "#,##0") + Resources.SizeSuffix;
        }

        private static TreeNode BuildTreePath(TreeNode root, string newPath)
        {
            // idx marks where the part of newPath not yet covered by root begins.
            int idx = 0;
            string currentPath = root.Tag.ToString();
            string[] parts = null;

            // When root's path prefixes newPath, only the rest is split, so root C:\ and path
            // C:\Data\Logs leave Data\Logs.
            if (newPath.StartsWith(currentPath, true))
            {
                idx = currentPath.Length;
            }

            // Separators left after the prefix are skipped: root D:\Data and path D:\Data\Logs
            // give idx 7, where a separator sits, so the remainder becomes Logs.
            while (idx < newPath.Length && newPath[idx] == Path.DirectorySeparatorChar)
            {
                idx = idx + 1;
            }

            parts = newPath.Substring(idx).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

            TreeNode parent = root;

            for (int i = 0; i < parts.Length; i++)
            {
                // Each level reads the parent's subfolders from disk before it searches them. A
                // level with no subfolders ends the walk, and the deepest node reached is
                // returned.
                AddSubFolders(parent);
                parent.Expand();

                if (parent.Nodes != null && parent.Nodes.Count > 0)
                {
                    foreach (TreeNode child in parent.Nodes)
                    {
                        if (child.Text.EqualsString(parts[i], true))
                        {
                            parent = child;
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }

            return parent;
        }

        private static TreeNode FindNode(TreeNode root, string path)
        {
            // Part 0 is the drive, such as C: from C:\Data\Logs, which the root node already
            // matches, so matching starts at part 1.
            string[] pathParts = path.Split(Path.DirectorySeparatorChar);
            TreeNode parent = root;

            // The walk searches only children that are already loaded and never reads the disk; it
            // stops at the first part with no matching child. A trailing separator gives an empty
            // last part that matches nothing.
            for (int i = 1; i < pathParts.Length; i++)
            {
                // Expanding along the way makes the matched branch visible once it is selected.
                parent.Expand();

                if (root.Nodes != null)
                {
                    bool found = false;

                    foreach (TreeNode node in parent.Nodes)
                    {
                        Console.WriteLine(node.Text);
                        if (node.Text.EqualsString(pathParts[i], true))
                        {
                            parent = node;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            return parent;
        }

        private static TreeNode FindRootNode(TreeNodeCollection nodes, string root)
        {
            // Every drive node is checked and each match is expanded; if several match, the last
            // one is returned.
            TreeNode ret = null;

            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].Tag.ToString().EqualsString(root, true))
                {
                    nodes[i].Expand();
                    ret = nodes[i];
                }
            }

            return ret;
        }

        private static string GetNetDriveInfo(string drive)
        {
            // Win32_LogicalDisk is keyed by DeviceID, which takes the drive without its separator,
            // such as Z:.
            string objPath = "win32_logicaldisk.deviceid=\"{0}\"".Format(drive);
            string[] netParts = null;
            using (var driveMap = new ManagementObject(objPath))
            {
                // Mono has no WMI: Get throws NotImplementedException there.
                try { driveMap.Get(); } catch (NotImplementedException) { return "Network Share ({0})".Format(drive); }
                string map = driveMap["ProviderName"].ToString();
                // ProviderName holds a UNC path, and dropping its first two characters removes the
                // leading double backslash. Example: \\srv\share\docs splits into srv, share and
                // docs, which gives docs on 'srv/share/' (Z:).
                string mapPath = map.Remove(0, 2);
                netParts = mapPath.Split('\\');
            }

            // A provider path with fewer than two parts falls back to the generic label.
            if (netParts != null && netParts.Length >= 2)
            {
                return "{0} on '{1}' ({2})".Format(netParts[netParts.Length - 1],
                    GetPath(netParts), drive);
            }

            return "Network Share ({0})".Format(drive);
        }

        private static string GetPath(string[] fields)
        {
            var sb = new StringBuilder();

            // All fields except the last are joined, each followed by a slash, so a non-empty
            // result ends in one; an array with a single field gives an empty string.
            for (int i = 0; i < fields.Length - 1; i++)
            {
                sb.Append(fields[i]);
                sb.Append("/");
            }

            return (sb.ToString());
        }

        private static string GetOpticalDriveInfo(string drive)
        {
            if (null == drive)
            {
                return string.Empty;
            }

            string driveType = null;
            // The drive is passed without its separator, such as E:, the same trimmed form
            // AddRootDrives uses for its other lookups.
            string query = "Select * from Win32_CDROMDrive Where Drive = \"{0}\"".Format(drive);
            ManagementObjectSearcher searcher = null;
            ManagementObjectCollection collection = null;

            try
            {
                searcher = new ManagementObjectSearcher(query);
                collection = searcher.Get();

                // With no matching drive, driveType stays null, and AddRootDrives treats that like
                // empty and skips the drive.
                if (collection != null && collection.Count > 0)
                {
                    // When several drives match, the last one's name decides: a name containing
                    // DVD yields DVD, and any other yields CD-ROM.
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        string name = queryObj["Name"].ToString();
                        driveType = name.Contains("DVD") ? "DVD" : "CD-ROM";
                    }
                }
            }
            catch (ManagementException)
            {
                // WMI failures and platforms without WMI both give an empty string, so the drive
                // gets no tree node.
                driveType = string.Empty;
            }
            catch (NotImplementedException)
            {
                driveType = string.Empty;
            }
            finally
            {
                // Disposed in finally so the WMI objects are released even when the query throws.
                if (null != collection)
                {
                    collection.Dispose();
                }

                if (null != searcher)
                {
                    searcher.Dispose();
                }
            }

            return driveType;
        }

        private static bool IsFloppyDrive(string drive)
        {
            if (null == drive)
            {
                return false;
            }

            string objPath = "win32_logicaldisk.deviceid=\"{0}\"".Format(drive);
            string descr = null;
            using (var driveMap = new ManagementObject(objPath))
            {
                try { driveMap.Get(); } catch (NotImplementedException) { return false; }
                descr = driveMap["Description"].ToString();
            }

            // Only a WMI Description that contains Floppy counts; any other removable drive is
            // labelled a removable disk.
            return descr.Contains("Floppy");
        }

        private void InitTree()
        {
            tvFS.BeginUpdate();
            // Overrides the Transparent value set in InitializeComponent, so pixels in the window
            // colour are drawn transparent.
            ilImages.TransparentColor = SystemColors.Window;
            var root = new TreeNode(Resources.MyComputer, (int) FSImages.MyComputer, (int) FSImages.MyComputer);
            // An empty Tag marks the computer node: SelectedDirectory reports empty for it, and
            // mnuCreateFolder_Click will not create a folder under it.
            root.Tag = string.Empty;
            tvFS.Nodes.Add(root);
            AddRootDrives(root);
            root.Expand();

            // The columns exist in both views but show only in Detail. They are 400, 100 and 125
            // pixels wide, with the name left-aligned and the size right-aligned.
            lvFiles.Columns.Add(Resources.BrowserColumnName, 400, HorizontalAlignment.Left);
            lvFiles.Columns.Add(Resources.BrowserColumnSize, 100, HorizontalAlignment.Right);
            lvFiles.Columns.Add(Resources.BrowserColumnModified, 125, HorizontalAlignment.Left);
            tvFS.EndUpdate();

            if (ViewStyle == FileView.Detail)
            {
                lvFiles.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                lvFiles.Refresh();
            }
        }

        private void OnDirectoryChange(string dir)
        {
            if (null == dir)
            {
                throw new ArgumentNullException("dir", "Invalid directory name.");
            }

            // Reading the delegate into a local first means that a handler removed between the
            // check and the call cannot leave a null delegate to invoke.
            EventHandler<DirectoryChangedEventArgs> handler = directoryChanged;

            if (null != handler)
            {
                // Handlers receive the node's Tag, which is an empty string for the computer node.
                handler(this, new DirectoryChangedEventArgs(dir));
            }
        }

        private void lvFiles_DoubleClick(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = fileDoubleClicked;

            if (null != handler)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void lvFiles_EnabledChanged(object sender, EventArgs e)
        {
            // A disabled list shows its items in the control colour, the same colour AddFiles
            // gives new items in a disabled list.
            Color bkColor = lvFiles.Enabled ? lvFiles.BackColor : SystemColors.Control;

            if (lvFiles.Items.Count > 0)
            {
                for (int i = 0; i < lvFiles.Items.Count; i++)
                {
                    lvFiles.Items[i].BackColor = bkColor;
                }
            }
        }

        private void lvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            EventHandler<FileSelectionsChangedEventArgs> handler = selectionsChanged;

            if (null != handler)
            {
                // Handlers receive only the number of selected items; the names come from Files.
                handler(this, new FileSelectionsChangedEventArgs(lvFiles.SelectedItems.Count));
            }
        }

        private void mnuClear_Click(object sender, EventArgs e)
        {
            // Only the selection is cleared; the listed files stay.
            lvFiles.SelectedItems.Clear();
        }

        private void mnuCreateFolder_Click(object sender, EventArgs e)
        {
            // The computer node's empty Tag is no folder to create one in.
            if (tvFS.SelectedNode != null && !string.IsNullOrEmpty((string) tvFS.SelectedNode.Tag))
            {
                // The placeholder node has no Tag yet. tvFS_AfterLabelEdit gives it one and
                // creates the directory once the name is known.
                var node = new TreeNode(Resources.NewFolder, (int) FSImages.ClosedFolder, (int) FSImages.OpenFolder);
                tvFS.SelectedNode.Nodes.Add(node);
                // Label editing is switched on just for this node and off again in
                // tvFS_AfterLabelEdit, so existing nodes cannot be renamed.
                tvFS.LabelEdit = true;
                node.EnsureVisible();
                node.BeginEdit();
            }
        }

        private void mnuDetails_Click(object sender, EventArgs e)
        {
            // Going through ViewStyle keeps the menu items' visibility and the file list's
            // sub-items in step.
            ViewStyle = FileView.Detail;
        }

        private void mnuList_Click(object sender, EventArgs e)
        {
            ViewStyle = FileView.List;
        }

        private void tvFS_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Level 0 is the computer node and level 1 holds the drives; only folders below them
            // switch between closed and open folder icons, so drive icons never change.
            if (e.Node.Level > 1)
            {
                e.Node.SelectedImageIndex = (int) FSImages.ClosedFolder;
                e.Node.ImageIndex = (int) FSImages.ClosedFolder;
            }
        }

        private void tvFS_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Same level rule as tvFS_AfterCollapse.
            if (e.Node.Level > 1)
            {
                e.Node.SelectedImageIndex = (int) FSImages.OpenFolder;
                e.Node.ImageIndex = (int) FSImages.OpenFolder;
            }
        }

        private void tvFS_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            tvFS.LabelEdit = false;
            // A name left as offered, or an edit cancelled, comes with no label: the offered name
            // stays.
            e.Node.Text = e.Label ?? e.Node.Text;
            // The path is the parent's Tag joined with the label, so C:\Data and Reports give
            // C:\Data\Reports; the parent is a drive or a folder, because the computer node cannot
            // get new folders.
            string dir = Path.Combine(e.Node.Parent.Tag.ToString(), e.Node.Text);
            e.Node.Tag = dir;
            // The directory is created on disk only after the label edit ends, and it uses the
            // typed or offered name.
            Directory.CreateDirectory(dir);
            // Selecting the new node also runs tvFS_BeforeSelect and tvFS_AfterSelect, which list
            // its empty contents and raise DirectoryChanged before the explicit raise below.
            tvFS.SelectedNode = e.Node;
            OnDirectoryChange(dir);
        }

        private void tvFS_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A node with a null Tag, such as a new folder before its label is committed, raises
            // nothing.
            if (tvFS.SelectedNode.Tag != null)
            {
                OnDirectoryChange(tvFS.SelectedNode.Tag.ToString());
            }
        }

        private void tvFS_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // A right-button press cancels the selection, so opening the context menu does not
            // move the selection away from the current folder or replace its files.
            if (_isRightMousing)
            {
                e.Cancel = true;
                return;
            }

            try
            {
                // Subfolders are read from disk only when a node with no children is selected, so
                // a folder that really has none is read again on each selection.
                if (e.Node.Nodes.Count == 0)
                {
                    AddSubFolders(e.Node);
                }

                e.Node.Expand();
                // Cleared here as well as in AddFiles, so a node with a null Tag, for which
                // AddFiles does nothing, still ends with an empty list.
                lvFiles.Items.Clear();
                AddFiles(e.Node);
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied only shows a message, and the selection still goes ahead. Other
                // exceptions, such as the not-ready IOException from AddSubFolders, are not caught
                // here.
                MessageBox.Show("Cannot display contents, access denied", Resources.ErrorAccessDenied);
            }
        }

        private void tvFS_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                _isRightMousing = true;
            }
        }

        private void tvFS_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                _isRightMousing = false;
            }
        }

        private void _filters_ItemAdded(object sender, EventArgs e)
        {
            // Once any other mask is added, the all-files mask is dropped so that only the chosen
            // masks apply. Nothing here adds it back, so removing every mask leaves AddFiles
            // listing no files.
            if (_filters.Contains(Resources.AllFilesFilter) && _filters.Count > 1)
            {
                _filters.Remove(Resources.AllFilesFilter);
            }
        }

        protected override void Dispose(bool disposing)
        {
            GC.SuppressFinalize(this);

            if (disposing)
            {
                if (components != null)
                {
                    // components holds ilImages, which InitializeComponent creates with it.
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer-created controls: splitContainer1 holds the folder tree tvFS in its first panel
        /// and the file list lvFiles in its second.
        /// </summary>
        private TreeView tvFS;
        private ListView lvFiles;
        private ImageList ilImages;
        private ContextMenu cmTree;
        private ContextMenu cmList;
        private MenuItem mnuCreateFolder;
        private MenuItem mnuDetails;
        private MenuItem mnuList;
        private IContainer components;
        private MenuItem mnuClear;
        private SplitContainer splitContainer1;

        /// <summary>
        /// Creates and wires the controls and their event handlers. The constructor calls it before
        /// InitTree, which needs tvFS, lvFiles and ilImages to exist. Image keys are set in the
        /// same order as FSImages.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof (FileSystemBrowser));
            tvFS = new TreeView();
            cmTree = new ContextMenu();
            mnuCreateFolder = new MenuItem();
            ilImages = new ImageList(components);
            lvFiles = new ListView();
            cmList = new ContextMenu();
            mnuClear = new MenuItem();
            mnuDetails = new MenuItem();
            mnuList = new MenuItem();
            splitContainer1 = new SplitContainer();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // tvFS
            // 
            tvFS.ContextMenu = cmTree;
            tvFS.Dock = DockStyle.Fill;
            tvFS.HotTracking = true;
            tvFS.ImageIndex = 0;
            tvFS.ImageList = ilImages;
            tvFS.Location = new Point(0, 0);
            tvFS.Name = "tvFS";
            tvFS.SelectedImageIndex = 1;
            tvFS.Size = new Size(202, 249);
            tvFS.TabIndex = 0;
            tvFS.AfterCollapse += tvFS_AfterCollapse;
            tvFS.AfterLabelEdit += tvFS_AfterLabelEdit;
            tvFS.MouseUp += tvFS_MouseUp;
            tvFS.AfterSelect += tvFS_AfterSelect;
            tvFS.MouseDown += tvFS_MouseDown;
            tvFS.BeforeSelect += tvFS_BeforeSelect;
            tvFS.AfterExpand += tvFS_AfterExpand;
            // 
            // cmTree
            // 
            cmTree.MenuItems.AddRange(new[] { mnuCreateFolder });
            // 
            // mnuCreateFolder
            // 
            mnuCreateFolder.Index = 0;
            mnuCreateFolder.Text = Resources.BrowserMenuTextCreateFolder;
            mnuCreateFolder.Click += mnuCreateFolder_Click;
            // 
            // ilImages
            // 
            ilImages.ImageStream = ((ImageListStreamer) (resources.GetObject("ilImages.ImageStream")));
            ilImages.TransparentColor = Color.Transparent;
            ilImages.Images.SetKeyName(0, "35FLOPPY.ICO");
            ilImages.Images.SetKeyName(1, "DRIVE.ICO");
            ilImages.Images.SetKeyName(2, "CDDRIVE.ICO");
            ilImages.Images.SetKeyName(3, "CLSDFOLD.ICO");
            ilImages.Images.SetKeyName(4, "OPENFOLD.ICO");
            ilImages.Images.SetKeyName(5, "MYCOMP.ICO");
            ilImages.Images.SetKeyName(6, "DRIVENET.ICO");
            // 
            // lvFiles
            // 
            lvFiles.BackColor = SystemColors.Window;
            lvFiles.ContextMenu = cmList;
            lvFiles.Dock = DockStyle.Fill;
            lvFiles.Location = new Point(0, 0);
            lvFiles.Name = "lvFiles";
            lvFiles.Size = new Size(294, 249);
            lvFiles.Sorting = SortOrder.Ascending;
            lvFiles.TabIndex = 2;
            lvFiles.UseCompatibleStateImageBehavior = false;
            lvFiles.View = View.List;
            lvFiles.EnabledChanged += lvFiles_EnabledChanged;
            lvFiles.SelectedIndexChanged += lvFiles_SelectedIndexChanged;
            lvFiles.DoubleClick += lvFiles_DoubleClick;
            // 
            // cmList
            // 
            cmList.MenuItems.AddRange(new[] { mnuClear, mnuDetails, mnuList });
            // 
            // mnuClear
            // 
            mnuClear.Index = 0;
            mnuClear.Text = Resources.BrowserMenuTextClearSelections;
            mnuClear.Click += mnuClear_Click;
            // 
            // mnuDetails
            // 
            mnuDetails.Index = 1;
            mnuDetails.Text = Resources.BrowserMenuTextDetails;
            mnuDetails.Click += mnuDetails_Click;
            // 
            // mnuList
            // 
            mnuList.Index = 2;
            mnuList.Text = Resources.BrowserMenuTextList;
            mnuList.Click += mnuList_Click;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(tvFS);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(lvFiles);
            splitContainer1.Size = new Size(500, 249);
            splitContainer1.SplitterDistance = 202;
            splitContainer1.TabIndex = 3;
            // 
            // FileSystemBrowser
            // 
            Controls.Add(splitContainer1);
            DoubleBuffered = true;
            Name = "FileSystemBrowser";
            Size = new Size(500, 249);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
