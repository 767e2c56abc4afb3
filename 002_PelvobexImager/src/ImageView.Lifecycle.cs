/*
 * Builds the main window, loads its start settings from the registry, and manages start, close,
 * arrow-key scrolling and messages from other instances. The constructor reads settings and starts
 * the timers, Load restores the size and opens the command-line files, and FormClosing saves the
 * size. Instances coordinate through Command Line values: firstInstance holds the master's process
 * id, id is set to 0 when the master is ready, and WndProc reacts to WM.APP by opening the
 * handed-over file. Arrow keys share keyArrowEvent and arrowStopRequest with arrowTimer, which
 * keeps scrolling until a KeyUp sets the stop flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Leadtools.Codecs;

namespace Pelvobex.Imager
{
    public partial class ImageView : Form
    {
        #region designer fields
        private ToolStrip mainToolStrip;
        private MenuStrip menuStrip1;
        private ToolStripContainer toolStripContainer1;
        private ContextMenuStrip ImageContextMenu, textContextMenu;
        private ToolStripButton toolStripButtonOpen, toolStripButtonPrint, toolStripButtonClose, toolStripButtonRotateLeft,
            toolStripButtonRotateRight, toolStripButtonFlipHorizontal, toolStripButtonFlipVertical, toolStripInvertButton,
            toolStripButtonFit, toolStripButtonFenceMode, toolStripButtonZoomIn, toolStripButtonZoomOut, toolStripButtonUnDo,
            toolStripButtonAntiAlias, toolStripButtonFilterblack, toolStripSortButton, toolStripButtonTimeStamp;
        private ToolStripLabel toolStripScale;
        private ToolStripDropDownButton toolStripDropDownCancelButton;
        private ToolStripStatusLabel toolStripStatusDate, toolStripStatusTime;
        private ToolStripMenuItem imageContextToolStripDeselect, imageContextMenuFileInfo, imageContextMenuFit,
            imageContextMenuBack, imageContextMenuWindowArea, imageContextMenuZoomIn, imageContextMenuZoomOut,
            imageContextMenuAntiAlias, imageContextMenuInvert, imageContextMenuRotateRight, imageContextMenuRotateLeft,
            imageContextMenuHorizontalFlip, imageContextMenuVerticalFlip, imageContextMenuTimeStamp,
            imageContextMenuDisplayFileName, imageContextMenuCloseTab, imageContextMenuPrintFont, imageContextMenuPrintText,
            textContextTimeStamp, textContextPrintFileName, textContextCloseTab, textContextMenuPrintFont,
            textContextMenuExtraText, copyToolStripMenuItem, fileToolStripMenuItem, openToolStripMenuItem, fileMenuClose,
            fileMenuCloseAll, saveAsToolStripMenuItem, fileMenuFileInfo, fileMenuSetFileAssociations, fileMenuAutoOrient,
            fileMenuPrint, fileMenuPrintPreview, printSetupToolStripMenuItem, sendToolStripMenuItem, fileMenuRecentFileList,
            exitToolStripMenuItem, toolStripImageDropDownMenu, fitToolStripMenuItem, backToolStripMenuItem,
            imageDropdownMenuWindowArea, imageDropdownMenuZoomIn, imageDropdownMenuZoomOut, imageDropdownMenuAntiAlias,
            imageDropdownMenuInvert, rotateRightToolStripMenuItem, rotateLeftToolStripMenuItem,
            imageDropdownMenuHorizontalFlip, imageDropdownMenuVerticalFlip, imageDropdownMenuTimeStamp,
            imageDropdownMenuScaleImage, imageDropdownMenuDisplayFileName, ToolBoxDropDownMenu, toolBoxMenuLineOnOff,
            toolBoxMenuColorBars, toolBoxMenuLineRotation, toolBoxMenuColorPicker, toolBoxMenuPrintFont, toolBoxMenuPrintText,
            toolStripMenuDefaultRotation, toolStripHelpDropDownMenu, helpToolStripMenuItem, aboutImageViewToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1, toolStripSeparator2, toolStripSeparator3, toolStripSeparator4,
            toolStripSeparator5, toolStripSeparator6, toolStripSeparator7, toolStripSeparator8, toolStripSeparator9,
            toolStripSeparator10, toolStripSeparator13, toolStripSeparator14, toolStripSeparator15, toolStripSeparator17,
            toolStripSeparator18, toolStripSeparator19, toolStripSeparator20, toolStripSeparator21, toolStripSeparator22;
        /// <summary>
        /// The constructor starts firstInstanceTimer, checkTopTimer and rotateTimer; arrowTimer is
        /// started only by an arrow KeyDown.
        /// </summary>
        private Timer rotateTimer, checkTopTimer, debounceTimer, openFileTimer, firstInstanceTimer, arrowTimer;
        private PrintDialog printDialog;
        private PrintPreviewDialog printPreviewDialog;
        private SaveFileDialog saveFileDialog1;
        private ColorDialog colorDialog;
        private HelpProvider helpProvider;
        #endregion

        #region state
        // Read by PrintEngine and the dialogs.
        internal bool AutoOrient, timeStampOn, timeStampTitle, timeStampScale;
        internal bool bDisplayText, bDisplayTitleText, bDisplaySecurityText;
        internal string displayText;
        internal Point displayPoint;
        internal int linePosX = 100, lineRotate;

        private readonly string[] commandLineArgs;
        private MruManager mruManager;
        private CodecsImageInfo info;
        /// <summary>
        /// rotateC4File, rotateCalFile and rotateTifFile hold the codes 0 to 3 returned by
        /// defaultRotation.
        /// </summary>
        private int zoomMode, displayScale, scrollBarWidth, rotateC4File, rotateCalFile, rotateTifFile, filterIndex, remoteFileCount;
        private double fileScale;
        private float _minimumScaleFactor = 0.05f, _maximumScaleFactor = 11f;
        private bool isInFenceMode, firstPoint, fenceStarted, fitOverRide, antiAlias, filterBlack, isTopWindow, debounceTimerFlag;
        private bool groupProcessingInProgress, StartOfStopRequest, startOfNewGroup, remoteGroupFileOpen, tabSortNeeded;
        private bool lineOnOff, pageLinesOn, printTo, fitPrintImage, parseInProgress, tabIndexChanging, viewUpdateInProgress;
        private bool isAdminOnly, arrowFirstEvent, arrowStopRequest;
        /// <summary>
        /// The latest arrow KeyDown; each key repeat replaces it, so scrolling follows the most
        /// recent key.
        /// </summary>
        private KeyEventArgs keyArrowEvent;
        private Point mousePoint, rubberBandPoint;
        private Color pageLineColor = Color.Yellow;
        private TabPage _sourceTabPage;
        private Cursor lastScrollCursor;
        private string lastStatusText, lastDir, PrintToPrinterName;
        private List<string> copyFileNameList = new List<string>();
        #endregion

        /// <summary>
        /// Builds the window and reads the start settings; the files of the command line are opened
        /// in Load. print is true when Program was asked to print (no hand-over, no master role).
        /// </summary>
        public ImageView(string[] args, bool print)
        {
            // reg comes first because the logging flag and every later setting are read through
            // it.
            reg = new ImageViewRegistry();
            log = new Log(true);
            // Logging is on only when the stored value is exactly 1; a missing value reads as 0,
            // which leaves it off.
            log.CallLog = reg.ReadProfileInt("Settings", "Logging On", 0, false) == 1;
            InitializeComponent();
            commandLineArgs = args;
            windowsPrintRequest = print;
            zoomIn = new Cursor(GetType(), "Resources.ZoomIn.cur");
            zoomOut = new Cursor(GetType(), "Resources.ZoomOut.cur");
            // Must follow InitializeComponent, because MruManager fills fileMenuRecentFileList as
            // soon as it is constructed.
            mruManager = new MruManager(fileMenuRecentFileList, reg, OpenMruFile);
            scrollBarWidth = SystemInformation.VerticalScrollBarWidth;

            antiAlias = reg.ReadProfileInt("Settings", "antiAlias", 0, true) == 1;
            isAdminOnly = reg.ReadProfileInt("Settings", "AdminOnly", 0, false) == 1;
            // A missing value gives the default 2, which is not 1, so auto-orient starts off.
            AutoOrient = reg.ReadProfileInt("Printer Settings", "AutoOrientation", 2, true) == 1;
            rotateC4File = defaultRotation("C4Default");
            rotateCalFile = defaultRotation("CalDefault");
            rotateTifFile = defaultRotation("TifDefault");
            lastDir = reg.ReadProfileString("Locations", "LastDir", false);

            // Remote files arriving within 2 s (5 s for the status count) belong to this start's group.
            startOfNewGroup = StartOfStopRequest = true;
            firstInstanceOfGroup = firstOfGroup = true;
            firstInstanceTimer.Start();
            firstOfAGroupTimer.Start();
            checkTopTimer.Start();
            rotateTimer.Start();
            // Called directly so the date and time labels are filled before the window first
            // shows.
            OnShowTime(this, EventArgs.Empty);
        }

        // Settings\<name> as a rotation code: 0 none (also missing or unknown), 1 Right, 2 Left, 3 180.
        private int defaultRotation(string name)
        {
            // Array.IndexOf compares case-sensitively: "Left" gives 2, while "left", null or an
            // unknown word give -1, which Math.Max turns into 0.
            return Math.Max(0, Array.IndexOf(new string[] { "none", "Right", "Left", "180" }, reg.ReadProfileString("Settings", name, true)));
        }

        // The hand-over master is the process named in Command Line\firstInstance.
        private bool isMaster
        {
            // Read from the registry on every access, so a change made by another instance is seen
            // at once; a missing value reads as 0.
            get { return reg.ReadLocalProfileInt("Command Line", "firstInstance", 0) == Process.GetCurrentProcess().Id; }
        }

        private void OnImageView_Load(object sender, EventArgs e)
        {
            reg.SetSize(this);
            // Command-line files are opened here rather than in the constructor; if none of them
            // opens a tab, the image controls are switched off.
            ParseCommandLine(commandLineArgs);
            if (tabControl.TabCount == 0)
                setImageControlOptionsOff();
            // Clients wait for id 0 before they hand over a file.
            if (isMaster)
                reg.WriteLocalProfileInt("Command Line", "id", 0);
        }

        private void ImageView_Shown(object sender, EventArgs e)
        {
            // exitAfterInit set during start-up closes the window here, after it has been shown.
            if (exitAfterInit)
                Close();
        }

        private void OnImageView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every instance saves its size; only the master clears firstInstance and id, so
            // afterwards firstInstance no longer names this process.
            reg.SaveSize(this);
            if (isMaster)
            {
                reg.WriteLocalProfileInt("Command Line", "firstInstance", 0);
                reg.WriteLocalProfileInt("Command Line", "id", 0);
            }
        }

        // An arrow key scrolls a zoomed image through arrowTimer until the key is released.
        private void ImageView_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys other than the four arrows are not marked handled and pass on as usual.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                keyArrowEvent = e;
                // Clearing the stop flag lets a new press keep scrolling even if an earlier KeyUp
                // had set it.
                arrowStopRequest = false;
                if (!arrowTimer.Enabled)
                {
                    // A 1 ms interval makes the first step come almost at once; while the timer
                    // runs, further KeyDowns only replace keyArrowEvent and do not restart it.
                    arrowTimer.Interval = 1;
                    arrowTimer.Start();
                }
                e.Handled = true;
            }
        }

        private void tabControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Only sets the flag; arrowTimer is not stopped here.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                arrowStopRequest = true;
        }

        private void OnShowTime(object sender, EventArgs e)
        {
            toolStripStatusDate.Text = DateTime.Now.ToShortDateString();
            toolStripStatusTime.Text = DateTime.Now.ToShortTimeString();
        }

        // Mono's Invalidate(true) reaches only direct children: the picture box of the tab is
        // repainted here, as Windows does, so the reading aids show at once.
        public override void Refresh()
        {
            base.Refresh();
            PictureBox pictureBox = GetPictureBox(tabControl.SelectedTab);
            // Skipped when GetPictureBox returns null for the selected tab.
            if (pictureBox != null)
                pictureBox.Refresh();
        }

        // Another ImageView posts WM.APP after leaving a file name under Command Line\Filename.
        protected override void WndProc(ref Message m)
        {
            // After the file is opened, the message still goes on to base.WndProc like any other
            // message.
            if (m.Msg == (int)WM.APP)
                openFileRemote();
            base.WndProc(ref m);
        }
    }
}
