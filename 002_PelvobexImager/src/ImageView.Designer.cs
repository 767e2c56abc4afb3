namespace Pelvobex.Imager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Pelvobex.Imager.Properties;
    using Leadtools;
    using Leadtools.Codecs;
    using Leadtools.WinForms;
    using Leadtools.ImageProcessing.Effects;

    using Leadtools.ImageProcessing.Color;

    public partial class ImageView : Form
    {
        /// <summary>
        /// Designer-built layout: every control and timer is created before any is configured, and
        /// layout stays suspended until the end so the docked strips size against each other only
        /// once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageView));
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonRotateLeft = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRotateRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFlipHorizontal = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFlipVertical = new System.Windows.Forms.ToolStripButton();
            this.toolStripInvertButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonFit = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFenceMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUnDo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonAntiAlias = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFilterblack = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSortButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonTimeStamp = new System.Windows.Forms.ToolStripButton();
            this.toolStripScale = new System.Windows.Forms.ToolStripLabel();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.StatusText = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripDropDownCancelButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripStatusDate = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.ImageContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.imageContextToolStripDeselect = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuFileInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.imageContextMenuFit = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuBack = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuWindowArea = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuZoomIn = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuZoomOut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.imageContextMenuAntiAlias = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuInvert = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuRotateRight = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuRotateLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuHorizontalFlip = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuVerticalFlip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.imageContextMenuTimeStamp = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuDisplayFileName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.imageContextMenuCloseTab = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.imageContextMenuPrintFont = new System.Windows.Forms.ToolStripMenuItem();
            this.imageContextMenuPrintText = new System.Windows.Forms.ToolStripMenuItem();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.rotateTimer = new System.Windows.Forms.Timer(this.components);
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.checkTopTimer = new System.Windows.Forms.Timer(this.components);
            this.textContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.textContextTimeStamp = new System.Windows.Forms.ToolStripMenuItem();
            this.textContextPrintFileName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.textContextCloseTab = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.textContextMenuPrintFont = new System.Windows.Forms.ToolStripMenuItem();
            this.textContextMenuExtraText = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuClose = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuCloseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.fileMenuFileInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuSetFileAssociations = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuAutoOrient = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.fileMenuPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuPrintPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.printSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.sendToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuRecentFileList = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripImageDropDownMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.fitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageDropdownMenuWindowArea = new System.Windows.Forms.ToolStripMenuItem();
            this.imageDropdownMenuZoomIn = new System.Windows.Forms.ToolStripMenuItem();
            this.imageDropdownMenuZoomOut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.imageDropdownMenuAntiAlias = new System.Windows.Forms.ToolStripMenuItem();
            this.imageDropdownMenuInvert = new System.Windows.Forms.ToolStripMenuItem();
            this.rotateRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotateLeftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageDropdownMenuHorizontalFlip = new System.Windows.Forms.ToolStripMenuItem();
            this.imageDropdownMenuVerticalFlip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.imageDropdownMenuTimeStamp = new System.Windows.Forms.ToolStripMenuItem();
            this.imageDropdownMenuScaleImage = new System.Windows.Forms.ToolStripMenuItem();
            this.imageDropdownMenuDisplayFileName = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolBoxDropDownMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBoxMenuLineOnOff = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBoxMenuColorBars = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBoxMenuLineRotation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBoxMenuColorPicker = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBoxMenuPrintFont = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBoxMenuPrintText = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuDefaultRotation = new System.Windows.Forms.ToolStripMenuItem();
            this.autoSortTabsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripHelpDropDownMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutImageViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debounceTimer = new System.Windows.Forms.Timer(this.components);
            this.openFileTimer = new System.Windows.Forms.Timer(this.components);
            this.firstInstanceTimer = new System.Windows.Forms.Timer(this.components);
            this.arrowTimer = new System.Windows.Forms.Timer(this.components);
            this.firstOfAGroupTimer = new System.Windows.Forms.Timer(this.components);
            this.mainToolStrip.SuspendLayout();
            this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.ImageContextMenu.SuspendLayout();
            this.textContextMenu.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            this.mainToolStrip.AllowItemReorder = true;
            this.mainToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.mainToolStrip.Font = new System.Drawing.Font("Tahoma", 10F);
            this.helpProvider.SetHelpKeyword(this.mainToolStrip, "/html/toolbar.htm");
            this.helpProvider.SetHelpNavigator(this.mainToolStrip, System.Windows.Forms.HelpNavigator.Topic);
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonOpen,
            this.toolStripButtonPrint,
            this.toolStripButtonClose,
            this.toolStripSeparator7,
            this.toolStripButtonRotateLeft,
            this.toolStripButtonRotateRight,
            this.toolStripButtonFlipHorizontal,
            this.toolStripButtonFlipVertical,
            this.toolStripInvertButton,
            this.toolStripSeparator8,
            this.toolStripButtonFit,
            this.toolStripButtonFenceMode,
            this.toolStripButtonZoomIn,
            this.toolStripButtonZoomOut,
            this.toolStripButtonUnDo,
            this.toolStripSeparator10,
            this.toolStripButtonAntiAlias,
            this.toolStripButtonFilterblack,
            this.toolStripSeparator9,
            this.toolStripSortButton,
            this.toolStripButtonTimeStamp,
            this.toolStripScale});
            this.mainToolStrip.Location = new Point(0, 0);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.Padding = new System.Windows.Forms.Padding(2, 2, 2, 0);
            this.mainToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.helpProvider.SetShowHelp(this.mainToolStrip, true);
            this.mainToolStrip.Size = new System.Drawing.Size(1223, 46);
            this.mainToolStrip.Stretch = true;
            this.mainToolStrip.TabIndex = 0;
            this.mainToolStrip.TabStop = true;
            this.toolStripButtonOpen.AutoToolTip = false;
            this.toolStripButtonOpen.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonOpen.Image = Resources.openHS;
            this.toolStripButtonOpen.ImageTransparentColor = Color.Black;
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Size = new System.Drawing.Size(45, 41);
            this.toolStripButtonOpen.Text = "Open";
            this.toolStripButtonOpen.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonOpen.ToolTipText = "Opens one or more image files.";
            this.toolStripButtonOpen.Click += new EventHandler(this.toolStripButtonOpen_Click);
            this.toolStripButtonPrint.AutoToolTip = false;
            this.toolStripButtonPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonPrint.Image = Resources.PrintHS;
            this.toolStripButtonPrint.ImageTransparentColor = Color.Black;
            this.toolStripButtonPrint.Name = "toolStripButtonPrint";
            this.toolStripButtonPrint.Size = new System.Drawing.Size(52, 41);
            this.toolStripButtonPrint.Text = "Print...";
            this.toolStripButtonPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonPrint.ToolTipText = "Prints the current image";
            this.toolStripButtonPrint.Click += new EventHandler(this.printMenu_Click);
            this.toolStripButtonClose.AutoToolTip = false;
            this.toolStripButtonClose.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonClose.ForeColor = SystemColors.ControlText;
            this.toolStripButtonClose.Image = Resources.CloseOne;
            this.toolStripButtonClose.ImageTransparentColor = Color.Black;
            this.toolStripButtonClose.Name = "toolStripButtonClose";
            this.toolStripButtonClose.Size = new System.Drawing.Size(44, 41);
            this.toolStripButtonClose.Text = "Close";
            this.toolStripButtonClose.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonClose.ToolTipText = "Close the currently displayed tab";
            this.toolStripButtonClose.Click += new EventHandler(this.buttonClose_Click);
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 44);
            this.toolStripButtonRotateLeft.AutoToolTip = false;
            this.toolStripButtonRotateLeft.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonRotateLeft.Image = Resources.Rotate90Left;
            this.toolStripButtonRotateLeft.ImageTransparentColor = Color.Black;
            this.toolStripButtonRotateLeft.Name = "toolStripButtonRotateLeft";
            this.toolStripButtonRotateLeft.Size = new System.Drawing.Size(53, 41);
            this.toolStripButtonRotateLeft.Text = "Rotate";
            this.toolStripButtonRotateLeft.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonRotateLeft.ToolTipText = "Rotate the displayed image 90 degrees to the left.";
            this.toolStripButtonRotateLeft.Click += new EventHandler(this.rotateLeft_Click);
            this.toolStripButtonRotateRight.AutoToolTip = false;
            this.toolStripButtonRotateRight.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonRotateRight.Image = Resources.Rotate90Right;
            this.toolStripButtonRotateRight.ImageTransparentColor = Color.Black;
            this.toolStripButtonRotateRight.Name = "toolStripButtonRotateRight";
            this.toolStripButtonRotateRight.Size = new System.Drawing.Size(53, 41);
            this.toolStripButtonRotateRight.Text = "Rotate";
            this.toolStripButtonRotateRight.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonRotateRight.ToolTipText = "Rotate the displayed image 90 degrees to the right.";
            this.toolStripButtonRotateRight.Click += new EventHandler(this.rotateRight_Click);
            this.toolStripButtonFlipHorizontal.AutoToolTip = false;
            this.toolStripButtonFlipHorizontal.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonFlipHorizontal.Image = Resources.FlipHorizontalHS;
            this.toolStripButtonFlipHorizontal.ImageTransparentColor = Color.Black;
            this.toolStripButtonFlipHorizontal.Name = "toolStripButtonFlipHorizontal";
            this.toolStripButtonFlipHorizontal.Size = new System.Drawing.Size(31, 41);
            this.toolStripButtonFlipHorizontal.Text = "Flip";
            this.toolStripButtonFlipHorizontal.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonFlipHorizontal.ToolTipText = "Flip Image Horizontal";
            this.toolStripButtonFlipHorizontal.Click += new EventHandler(this.flipHorizontal_Click);
            this.toolStripButtonFlipVertical.AutoToolTip = false;
            this.toolStripButtonFlipVertical.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonFlipVertical.Image = Resources.FlipVerticalHS;
            this.toolStripButtonFlipVertical.ImageTransparentColor = Color.Black;
            this.toolStripButtonFlipVertical.Name = "toolStripButtonFlipVertical";
            this.toolStripButtonFlipVertical.Size = new System.Drawing.Size(31, 41);
            this.toolStripButtonFlipVertical.Text = "Flip";
            this.toolStripButtonFlipVertical.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonFlipVertical.ToolTipText = "Flip Image Vertical";
            this.toolStripButtonFlipVertical.Click += new EventHandler(this.flipVertical_Click);
            this.toolStripInvertButton.Image = Resources.EditBrightContrastHS;
            this.toolStripInvertButton.ImageTransparentColor = Color.Magenta;
            this.toolStripInvertButton.Name = "toolStripInvertButton";
            this.toolStripInvertButton.Size = new System.Drawing.Size(49, 41);
            this.toolStripInvertButton.Text = "Invert";
            this.toolStripInvertButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripInvertButton.Click += new EventHandler(this.invert_Click);
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 44);
            this.toolStripButtonFit.AutoSize = false;
            this.toolStripButtonFit.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonFit.Image = Resources.FitToWindow;
            this.toolStripButtonFit.ImageTransparentColor = Color.Black;
            this.toolStripButtonFit.Name = "toolStripButtonFit";
            this.toolStripButtonFit.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripButtonFit.RightToLeftAutoMirrorImage = true;
            this.toolStripButtonFit.Size = new System.Drawing.Size(50, 41);
            this.toolStripButtonFit.Text = "Fit";
            this.toolStripButtonFit.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonFit.ToolTipText = "Fit the current image to the tab window";
            this.toolStripButtonFit.Click += new EventHandler(this.OnFit_Click);
            this.toolStripButtonFenceMode.AutoToolTip = false;
            this.toolStripButtonFenceMode.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonFenceMode.Image = Resources.FenceMode;
            this.toolStripButtonFenceMode.ImageTransparentColor = Color.Black;
            this.toolStripButtonFenceMode.Name = "toolStripButtonFenceMode";
            this.toolStripButtonFenceMode.Size = new System.Drawing.Size(62, 41);
            this.toolStripButtonFenceMode.Text = "Window";
            this.toolStripButtonFenceMode.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonFenceMode.ToolTipText = "Toggle window fence mode on/off";
            this.toolStripButtonFenceMode.Click += new EventHandler(this.fenceMode_Click);
            this.toolStripButtonZoomIn.AutoToolTip = false;
            this.toolStripButtonZoomIn.Image = Resources.ZoomIn;
            this.toolStripButtonZoomIn.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonZoomIn.Name = "toolStripButtonZoomIn";
            this.toolStripButtonZoomIn.Size = new System.Drawing.Size(62, 41);
            this.toolStripButtonZoomIn.Text = "Zoom +";
            this.toolStripButtonZoomIn.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonZoomIn.ToolTipText = "Zoom Image In.";
            this.toolStripButtonZoomIn.Click += new EventHandler(this.zoomIn_Click);
            this.toolStripButtonZoomOut.AutoToolTip = false;
            this.toolStripButtonZoomOut.Image = Resources.ZoomOut;
            this.toolStripButtonZoomOut.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
            this.toolStripButtonZoomOut.Size = new System.Drawing.Size(57, 41);
            this.toolStripButtonZoomOut.Text = "Zoom -";
            this.toolStripButtonZoomOut.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonZoomOut.ToolTipText = "Zoom Image Out.";
            this.toolStripButtonZoomOut.Click += new EventHandler(this.zoomOut_Click);
            this.toolStripButtonUnDo.AutoToolTip = false;
            this.toolStripButtonUnDo.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonUnDo.Image = Resources.DoubleLeftArrowHS;
            this.toolStripButtonUnDo.ImageTransparentColor = Color.Black;
            this.toolStripButtonUnDo.Name = "toolStripButtonUnDo";
            this.toolStripButtonUnDo.Size = new System.Drawing.Size(41, 41);
            this.toolStripButtonUnDo.Text = "Back";
            this.toolStripButtonUnDo.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonUnDo.ToolTipText = "Back to Previous view";
            this.toolStripButtonUnDo.Click += new EventHandler(this.UnDo_Click);
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 44);
            this.toolStripButtonAntiAlias.AutoToolTip = false;
            this.toolStripButtonAntiAlias.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonAntiAlias.Image = Resources.Antialias;
            this.toolStripButtonAntiAlias.ImageTransparentColor = Color.Black;
            this.toolStripButtonAntiAlias.Name = "toolStripButtonAntiAlias";
            this.toolStripButtonAntiAlias.Size = new System.Drawing.Size(65, 41);
            this.toolStripButtonAntiAlias.Text = "Anti-Alias";
            this.toolStripButtonAntiAlias.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonAntiAlias.ToolTipText = "Toggles Anti-Alias filter on/off";
            this.toolStripButtonAntiAlias.Click += new EventHandler(this.antiAlias_Click);
            this.toolStripButtonFilterblack.Image = (System.Drawing.Image)resources.GetObject("toolStripButtonFilterblack.Image");
            this.toolStripButtonFilterblack.ImageTransparentColor = Color.Black;
            this.toolStripButtonFilterblack.Name = "toolStripButtonFilterblack";
            this.toolStripButtonFilterblack.Size = new System.Drawing.Size(75, 41);
            this.toolStripButtonFilterblack.Text = "Filter Black";
            this.toolStripButtonFilterblack.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonFilterblack.ToolTipText = "Use to reduce noise in image. Thin lines may disappear.";
            this.toolStripButtonFilterblack.Click += new EventHandler(this.toolStripButtonFilterblack_Click);
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 44);
            this.toolStripSortButton.AutoToolTip = false;
            this.toolStripSortButton.Image = (System.Drawing.Image)resources.GetObject("toolStripSortButton.Image");
            this.toolStripSortButton.ImageTransparentColor = Color.Magenta;
            this.toolStripSortButton.Name = "toolStripSortButton";
            this.toolStripSortButton.Size = new System.Drawing.Size(38, 41);
            this.toolStripSortButton.Text = "Sort";
            this.toolStripSortButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripSortButton.ToolTipText = "Sort tabs";
            this.toolStripSortButton.Click += new EventHandler(this.toolStripSortButton_Click);
            this.toolStripButtonTimeStamp.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripButtonTimeStamp.Image = Resources.TimeStamp;
            this.toolStripButtonTimeStamp.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonTimeStamp.Name = "toolStripButtonTimeStamp";
            this.toolStripButtonTimeStamp.Size = new System.Drawing.Size(41, 41);
            this.toolStripButtonTimeStamp.Text = "Time";
            this.toolStripButtonTimeStamp.TextAlign = ContentAlignment.TopCenter;
            this.toolStripButtonTimeStamp.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolStripButtonTimeStamp.ToolTipText = "TimeStamp Display on/off";
            this.toolStripButtonTimeStamp.Click += new EventHandler(this.timeStampToolStripMenuItem_Click);
            this.toolStripScale.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripScale.Font = new System.Drawing.Font("Tahoma", 9F);
            this.toolStripScale.ForeColor = Color.Red;
            this.toolStripScale.Name = "toolStripScale";
            this.toolStripScale.Size = new System.Drawing.Size(79, 41);
            this.toolStripScale.Text = "Scale 4.0:1.0";
            this.toolStripScale.ToolTipText = "Current fixed point zoom scale.  Format reads File Scale : Screen Scale";
            this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.statusStrip);
            this.toolStripContainer1.BottomToolStripPanel.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tabControl);
            this.toolStripContainer1.ContentPanel.Margin = new System.Windows.Forms.Padding(4);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(1223, 483);
            this.toolStripContainer1.Dock = DockStyle.Fill;
            this.toolStripContainer1.Location = new Point(0, 24);
            this.toolStripContainer1.Margin = new System.Windows.Forms.Padding(4);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(1223, 562);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.mainToolStrip);
            this.statusStrip.Dock = DockStyle.None;
            this.statusStrip.Font = new System.Drawing.Font("Tahoma", 8F);
            this.helpProvider.SetHelpNavigator(this.statusStrip, System.Windows.Forms.HelpNavigator.Topic);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusText,
            this.toolStripDropDownCancelButton,
            this.toolStripStatusDate,
            this.toolStripStatusTime});
            this.statusStrip.Location = new Point(0, 0);
            this.statusStrip.Name = "statusStrip";
            this.helpProvider.SetShowHelp(this.statusStrip, true);
            this.statusStrip.Size = new System.Drawing.Size(1223, 33);
            this.statusStrip.TabIndex = 0;
            this.StatusText.AutoSize = false;
            this.StatusText.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.StatusText.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.StatusText.ImageScaling = ToolStripItemImageScaling.None;
            this.StatusText.ImageTransparentColor = Color.Fuchsia;
            this.StatusText.Name = "StatusText";
            this.StatusText.Size = new System.Drawing.Size(967, 28);
            this.StatusText.Spring = true;
            this.toolStripDropDownCancelButton.AutoToolTip = false;
            this.toolStripDropDownCancelButton.BackColor = Color.LavenderBlush;
            this.toolStripDropDownCancelButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownCancelButton.Font = new System.Drawing.Font("Segoe UI", 10F, FontStyle.Bold);
            this.toolStripDropDownCancelButton.ForeColor = SystemColors.ControlText;
            this.toolStripDropDownCancelButton.ImageTransparentColor = Color.Magenta;
            this.toolStripDropDownCancelButton.Name = "toolStripDropDownCancelButton";
            this.toolStripDropDownCancelButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripDropDownCancelButton.ShowDropDownArrow = false;
            this.toolStripDropDownCancelButton.Size = new System.Drawing.Size(57, 31);
            this.toolStripDropDownCancelButton.Text = "Cancel";
            this.toolStripDropDownCancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.toolStripDropDownCancelButton.ToolTipText = "Cancel Current file loading.";
            this.toolStripDropDownCancelButton.Visible = false;
            this.toolStripDropDownCancelButton.Click += new EventHandler(this.toolStripDropDownCancelButton_Click);
            this.toolStripStatusDate.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusDate.BorderStyle = Border3DStyle.Sunken;
            this.toolStripStatusDate.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusDate.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolStripStatusDate.ImageTransparentColor = Color.Fuchsia;
            this.toolStripStatusDate.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.toolStripStatusDate.Name = "toolStripStatusDate";
            this.toolStripStatusDate.Padding = new System.Windows.Forms.Padding(8, 3, 8, 3);
            this.toolStripStatusDate.Size = new System.Drawing.Size(147, 27);
            this.toolStripStatusDate.Text = "toolStripStatusDate";
            this.toolStripStatusTime.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusTime.BorderStyle = Border3DStyle.Sunken;
            this.toolStripStatusTime.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripStatusTime.Margin = new System.Windows.Forms.Padding(3);
            this.toolStripStatusTime.Name = "toolStripStatusTime";
            this.toolStripStatusTime.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.toolStripStatusTime.Size = new System.Drawing.Size(78, 27);
            this.toolStripStatusTime.Text = "time";
            this.tabControl.AllowDrop = true;
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.helpProvider.SetHelpKeyword(this.tabControl, "/html/overView.htm");
            this.helpProvider.SetHelpNavigator(this.tabControl, System.Windows.Forms.HelpNavigator.Topic);
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.helpProvider.SetShowHelp(this.tabControl, true);
            this.tabControl.Size = new System.Drawing.Size(1223, 483);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
            this.tabControl.Selecting += new TabControlCancelEventHandler(this.tabControl_Selecting);
            this.tabControl.SizeChanged += new EventHandler(this.OnTabSizeChanged);
            this.tabControl.DragDrop += new DragEventHandler(this.tabControl_DragDrop);
            this.tabControl.DragEnter += new DragEventHandler(this.tabControl_DragEnter);
            this.tabControl.KeyDown += new KeyEventHandler(this.ImageView_KeyDown);
            this.tabControl.KeyUp += new KeyEventHandler(this.tabControl_KeyUp);
            this.tabControl.MouseDown += new MouseEventHandler(this.tabControl_MouseDown);
            this.tabControl.MouseMove += new MouseEventHandler(this.tabControl_MouseMove);
            this.tabControl.MouseUp += new MouseEventHandler(this.tabControl_MouseUp);
            this.ImageContextMenu.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ImageContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.imageContextToolStripDeselect,
            this.imageContextMenuFileInfo,
            this.toolStripSeparator5,
            this.imageContextMenuFit,
            this.imageContextMenuBack,
            this.imageContextMenuWindowArea,
            this.imageContextMenuZoomIn,
            this.imageContextMenuZoomOut,
            this.toolStripSeparator6,
            this.imageContextMenuAntiAlias,
            this.imageContextMenuInvert,
            this.imageContextMenuRotateRight,
            this.imageContextMenuRotateLeft,
            this.imageContextMenuHorizontalFlip,
            this.imageContextMenuVerticalFlip,
            this.toolStripSeparator13,
            this.imageContextMenuTimeStamp,
            this.imageContextMenuDisplayFileName,
            this.toolStripSeparator14,
            this.imageContextMenuCloseTab,
            this.toolStripSeparator18,
            this.imageContextMenuPrintFont,
            this.imageContextMenuPrintText});
            this.ImageContextMenu.Name = "contextMenuStrip";
            this.ImageContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.ImageContextMenu.Size = new System.Drawing.Size(201, 430);
            this.imageContextToolStripDeselect.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold);
            this.imageContextToolStripDeselect.Name = "imageContextToolStripDeselect";
            this.imageContextToolStripDeselect.ShortcutKeys = Keys.D | Keys.Control;
            this.imageContextToolStripDeselect.ShowShortcutKeys = false;
            this.imageContextToolStripDeselect.Size = new System.Drawing.Size(200, 22);
            this.imageContextToolStripDeselect.Text = "&Deselect Command";
            this.imageContextToolStripDeselect.ToolTipText = "Deselect current command and default to single point zoom mode.";
            this.imageContextToolStripDeselect.Click += new EventHandler(this.deSelect_Click);
            this.imageContextMenuFileInfo.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.imageContextMenuFileInfo.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuFileInfo.Name = "imageContextMenuFileInfo";
            this.imageContextMenuFileInfo.ShortcutKeys = (Keys)(Keys.I | (Keys.Control | Keys.Alt));
            this.imageContextMenuFileInfo.ShowShortcutKeys = false;
            this.imageContextMenuFileInfo.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuFileInfo.Text = "File &Info...";
            this.imageContextMenuFileInfo.ToolTipText = "Display Raster file header information.";
            this.imageContextMenuFileInfo.Click += new EventHandler(this.fileMenuFileInfo_Click);
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(197, 6);
            this.imageContextMenuFit.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.imageContextMenuFit.Image = Resources.FitToWindow;
            this.imageContextMenuFit.ImageTransparentColor = Color.Black;
            this.imageContextMenuFit.Name = "imageContextMenuFit";
            this.imageContextMenuFit.ShortcutKeys = Keys.F | Keys.Control;
            this.imageContextMenuFit.ShowShortcutKeys = false;
            this.imageContextMenuFit.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuFit.Text = "&Fit";
            this.imageContextMenuFit.ToolTipText = "Fit the current image to the tab window.";
            this.imageContextMenuFit.Click += new EventHandler(this.OnFit_Click);
            this.imageContextMenuBack.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuBack.Image = Resources.DoubleLeftArrowHS;
            this.imageContextMenuBack.ImageTransparentColor = Color.Black;
            this.imageContextMenuBack.Name = "imageContextMenuBack";
            this.imageContextMenuBack.ShortcutKeys = Keys.B | Keys.Control;
            this.imageContextMenuBack.ShowShortcutKeys = false;
            this.imageContextMenuBack.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuBack.Text = "&Back";
            this.imageContextMenuBack.ToolTipText = "Back to Previous view.";
            this.imageContextMenuBack.Click += new EventHandler(this.UnDo_Click);
            this.imageContextMenuWindowArea.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuWindowArea.Image = Resources.PrintSetupHS;
            this.imageContextMenuWindowArea.ImageTransparentColor = Color.Black;
            this.imageContextMenuWindowArea.Name = "imageContextMenuWindowArea";
            this.imageContextMenuWindowArea.ShortcutKeys = Keys.W | Keys.Control;
            this.imageContextMenuWindowArea.ShowShortcutKeys = false;
            this.imageContextMenuWindowArea.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuWindowArea.Text = "&Window Area";
            this.imageContextMenuWindowArea.ToolTipText = "Toggle window fence mode on/off.";
            this.imageContextMenuWindowArea.Click += new EventHandler(this.fenceMode_Click);
            this.imageContextMenuZoomIn.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuZoomIn.Image = Resources.ZoomIn;
            this.imageContextMenuZoomIn.ImageTransparentColor = Color.Black;
            this.imageContextMenuZoomIn.Name = "imageContextMenuZoomIn";
            this.imageContextMenuZoomIn.ShortcutKeys = Keys.Z | Keys.Control;
            this.imageContextMenuZoomIn.ShowShortcutKeys = false;
            this.imageContextMenuZoomIn.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuZoomIn.Text = "&Zoom In";
            this.imageContextMenuZoomIn.ToolTipText = "Zoom Image In.";
            this.imageContextMenuZoomIn.Click += new EventHandler(this.zoomIn_Click);
            this.imageContextMenuZoomOut.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuZoomOut.Image = Resources.ZoomOut;
            this.imageContextMenuZoomOut.ImageTransparentColor = Color.Black;
            this.imageContextMenuZoomOut.Name = "imageContextMenuZoomOut";
            this.imageContextMenuZoomOut.ShortcutKeys = (Keys)(Keys.Z | Keys.Alt);
            this.imageContextMenuZoomOut.ShowShortcutKeys = false;
            this.imageContextMenuZoomOut.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuZoomOut.Text = "Zoom Out";
            this.imageContextMenuZoomOut.ToolTipText = "Zoom Image Out.";
            this.imageContextMenuZoomOut.Click += new EventHandler(this.zoomOut_Click);
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(197, 6);
            this.imageContextMenuAntiAlias.BackColor = SystemColors.Control;
            this.imageContextMenuAntiAlias.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuAntiAlias.Image = Resources.Antialias;
            this.imageContextMenuAntiAlias.ImageTransparentColor = Color.Black;
            this.imageContextMenuAntiAlias.Name = "imageContextMenuAntiAlias";
            this.imageContextMenuAntiAlias.ShortcutKeys = Keys.N | Keys.Control;
            this.imageContextMenuAntiAlias.ShowShortcutKeys = false;
            this.imageContextMenuAntiAlias.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuAntiAlias.Text = "A&nti-Alias";
            this.imageContextMenuAntiAlias.ToolTipText = "Toggles Anti-Alias filter on/off.";
            this.imageContextMenuAntiAlias.Click += new EventHandler(this.antiAlias_Click);
            this.imageContextMenuInvert.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuInvert.Image = Resources.EditBrightContrastHS;
            this.imageContextMenuInvert.ImageTransparentColor = Color.Black;
            this.imageContextMenuInvert.Name = "imageContextMenuInvert";
            this.imageContextMenuInvert.ShortcutKeys = (Keys)(Keys.I | Keys.Alt);
            this.imageContextMenuInvert.ShowShortcutKeys = false;
            this.imageContextMenuInvert.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuInvert.Text = "Invert";
            this.imageContextMenuInvert.ToolTipText = "Invert Image.";
            this.imageContextMenuInvert.Click += new EventHandler(this.invert_Click);
            this.imageContextMenuRotateRight.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuRotateRight.Image = Resources.Rotate90Right;
            this.imageContextMenuRotateRight.ImageTransparentColor = Color.Black;
            this.imageContextMenuRotateRight.Name = "imageContextMenuRotateRight";
            this.imageContextMenuRotateRight.ShortcutKeys = Keys.R | Keys.Control;
            this.imageContextMenuRotateRight.ShowShortcutKeys = false;
            this.imageContextMenuRotateRight.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuRotateRight.Text = "Rotate &Right";
            this.imageContextMenuRotateRight.ToolTipText = "Rotate the Displayed Image 90 Degrees to the Right.";
            this.imageContextMenuRotateRight.Click += new EventHandler(this.rotateRight_Click);
            this.imageContextMenuRotateLeft.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuRotateLeft.Image = Resources.Rotate90Left;
            this.imageContextMenuRotateLeft.ImageTransparentColor = Color.Black;
            this.imageContextMenuRotateLeft.Name = "imageContextMenuRotateLeft";
            this.imageContextMenuRotateLeft.ShortcutKeys = (Keys)(Keys.R | Keys.Alt);
            this.imageContextMenuRotateLeft.ShowShortcutKeys = false;
            this.imageContextMenuRotateLeft.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuRotateLeft.Text = "Rotate Left";
            this.imageContextMenuRotateLeft.ToolTipText = "Rotate the Displayed Image 90 Degrees to the Left.";
            this.imageContextMenuRotateLeft.Click += new EventHandler(this.rotateLeft_Click);
            this.imageContextMenuHorizontalFlip.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuHorizontalFlip.Image = Resources.FlipHorizontalHS;
            this.imageContextMenuHorizontalFlip.ImageTransparentColor = Color.Black;
            this.imageContextMenuHorizontalFlip.Name = "imageContextMenuHorizontalFlip";
            this.imageContextMenuHorizontalFlip.ShortcutKeys = (Keys)(Keys.V | Keys.Alt);
            this.imageContextMenuHorizontalFlip.ShowShortcutKeys = false;
            this.imageContextMenuHorizontalFlip.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuHorizontalFlip.Text = "Horizontal Flip";
            this.imageContextMenuHorizontalFlip.ToolTipText = "Flip Image Horizontal.";
            this.imageContextMenuHorizontalFlip.Click += new EventHandler(this.flipHorizontal_Click);
            this.imageContextMenuVerticalFlip.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuVerticalFlip.Image = Resources.FlipVerticalHS;
            this.imageContextMenuVerticalFlip.ImageTransparentColor = Color.Black;
            this.imageContextMenuVerticalFlip.Name = "imageContextMenuVerticalFlip";
            this.imageContextMenuVerticalFlip.ShortcutKeys = Keys.V | Keys.Control;
            this.imageContextMenuVerticalFlip.ShowShortcutKeys = false;
            this.imageContextMenuVerticalFlip.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuVerticalFlip.Text = "&Vertical Flip";
            this.imageContextMenuVerticalFlip.ToolTipText = "Flip Image Vertical.";
            this.imageContextMenuVerticalFlip.Click += new EventHandler(this.flipVertical_Click);
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(197, 6);
            this.imageContextMenuTimeStamp.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuTimeStamp.Image = Resources.TimeStamp;
            this.imageContextMenuTimeStamp.ImageTransparentColor = Color.Magenta;
            this.imageContextMenuTimeStamp.Name = "imageContextMenuTimeStamp";
            this.imageContextMenuTimeStamp.ShortcutKeys = Keys.T | Keys.Control;
            this.imageContextMenuTimeStamp.ShowShortcutKeys = false;
            this.imageContextMenuTimeStamp.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuTimeStamp.Text = "&Time Stamp";
            this.imageContextMenuTimeStamp.ToolTipText = "TimeStamp Display On/Off.";
            this.imageContextMenuTimeStamp.Click += new EventHandler(this.timeStampToolStripMenuItem_Click);
            this.imageContextMenuDisplayFileName.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuDisplayFileName.Name = "imageContextMenuDisplayFileName";
            this.imageContextMenuDisplayFileName.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuDisplayFileName.Text = "Display File Name";
            this.imageContextMenuDisplayFileName.ToolTipText = "Displays File Name to be Printed on Image. On/Off.";
            this.imageContextMenuDisplayFileName.Click += new EventHandler(this.TimeStampTitleToolStripMenuItem_Click);
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(197, 6);
            this.imageContextMenuCloseTab.BackColor = SystemColors.Info;
            this.imageContextMenuCloseTab.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuCloseTab.ForeColor = SystemColors.ControlText;
            this.imageContextMenuCloseTab.Image = Resources.CloseOne;
            this.imageContextMenuCloseTab.ImageTransparentColor = Color.Black;
            this.imageContextMenuCloseTab.Name = "imageContextMenuCloseTab";
            this.imageContextMenuCloseTab.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuCloseTab.Text = "Close Tab";
            this.imageContextMenuCloseTab.ToolTipText = "Close current Tab.";
            this.imageContextMenuCloseTab.Click += new EventHandler(this.buttonClose_Click);
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Size = new System.Drawing.Size(197, 6);
            this.imageContextMenuPrintFont.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuPrintFont.Image = Resources.Color_fontHS;
            this.imageContextMenuPrintFont.Name = "imageContextMenuPrintFont";
            this.imageContextMenuPrintFont.ShortcutKeys = (Keys)(Keys.P | Keys.Alt);
            this.imageContextMenuPrintFont.ShowShortcutKeys = false;
            this.imageContextMenuPrintFont.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuPrintFont.Text = "Print Te&xt Font";
            this.imageContextMenuPrintFont.ToolTipText = "Displays print font dialog.";
            this.imageContextMenuPrintFont.Click += new EventHandler(this.Font_Click);
            this.imageContextMenuPrintText.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.imageContextMenuPrintText.Name = "imageContextMenuPrintText";
            this.imageContextMenuPrintText.Size = new System.Drawing.Size(200, 22);
            this.imageContextMenuPrintText.Text = "Print Text";
            this.imageContextMenuPrintText.ToolTipText = "Dialog box to control Extra print test.";
            this.imageContextMenuPrintText.Click += new EventHandler(this.extraPrintTextDialog_Click);
            this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.ClientSize = new System.Drawing.Size(398, 298);
            this.printPreviewDialog.Enabled = true;
            this.printPreviewDialog.Icon = (Icon)resources.GetObject("printPreviewDialog.Icon");
            this.printPreviewDialog.Name = "printPreviewDialog1";
            this.printPreviewDialog.Visible = false;
            this.helpProvider.HelpNamespace = "ImageView.chm";
            this.rotateTimer.Interval = 5000;
            this.rotateTimer.Tick += new EventHandler(this.OnShowTime);
            this.checkTopTimer.Interval = 1000;
            this.checkTopTimer.Tick += new EventHandler(this.checkTopTimer_Tick);
            this.textContextMenu.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.textContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.textContextTimeStamp,
            this.textContextPrintFileName,
            this.toolStripSeparator15,
            this.textContextCloseTab,
            this.toolStripSeparator17,
            this.textContextMenuPrintFont,
            this.textContextMenuExtraText,
            this.copyToolStripMenuItem});
            this.textContextMenu.Name = "contextMenuStripTextBox";
            this.textContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.textContextMenu.Size = new System.Drawing.Size(183, 148);
            this.textContextTimeStamp.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.textContextTimeStamp.Image = Resources.TimeStamp;
            this.textContextTimeStamp.Name = "textContextTimeStamp";
            this.textContextTimeStamp.ShortcutKeys = Keys.T | Keys.Control;
            this.textContextTimeStamp.ShowShortcutKeys = false;
            this.textContextTimeStamp.Size = new System.Drawing.Size(182, 22);
            this.textContextTimeStamp.Text = "Print Time Stamp";
            this.textContextTimeStamp.ToolTipText = "Controls the printing of a Time Stamp on each page.";
            this.textContextTimeStamp.Click += new EventHandler(this.timeStampToolStripMenuItem_Click);
            this.textContextPrintFileName.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.textContextPrintFileName.Name = "textContextPrintFileName";
            this.textContextPrintFileName.Size = new System.Drawing.Size(182, 22);
            this.textContextPrintFileName.Text = "Print File Name";
            this.textContextPrintFileName.ToolTipText = "Controls the printing of the Image File name.";
            this.textContextPrintFileName.Click += new EventHandler(this.TimeStampTitleToolStripMenuItem_Click);
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(179, 6);
            this.textContextCloseTab.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.textContextCloseTab.Image = Resources.CloseOne;
            this.textContextCloseTab.Name = "textContextCloseTab";
            this.textContextCloseTab.Size = new System.Drawing.Size(182, 22);
            this.textContextCloseTab.Text = "Close Tab";
            this.textContextCloseTab.ToolTipText = "Close current displayed tab.";
            this.textContextCloseTab.Click += new EventHandler(this.buttonClose_Click);
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(179, 6);
            this.textContextMenuPrintFont.Image = (System.Drawing.Image)resources.GetObject("textContextMenuPrintFont.Image");
            this.textContextMenuPrintFont.Name = "textContextMenuPrintFont";
            this.textContextMenuPrintFont.Size = new System.Drawing.Size(182, 22);
            this.textContextMenuPrintFont.Text = "Print Text Font";
            this.textContextMenuPrintFont.ToolTipText = "Opens a Font dialog to set the font used by text files and Time Stamp text.";
            this.textContextMenuPrintFont.Click += new EventHandler(this.Font_Click);
            this.textContextMenuExtraText.Name = "textContextMenuExtraText";
            this.textContextMenuExtraText.Size = new System.Drawing.Size(182, 22);
            this.textContextMenuExtraText.Text = "Print Text";
            this.textContextMenuExtraText.ToolTipText = "Opens a dialog to setup Extra Text to be printed on every page.";
            this.textContextMenuExtraText.Click += new EventHandler(this.extraPrintTextDialog_Click);
            this.copyToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("copyToolStripMenuItem.Image");
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.ToolTipText = "Copy selected text to the clipboard.";
            this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
            this.saveFileDialog1.FileOk += new CancelEventHandler(this.saveFileDialog1_FileOk);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolStripImageDropDownMenu,
            this.ToolBoxDropDownMenu,
            this.toolStripHelpDropDownMenu});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(2, 0, 0, 2);
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip1.Size = new System.Drawing.Size(1223, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.DragDrop += new DragEventHandler(this.tabControl_DragDrop);
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.fileMenuClose,
            this.fileMenuCloseAll,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator1,
            this.fileMenuFileInfo,
            this.fileMenuSetFileAssociations,
            this.fileMenuAutoOrient,
            this.toolStripSeparator3,
            this.fileMenuPrint,
            this.fileMenuPrintPreview,
            this.printSetupToolStripMenuItem,
            this.toolStripSeparator2,
            this.sendToolStripMenuItem,
            this.fileMenuRecentFileList,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.ShowShortcutKeys = false;
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(36, 22);
            this.fileToolStripMenuItem.Text = "File";
            this.fileToolStripMenuItem.ToolTipText = "File menu options.";
            this.fileToolStripMenuItem.DropDownOpening += new EventHandler(this.OnfileDropDownCommand);
            this.openToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.openToolStripMenuItem.Image = Resources.openHS;
            this.openToolStripMenuItem.ImageTransparentColor = Color.Black;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = Keys.O | Keys.Control;
            this.openToolStripMenuItem.ShowShortcutKeys = false;
            this.openToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.ToolTipText = "Open Image File Dialog";
            this.openToolStripMenuItem.Click += new EventHandler(this.toolStripButtonOpen_Click);
            this.fileMenuClose.Image = Resources.CloseOne;
            this.fileMenuClose.Name = "fileMenuClose";
            this.fileMenuClose.Size = new System.Drawing.Size(189, 22);
            this.fileMenuClose.Text = "Close";
            this.fileMenuClose.ToolTipText = "Close Current Tab";
            this.fileMenuClose.Click += new EventHandler(this.buttonClose_Click);
            this.fileMenuCloseAll.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.fileMenuCloseAll.ForeColor = Color.FromArgb(192, 0, 0);
            this.fileMenuCloseAll.Image = Resources.CloseAll;
            this.fileMenuCloseAll.Name = "fileMenuCloseAll";
            this.fileMenuCloseAll.Size = new System.Drawing.Size(189, 22);
            this.fileMenuCloseAll.Text = "Close All";
            this.fileMenuCloseAll.ToolTipText = "Close All Tabs";
            this.fileMenuCloseAll.Click += new EventHandler(this.closeAll_Click);
            this.saveAsToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.saveAsToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("saveAsToolStripMenuItem.Image");
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.ShortcutKeys = Keys.A | Keys.Control;
            this.saveAsToolStripMenuItem.ShowShortcutKeys = false;
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As";
            this.saveAsToolStripMenuItem.ToolTipText = "Save Current Image to Local File.";
            this.saveAsToolStripMenuItem.Click += new EventHandler(this.saveAsToolStripMenuItem_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(186, 6);
            this.fileMenuFileInfo.Name = "fileMenuFileInfo";
            this.fileMenuFileInfo.ShortcutKeys = Keys.I | Keys.Control;
            this.fileMenuFileInfo.ShowShortcutKeys = false;
            this.fileMenuFileInfo.Size = new System.Drawing.Size(189, 22);
            this.fileMenuFileInfo.Text = "File &Info";
            this.fileMenuFileInfo.ToolTipText = "Display File Information for the Current Image.";
            this.fileMenuFileInfo.Click += new EventHandler(this.fileMenuFileInfo_Click);
            this.fileMenuSetFileAssociations.Name = "fileMenuSetFileAssociations";
            this.fileMenuSetFileAssociations.ShortcutKeys = Keys.E | Keys.Control;
            this.fileMenuSetFileAssociations.ShowShortcutKeys = false;
            this.fileMenuSetFileAssociations.Size = new System.Drawing.Size(189, 22);
            this.fileMenuSetFileAssociations.Text = "S&et File Associations...";
            this.fileMenuSetFileAssociations.ToolTipText = "Set File Associations Dialog.";
            this.fileMenuSetFileAssociations.Click += new EventHandler(this.fileMenuSetFileAssociations_Click);
            this.fileMenuAutoOrient.Name = "fileMenuAutoOrient";
            this.fileMenuAutoOrient.Size = new System.Drawing.Size(189, 22);
            this.fileMenuAutoOrient.Text = "Auto Orient";
            this.fileMenuAutoOrient.ToolTipText = "Turn File Print Orientation On/Off";
            this.fileMenuAutoOrient.Click += new EventHandler(this.fileMenuAutoOrient_Click);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(186, 6);
            this.fileMenuPrint.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.fileMenuPrint.Image = Resources.PrintHS;
            this.fileMenuPrint.ImageTransparentColor = Color.Black;
            this.fileMenuPrint.Name = "fileMenuPrint";
            this.fileMenuPrint.ShortcutKeys = Keys.P | Keys.Control;
            this.fileMenuPrint.ShowShortcutKeys = false;
            this.fileMenuPrint.Size = new System.Drawing.Size(189, 22);
            this.fileMenuPrint.Text = "&Print...";
            this.fileMenuPrint.ToolTipText = "Print Current File";
            this.fileMenuPrint.Click += new EventHandler(this.printMenu_Click);
            this.fileMenuPrintPreview.Image = Resources.PrintPreviewHS;
            this.fileMenuPrintPreview.ImageTransparentColor = Color.Black;
            this.fileMenuPrintPreview.Name = "fileMenuPrintPreview";
            this.fileMenuPrintPreview.Size = new System.Drawing.Size(189, 22);
            this.fileMenuPrintPreview.Text = "Print Preview";
            this.fileMenuPrintPreview.ToolTipText = "Print Preview of the Current File.";
            this.fileMenuPrintPreview.Click += new EventHandler(this.fileMenuPrintPreview_Click);
            this.printSetupToolStripMenuItem.Image = Resources.PrintSetupHS;
            this.printSetupToolStripMenuItem.ImageTransparentColor = Color.Black;
            this.printSetupToolStripMenuItem.Name = "printSetupToolStripMenuItem";
            this.printSetupToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.printSetupToolStripMenuItem.Text = "Print Setup...";
            this.printSetupToolStripMenuItem.ToolTipText = "Display Printer Setup Dialog.";
            this.printSetupToolStripMenuItem.Click += new EventHandler(this.fileMenuPrintSetup_Click);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(186, 6);
            this.sendToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.sendToolStripMenuItem.Name = "sendToolStripMenuItem";
            this.sendToolStripMenuItem.ShortcutKeys = Keys.S | Keys.Alt;
            this.sendToolStripMenuItem.ShowShortcutKeys = false;
            this.sendToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.sendToolStripMenuItem.Text = "Send....";
            this.sendToolStripMenuItem.ToolTipText = "Attach Current Image to an Email.";
            this.sendToolStripMenuItem.Click += new EventHandler(this.sendToolStripMenuItem_Click);
            this.fileMenuRecentFileList.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.fileMenuRecentFileList.Name = "fileMenuRecentFileList";
            this.fileMenuRecentFileList.Size = new System.Drawing.Size(189, 22);
            this.fileMenuRecentFileList.Text = "Recent File List";
            this.fileMenuRecentFileList.ToolTipText = "Displays Recent file List.";
            this.exitToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.exitToolStripMenuItem.ForeColor = Color.FromArgb(192, 0, 0);
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = Keys.X | Keys.Control;
            this.exitToolStripMenuItem.ShowShortcutKeys = false;
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.ToolTipText = "Exit ImageView.";
            this.exitToolStripMenuItem.Click += new EventHandler(this.fileMenuExit_Click);
            this.toolStripImageDropDownMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fitToolStripMenuItem,
            this.backToolStripMenuItem,
            this.imageDropdownMenuWindowArea,
            this.imageDropdownMenuZoomIn,
            this.imageDropdownMenuZoomOut,
            this.toolStripSeparator20,
            this.imageDropdownMenuAntiAlias,
            this.imageDropdownMenuInvert,
            this.rotateRightToolStripMenuItem,
            this.rotateLeftToolStripMenuItem,
            this.imageDropdownMenuHorizontalFlip,
            this.imageDropdownMenuVerticalFlip,
            this.toolStripSeparator21,
            this.imageDropdownMenuTimeStamp,
            this.imageDropdownMenuScaleImage,
            this.imageDropdownMenuDisplayFileName});
            this.toolStripImageDropDownMenu.Font = new System.Drawing.Font("Tahoma", 9F);
            this.toolStripImageDropDownMenu.Name = "toolStripImageDropDownMenu";
            this.toolStripImageDropDownMenu.Size = new System.Drawing.Size(53, 22);
            this.toolStripImageDropDownMenu.Text = "Image";
            this.toolStripImageDropDownMenu.ToolTipText = "Image Options.";
            this.toolStripImageDropDownMenu.DropDownOpening += new EventHandler(this.toolStripDropDownCommand_DropDownOpening);
            this.fitToolStripMenuItem.Image = Resources.FitToWindow;
            this.fitToolStripMenuItem.Name = "fitToolStripMenuItem";
            this.fitToolStripMenuItem.ShortcutKeys = Keys.F | Keys.Control;
            this.fitToolStripMenuItem.ShowShortcutKeys = false;
            this.fitToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.fitToolStripMenuItem.Text = "&Fit";
            this.fitToolStripMenuItem.ToolTipText = "Fit the current image to the tab window.";
            this.fitToolStripMenuItem.Click += new EventHandler(this.OnFit_Click);
            this.backToolStripMenuItem.Image = Resources.DoubleLeftArrowHS;
            this.backToolStripMenuItem.ImageTransparentColor = Color.Black;
            this.backToolStripMenuItem.Name = "backToolStripMenuItem";
            this.backToolStripMenuItem.ShortcutKeys = Keys.B | Keys.Control;
            this.backToolStripMenuItem.ShowShortcutKeys = false;
            this.backToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.backToolStripMenuItem.Text = "&Back";
            this.backToolStripMenuItem.ToolTipText = "Back to Previous view.";
            this.backToolStripMenuItem.Click += new EventHandler(this.UnDo_Click);
            this.imageDropdownMenuWindowArea.Image = Resources.FenceMode;
            this.imageDropdownMenuWindowArea.Name = "imageDropdownMenuWindowArea";
            this.imageDropdownMenuWindowArea.ShortcutKeys = Keys.W | Keys.Control;
            this.imageDropdownMenuWindowArea.ShowShortcutKeys = false;
            this.imageDropdownMenuWindowArea.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuWindowArea.Text = "&Window Area";
            this.imageDropdownMenuWindowArea.ToolTipText = "Toggle window fence mode on/off.";
            this.imageDropdownMenuWindowArea.Click += new EventHandler(this.fenceMode_Click);
            this.imageDropdownMenuZoomIn.Image = Resources.ZoomIn;
            this.imageDropdownMenuZoomIn.Name = "imageDropdownMenuZoomIn";
            this.imageDropdownMenuZoomIn.ShortcutKeys = Keys.Z | Keys.Control;
            this.imageDropdownMenuZoomIn.ShowShortcutKeys = false;
            this.imageDropdownMenuZoomIn.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuZoomIn.Text = "&Zoom In";
            this.imageDropdownMenuZoomIn.ToolTipText = "Zoom Image In.";
            this.imageDropdownMenuZoomIn.Click += new EventHandler(this.zoomIn_Click);
            this.imageDropdownMenuZoomOut.Image = Resources.ZoomOut;
            this.imageDropdownMenuZoomOut.Name = "imageDropdownMenuZoomOut";
            this.imageDropdownMenuZoomOut.ShortcutKeys = (Keys)(Keys.Z | Keys.Alt);
            this.imageDropdownMenuZoomOut.ShowShortcutKeys = false;
            this.imageDropdownMenuZoomOut.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuZoomOut.Text = "Zoom Out";
            this.imageDropdownMenuZoomOut.ToolTipText = "Zoom Image Out.";
            this.imageDropdownMenuZoomOut.Click += new EventHandler(this.zoomOut_Click);
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            this.toolStripSeparator20.Size = new System.Drawing.Size(261, 6);
            this.imageDropdownMenuAntiAlias.Image = Resources.Antialias;
            this.imageDropdownMenuAntiAlias.Name = "imageDropdownMenuAntiAlias";
            this.imageDropdownMenuAntiAlias.ShortcutKeys = (Keys)(Keys.N | Keys.Control);
            this.imageDropdownMenuAntiAlias.ShowShortcutKeys = false;
            this.imageDropdownMenuAntiAlias.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuAntiAlias.Text = "A&nti-Alias";
            this.imageDropdownMenuAntiAlias.ToolTipText = "Toggles Anti-Alias filter on/off.";
            this.imageDropdownMenuAntiAlias.Click += new EventHandler(this.antiAlias_Click);
            this.imageDropdownMenuInvert.Image = Resources.EditBrightContrastHS;
            this.imageDropdownMenuInvert.ImageTransparentColor = Color.Black;
            this.imageDropdownMenuInvert.Name = "imageDropdownMenuInvert";
            this.imageDropdownMenuInvert.ShortcutKeys = (Keys)(Keys.I | Keys.Alt);
            this.imageDropdownMenuInvert.ShowShortcutKeys = false;
            this.imageDropdownMenuInvert.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuInvert.Text = "Invert";
            this.imageDropdownMenuInvert.ToolTipText = "Invert Image.";
            this.imageDropdownMenuInvert.Click += new EventHandler(this.invert_Click);
            this.rotateRightToolStripMenuItem.Image = Resources.Rotate90Right;
            this.rotateRightToolStripMenuItem.Name = "rotateRightToolStripMenuItem";
            this.rotateRightToolStripMenuItem.ShortcutKeys = Keys.R | Keys.Control;
            this.rotateRightToolStripMenuItem.ShowShortcutKeys = false;
            this.rotateRightToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.rotateRightToolStripMenuItem.Text = "Rotate &Right";
            this.rotateRightToolStripMenuItem.ToolTipText = "Rotate the Displayed Image 90 Degrees to the Right.";
            this.rotateRightToolStripMenuItem.Click += new EventHandler(this.rotateRight_Click);
            this.rotateLeftToolStripMenuItem.Image = Resources.Rotate90Left;
            this.rotateLeftToolStripMenuItem.Name = "rotateLeftToolStripMenuItem";
            this.rotateLeftToolStripMenuItem.ShortcutKeys = (Keys)(Keys.R | Keys.Alt);
            this.rotateLeftToolStripMenuItem.ShowShortcutKeys = false;
            this.rotateLeftToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.rotateLeftToolStripMenuItem.Text = "Rotate Left";
            this.rotateLeftToolStripMenuItem.ToolTipText = "Rotate the Displayed Image 90 Degrees to the Left.";
            this.rotateLeftToolStripMenuItem.Click += new EventHandler(this.rotateLeft_Click);
            this.imageDropdownMenuHorizontalFlip.AccessibleRole = AccessibleRole.None;
            this.imageDropdownMenuHorizontalFlip.Image = Resources.FlipHorizontalHS;
            this.imageDropdownMenuHorizontalFlip.ImageTransparentColor = Color.Black;
            this.imageDropdownMenuHorizontalFlip.Name = "imageDropdownMenuHorizontalFlip";
            this.imageDropdownMenuHorizontalFlip.ShortcutKeys = (Keys)(Keys.V | Keys.Alt);
            this.imageDropdownMenuHorizontalFlip.ShowShortcutKeys = false;
            this.imageDropdownMenuHorizontalFlip.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuHorizontalFlip.Text = "Horizontal Flip";
            this.imageDropdownMenuHorizontalFlip.ToolTipText = "Flip Image Horizontal.";
            this.imageDropdownMenuHorizontalFlip.Click += new EventHandler(this.flipHorizontal_Click);
            this.imageDropdownMenuVerticalFlip.Image = Resources.FlipVerticalHS;
            this.imageDropdownMenuVerticalFlip.ImageTransparentColor = Color.Black;
            this.imageDropdownMenuVerticalFlip.Name = "imageDropdownMenuVerticalFlip";
            this.imageDropdownMenuVerticalFlip.ShortcutKeys = Keys.V | Keys.Control;
            this.imageDropdownMenuVerticalFlip.ShowShortcutKeys = false;
            this.imageDropdownMenuVerticalFlip.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuVerticalFlip.Text = "&Vertical Flip";
            this.imageDropdownMenuVerticalFlip.ToolTipText = "Flip Image Vertical.";
            this.imageDropdownMenuVerticalFlip.Click += new EventHandler(this.flipVertical_Click);
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new System.Drawing.Size(261, 6);
            this.imageDropdownMenuTimeStamp.Name = "imageDropdownMenuTimeStamp";
            this.imageDropdownMenuTimeStamp.ShortcutKeys = Keys.T | Keys.Control;
            this.imageDropdownMenuTimeStamp.ShowShortcutKeys = false;
            this.imageDropdownMenuTimeStamp.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuTimeStamp.Text = "&Time stamp";
            this.imageDropdownMenuTimeStamp.ToolTipText = "TimeStamp Display On/Off.";
            this.imageDropdownMenuTimeStamp.Click += new EventHandler(this.timeStampToolStripMenuItem_Click);
            this.imageDropdownMenuScaleImage.Name = "imageDropdownMenuScaleImage";
            this.imageDropdownMenuScaleImage.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuScaleImage.Text = "Time Stamp Print Image Scaling ";
            this.imageDropdownMenuScaleImage.ToolTipText = "Scales Image to Make Room for the Time Stamp. On/Off Toggle.";
            this.imageDropdownMenuScaleImage.Click += new EventHandler(this.TimeStampScaleImageToolStripMenuItem_Click);
            this.imageDropdownMenuDisplayFileName.Name = "imageDropdownMenuDisplayFileName";
            this.imageDropdownMenuDisplayFileName.Size = new System.Drawing.Size(264, 22);
            this.imageDropdownMenuDisplayFileName.Text = "Display File Name";
            this.imageDropdownMenuDisplayFileName.ToolTipText = "Displays File Name to be Printed on Image. On/Off.";
            this.imageDropdownMenuDisplayFileName.Click += new EventHandler(this.TimeStampTitleToolStripMenuItem_Click);
            this.ToolBoxDropDownMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBoxMenuLineOnOff,
            this.toolBoxMenuColorBars,
            this.toolStripSeparator22,
            this.toolBoxMenuLineRotation,
            this.toolBoxMenuColorPicker,
            this.toolStripSeparator19,
            this.toolBoxMenuPrintFont,
            this.toolBoxMenuPrintText,
            this.toolStripSeparator4,
            this.toolStripMenuDefaultRotation,
            this.autoSortTabsToolStripMenuItem});
            this.ToolBoxDropDownMenu.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ToolBoxDropDownMenu.Name = "ToolBoxDropDownMenu";
            this.ToolBoxDropDownMenu.Size = new System.Drawing.Size(63, 22);
            this.ToolBoxDropDownMenu.Text = "Toolbox";
            this.ToolBoxDropDownMenu.ToolTipText = "Text Related Options.";
            this.ToolBoxDropDownMenu.DropDownOpening += new EventHandler(this.toolBoxMenu_DropDownOpening);
            this.toolBoxMenuLineOnOff.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolBoxMenuLineOnOff.Image = Resources.ShowGuideLine;
            this.toolBoxMenuLineOnOff.Name = "toolBoxMenuLineOnOff";
            this.toolBoxMenuLineOnOff.ShortcutKeys = (Keys)(Keys.L | Keys.Alt);
            this.toolBoxMenuLineOnOff.ShowShortcutKeys = false;
            this.toolBoxMenuLineOnOff.Size = new System.Drawing.Size(198, 22);
            this.toolBoxMenuLineOnOff.Text = "&Line On/Off";
            this.toolBoxMenuLineOnOff.ToolTipText = "Displays a Line To Help Read Raster Text Files. On/Off.";
            this.toolBoxMenuLineOnOff.Click += new EventHandler(this.lineOnOffButton_Click);
            this.toolBoxMenuColorBars.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolBoxMenuColorBars.Image = Resources.ShowColorBars;
            this.toolBoxMenuColorBars.Name = "toolBoxMenuColorBars";
            this.toolBoxMenuColorBars.ShortcutKeys = (Keys)(Keys.S | Keys.Control);
            this.toolBoxMenuColorBars.ShowShortcutKeys = false;
            this.toolBoxMenuColorBars.Size = new System.Drawing.Size(198, 22);
            this.toolBoxMenuColorBars.Text = "Color Bar&s";
            this.toolBoxMenuColorBars.ToolTipText = "Displays Color Bars To Help Read Raster Text Files. On/Off.";
            this.toolBoxMenuColorBars.Click += new EventHandler(this.pageLinesButton_Click);
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            this.toolStripSeparator22.Size = new System.Drawing.Size(195, 6);
            this.toolBoxMenuLineRotation.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolBoxMenuLineRotation.Image = Resources.RotateGuides;
            this.toolBoxMenuLineRotation.Name = "toolBoxMenuLineRotation";
            this.toolBoxMenuLineRotation.ShortcutKeys = Keys.L | Keys.Control;
            this.toolBoxMenuLineRotation.ShowShortcutKeys = false;
            this.toolBoxMenuLineRotation.Size = new System.Drawing.Size(198, 22);
            this.toolBoxMenuLineRotation.Text = "&Line Rotation";
            this.toolBoxMenuLineRotation.ToolTipText = "Displays Line Rotation Dialog. Used to Help Align Guide line to Image Text.";
            this.toolBoxMenuLineRotation.Click += new EventHandler(this.toolboxTiltButton_Click);
            this.toolBoxMenuColorPicker.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolBoxMenuColorPicker.Image = Resources.LineColorHS;
            this.toolBoxMenuColorPicker.ImageTransparentColor = Color.Black;
            this.toolBoxMenuColorPicker.Name = "toolBoxMenuColorPicker";
            this.toolBoxMenuColorPicker.ShortcutKeys = Keys.C | Keys.Control;
            this.toolBoxMenuColorPicker.ShowShortcutKeys = false;
            this.toolBoxMenuColorPicker.Size = new System.Drawing.Size(198, 22);
            this.toolBoxMenuColorPicker.Text = "Set &Color...";
            this.toolBoxMenuColorPicker.ToolTipText = "Set Color of Guide Line,Color Bars and Image Edge.";
            this.toolBoxMenuColorPicker.Click += new EventHandler(this.pageLineColorPicker_Click);
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            this.toolStripSeparator19.Size = new System.Drawing.Size(195, 6);
            this.toolBoxMenuPrintFont.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolBoxMenuPrintFont.Image = Resources.Color_fontHS;
            this.toolBoxMenuPrintFont.Name = "toolBoxMenuPrintFont";
            this.toolBoxMenuPrintFont.ShortcutKeys = (Keys)(Keys.P | Keys.Alt);
            this.toolBoxMenuPrintFont.ShowShortcutKeys = false;
            this.toolBoxMenuPrintFont.Size = new System.Drawing.Size(198, 22);
            this.toolBoxMenuPrintFont.Text = "Print Text Font...";
            this.toolBoxMenuPrintFont.ToolTipText = "Text Font Dialog. Used for All Image and Text File Text.";
            this.toolBoxMenuPrintFont.Click += new EventHandler(this.Font_Click);
            this.toolBoxMenuPrintText.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolBoxMenuPrintText.Name = "toolBoxMenuPrintText";
            this.toolBoxMenuPrintText.Size = new System.Drawing.Size(198, 22);
            this.toolBoxMenuPrintText.Text = "Print Text...";
            this.toolBoxMenuPrintText.ToolTipText = "Display Extra Text Dialog. Text is Added to All Images While Printing.";
            this.toolBoxMenuPrintText.Click += new EventHandler(this.extraPrintTextDialog_Click);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(195, 6);
            this.toolStripMenuDefaultRotation.Font = new System.Drawing.Font("Tahoma", 10F);
            this.toolStripMenuDefaultRotation.Name = "toolStripMenuDefaultRotation";
            this.toolStripMenuDefaultRotation.Size = new System.Drawing.Size(198, 22);
            this.toolStripMenuDefaultRotation.Text = "Default Rotation...";
            this.toolStripMenuDefaultRotation.ToolTipText = "Set File Open Rotation Overrides.";
            this.toolStripMenuDefaultRotation.Click += new EventHandler(this.toolStripMenuDefaultRotation_Click);
            this.autoSortTabsToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 10F);
            this.autoSortTabsToolStripMenuItem.Name = "autoSortTabsToolStripMenuItem";
            this.autoSortTabsToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.autoSortTabsToolStripMenuItem.Text = "Auto Sort Tabs";
            this.autoSortTabsToolStripMenuItem.ToolTipText = "Auto Sort Images After a Group File Load.";
            this.autoSortTabsToolStripMenuItem.Click += new EventHandler(this.autoSortTabsToolStripMenuItem_Click);
            this.toolStripHelpDropDownMenu.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripHelpDropDownMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem,
            this.aboutImageViewToolStripMenuItem});
            this.toolStripHelpDropDownMenu.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolStripHelpDropDownMenu.Image = (System.Drawing.Image)resources.GetObject("toolStripHelpDropDownMenu.Image");
            this.toolStripHelpDropDownMenu.Name = "toolStripHelpDropDownMenu";
            this.toolStripHelpDropDownMenu.Size = new System.Drawing.Size(62, 22);
            this.toolStripHelpDropDownMenu.Text = "Help";
            this.toolStripHelpDropDownMenu.ToolTipText = "Help Menu.";
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.ShortcutKeys = Keys.H | Keys.Control;
            this.helpToolStripMenuItem.ShowShortcutKeys = false;
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.helpToolStripMenuItem.Text = "&Help";
            this.helpToolStripMenuItem.ToolTipText = "Displays ImageView's Online Help.";
            this.helpToolStripMenuItem.Click += new EventHandler(this.toolStripHelpMenu_Click);
            this.aboutImageViewToolStripMenuItem.Name = "aboutImageViewToolStripMenuItem";
            this.aboutImageViewToolStripMenuItem.ShortcutKeys = Keys.G | Keys.Control;
            this.aboutImageViewToolStripMenuItem.ShowShortcutKeys = false;
            this.aboutImageViewToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.aboutImageViewToolStripMenuItem.Text = "About Ima&geView";
            this.aboutImageViewToolStripMenuItem.ToolTipText = "About Dialog.";
            this.aboutImageViewToolStripMenuItem.Click += new EventHandler(this.toolStripAbout_Click);
            this.debounceTimer.Interval = 1000;
            this.debounceTimer.Tick += new EventHandler(this.debounceTimerEvent);
            this.openFileTimer.Interval = 400;
            this.openFileTimer.Tick += new EventHandler(this.openFileTimer_Tick);
            this.firstInstanceTimer.Interval = 2000;
            this.firstInstanceTimer.Tick += new EventHandler(this.firstInstanceTimer_Tick);
            this.arrowTimer.Interval = 400;
            this.arrowTimer.Tick += new EventHandler(this.arrowTimer_Tick);
            this.firstOfAGroupTimer.Interval = 5000;
            this.firstOfAGroupTimer.Tick += new EventHandler(this.firstOfAGroupTimer_Tick);
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(7F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1223, 586);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.menuStrip1);
            this.Font = new System.Drawing.Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.helpProvider.SetHelpKeyword(this, "/html/overView.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ImageView";
            this.helpProvider.SetShowHelp(this, true);
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "ImageView";
            this.FormClosing += new FormClosingEventHandler(this.OnImageView_FormClosing);
            this.Load += new EventHandler(this.OnImageView_Load);
            this.Shown += new EventHandler(this.ImageView_Shown);
            this.SizeChanged += new EventHandler(this.OnTabSizeChanged);
            this.VisibleChanged += new EventHandler(this.OnTabSizeChanged);
            this.DragDrop += new DragEventHandler(this.tabControl_DragDrop);
            this.DragEnter += new DragEventHandler(this.tabControl_DragEnter);
            this.KeyDown += new KeyEventHandler(this.ImageView_KeyDown);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ImageContextMenu.ResumeLayout(false);
            this.textContextMenu.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
