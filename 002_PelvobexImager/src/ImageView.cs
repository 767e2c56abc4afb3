/*
 * Opens raster and text files into tabs of the viewer form and pans a zoomed image while an arrow
 * key is held. File names from the command line, the open dialog or the recent-file list all pass
 * through ParseCommandLine, which sets the print and exit flags and rebuilds paths, then calls
 * OpenFiles. OpenFiles picks a loader by extension, sets the starting display rotation, attaches
 * the raster to a new tab and then either prints and closes it or records it in the recent-file
 * list. The loader helpers return true for failure and set the shared stopRequest flag, which ends
 * the rest of a multi-file load. The form field info carries LEADTOOLS image information from the
 * file being loaded to setLeadDefaultRotation and the choice of viewer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Leadtools.Codecs;
using Pelvobex.Imager;
using Leadtools;
using System.IO.Compression;

namespace Pelvobex.Imager
{
    /// <summary>
    /// Main form for the ImageView application.
    /// </summary>
    public partial class ImageView : Form
    {
        #region public method for arrow key events
        /// <summary>
        /// Handles each tick of the held-arrow timer: moves the current point of the selected
        /// zoomed raster by one key step, redraws it when needed and moves the scroll bars to
        /// match. The first tick runs at the interval the timer was started with and every later
        /// tick at 400 ms. A stop request is honoured only after the step, so each started press
        /// moves the view at least once.
        /// </summary>
        private void arrowTimer_Tick(object sender, EventArgs e)
        {
            arrowTimer.Interval = 400;
            arrowFirstEvent = false;

            Raster CurrentRasterObj = null;
            TabPage tabPage = tabControl.SelectedTab;

            if (tabPage != null)
            {
                // Text tabs hold a txtfileinfo in Tag and have nothing to pan, so only raster tabs
                // go on.
                if(tabPage.Tag.GetType() != typeof(txtfileinfo))
                {
                    CurrentRasterObj = (Raster)tabPage.Tag;
                    if (CurrentRasterObj != null)
                    {
                        fileScale = (int)CurrentRasterObj.FileScale;
                        PictureBox pictureBox1 = GetPictureBox(tabPage);
                        // Panning only applies in zoom mode; a fitted image has no off-screen part
                        // to move to.
                        if (pictureBox1 != null && CurrentRasterObj.ZoomMode)
                        {
                            // SetUpdownKeys moves the raster's current point for keyArrowEvent at
                            // this file scale; only a true result costs a new scaled render.
                            if (CurrentRasterObj.rotation.SetUpdownKeys(ref CurrentRasterObj, fileScale, keyArrowEvent))
                            {
                                pictureBox1.Image = CurrentRasterObj.scaleRleData(pictureBox1.Width, pictureBox1.Height, false);
                            }

                            // The scroll bars are child controls of the picture box; if more than
                            // one of a type exists, the last one found is used.
                            System.Collections.IEnumerator enumerator = pictureBox1.Controls.GetEnumerator();

                            VScrollBar vScrollBar = null;
                            HScrollBar hScrollBar = null;
                            while (enumerator.MoveNext())
                            {
                                object obj = enumerator.Current;

                                if (obj.GetType().Equals(typeof(VScrollBar)))
                                    vScrollBar = (VScrollBar)enumerator.Current;
                                if (obj.GetType().Equals(typeof(HScrollBar)))
                                    hScrollBar = (HScrollBar)enumerator.Current;
                            }
                            if (hScrollBar != null && vScrollBar != null)
                            {
                                // The point's Y goes to the horizontal bar and X to the vertical
                                // bar, as SetScrollBarsToCurrentPoint returns it.
                                Point scrollPos = CurrentRasterObj.rotation.SetScrollBarsToCurrentPoint(ref CurrentRasterObj);
                                // Keeps each value strictly inside the bar's range, since setting
                                // Value outside Minimum..Maximum throws. With Minimum 0 and
                                // Maximum 100, a Y of -5 becomes 1 and a Y of 120 becomes 99.
                                if (scrollPos.Y < hScrollBar.Minimum)
                                    scrollPos.Y = hScrollBar.Minimum + 1;

                                if (scrollPos.Y > hScrollBar.Maximum)
                                    scrollPos.Y = hScrollBar.Maximum - 1;

                                if (scrollPos.X < vScrollBar.Minimum)
                                    scrollPos.X = vScrollBar.Minimum + 1;

                                if (scrollPos.X > vScrollBar.Maximum)
                                    scrollPos.X = vScrollBar.Maximum - 1;

                                hScrollBar.Value = scrollPos.Y;
                                vScrollBar.Value = scrollPos.X;
                            }

                            pictureBox1.Refresh();
                            this.Refresh();
                        }
                    }
                }
            }
            // arrowStopRequest is set elsewhere when the key is released; clearing it here lets
            // the next press start the timer again.
            if (arrowStopRequest)
            {
                arrowTimer.Stop();
                arrowStopRequest = false;
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Turns raw arguments into full paths of existing files and opens them. Print switches set
        /// windowsPrintRequest and exitAfterInit, and the switch tokens are blanked so later passes
        /// skip them. Tokens without a dot are joined with spaces to the next token that has one,
        /// which rebuilds paths split at spaces. Missing files are removed from the recent-file
        /// list with a message. Errors are shown in a message box rather than thrown.
        /// </summary>
        private void ParseCommandLine(string[] args)
        {
            try
            {
                // No arguments means a plain start with nothing to open.
                if (args == null || args.Length == 0)
                    return;

                // parseInProgress marks that a parse is under way while the files open.
                parseInProgress = true;
                string[] commandLine;
                int i;
                int fileCnt = 0;

                // Sized to the raw argument count, which is at least the number of files that can
                // survive the checks.
                commandLine = new string[args.Length];

                log.LogStatus(" args in parse " + 0 + "-> " + args[0]);
                for (i = 0; i < args.Length; i++)
                {
                    log.LogStatus(" args list length in parse " + i);
                    if (!String.IsNullOrEmpty(args[i]))
                    {
                        // "/pt" takes the next argument as the printer name; arguments 1 to 4 are
                        // then blanked, so they are neither joined into a path nor counted as
                        // files.
                        if (args[i].Equals("/pt", StringComparison.OrdinalIgnoreCase))
                        {
                            printTo = true;
                            windowsPrintRequest = true;
                            PrintToPrinterName = args[1];
                            exitAfterInit = true;
                            args[1] = null;
                            args[2] = null;
                            args[3] = null;
                            args[4] = null;
                        }
                        else if (args[i].EndsWith("/p", StringComparison.OrdinalIgnoreCase))
                        {
                            windowsPrintRequest = true;
                            exitAfterInit = true;
                            if (args[i].Length > 2)
                            {
                                args[i] = args[i].Substring(0, args[i].Length - 2);
                                fileCnt++;
                            }
                            else args[i] = null;

                        }
                        else
                            if (args[i].Equals("/p", StringComparison.OrdinalIgnoreCase))
                            {
                                windowsPrintRequest = true;
                                exitAfterInit = true;
                                args[i] = null;
                            }
                            else if (args[i].Equals("-p", StringComparison.OrdinalIgnoreCase))
                            {
                                windowsPrintRequest = true;
                                exitAfterInit = true;
                                args[i] = null;
                            }
                            else if (args[i].EndsWith("plot", StringComparison.OrdinalIgnoreCase))
                            {
                                windowsPrintRequest = true;
                                exitAfterInit = true;
                                fileCnt++;
                            }
                            else if (args[i].EndsWith(".bpti", StringComparison.OrdinalIgnoreCase))
                            {
                                windowsPrintRequest = true;
                                exitAfterInit = true;
                                fileCnt++;
                            }
                            else
                            {
                                fileCnt++;
                            }
                    }
                }
                // fileCnt counts every kept token, including the pieces of a split path, so
                // commandLineTrim can have more slots than joined names; the extra slots stay null
                // and are skipped below.
                int cnt = 0;
                string[] commandLineTrim = new string[fileCnt];
                StringBuilder sb = new StringBuilder();
                foreach (string s in args)
                {
                    if (!String.IsNullOrEmpty(s))
                    {
                        // Joining example: tokens "C:\My", "Scans\a.c4" give "C:\My " in the
                        // builder, then "C:\My Scans\a.c4" as one entry. A trailing token with no
                        // dot never leaves the builder and is dropped.
                        if (s.Contains("."))
                        {
                            sb.Append(s);
                            commandLineTrim[cnt++] = sb.ToString();
                            sb.Remove(0, sb.Length);
                        }
                        else
                            sb.Append(s + " ");
                    }
                }

                int index = 0;

                foreach (string filename in commandLineTrim)
                {
                    if (!String.IsNullOrEmpty(filename))
                    {
                        try
                        {
                            // index only moves past a name that exists, so after the loop entries
                            // 0 to index-1 are valid full paths and the rest are empty or null,
                            // which OpenFiles skips.
                            commandLine[index] = Path.GetFullPath(filename);

                            if (!File.Exists(commandLine[index]))
                            {
                                mruManager.Remove(commandLine[index]);
                                MessageBox.Show("Filename not found! (" + commandLine[index] + " )", "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                // The slot is cleared and index is not advanced, so the next good
                                // file overwrites it.
                                commandLine[index] = "";
                                continue;
                            }
                            index++;
                        }
                        catch
                        {
                            MessageBox.Show("Filename is not valid! (" + filename + " )", "Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }

                // Printing and normal opening both go through OpenFiles; in print mode each file
                // is printed and closed there instead of being kept.
                if (windowsPrintRequest && index > 0)
                {
                    OpenFiles(commandLine);
                }
                else
                {
                    if (index > 0)
                    {
                        if (!windowsPrintRequest)
                        {
                            log.LogStatus(" call open file from parse > 0");
                            OpenFiles(commandLine);
                        }
                        // When files were named but none ended up in a tab, the form is marked to
                        // exit after start-up instead of showing an empty window.
                        if (tabControl.TabCount == 0)
                            exitAfterInit = true;
                    }
                }
                parseInProgress = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in ParseCommandLine. " + ex.Message);
            }
        }
        /// <summary>
        /// Reopens a file from the recent-file list through the same parse as the command line, so
        /// a file that no longer exists is removed from the list and reported.
        /// </summary>
        [ComVisibleAttribute(false)]
        public void OpenMruFile(string fileName)
        {
            string[] args = new string[1];
            args[0] = fileName;
            ParseCommandLine(args);
        }
        /// <summary>
        /// Lets the user pick one or more files, remembering the folder and filter for next time,
        /// and passes the names in sorted order to ParseCommandLine. Names with spaces arrive whole
        /// here; each contains a dot from the filter, so the joining step passes them through as
        /// they are.
        /// </summary>
        private void toolStripButtonOpen_Click(object sender, System.EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.InitialDirectory = lastDir;
                dlg.Filter = "Image Files (*.c4;*.cal;*.rle;*.tif;*.bmp;*.jpg)|*.c4;*.cal;*.rle;*.tif;*.bmp;*.jpg"
                    + "|Text Files (*.txt)|*.txt"
                    + "|All files (*.*)|*.*";
                dlg.FilterIndex = filterIndex;
                dlg.CheckFileExists = true;
                dlg.RestoreDirectory = false;
                dlg.Multiselect = true;
                dlg.Title = "ImageView file Open";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The folder of the first selected file becomes the next start folder; the
                    // text up to the last separator is kept.
                    lastDir = dlg.FileNames[0].Substring(0, dlg.FileNames[0].LastIndexOf(Path.DirectorySeparatorChar));
                    filterIndex = dlg.FilterIndex;
                    string[] tempFileNames = dlg.FileNames;
                    // Sort.SortString is applied first and SheetSort.SortString to its result, so
                    // the sheet order has the final say.
                    tempFileNames = SheetSort.SortString(Sort.SortString(tempFileNames));
                    ParseCommandLine(tempFileNames);
                }
            }
            // Forces a collection after the dialog, whose resources and file list are no longer
            // needed.
            GC.Collect();
        }

        /// <summary>
        /// Applies the user's TIFF rotation setting to a raster loaded through LEADTOOLS. It reads
        /// the form field info, so it must run after OpenFiles has filled info for this file.
        /// Setting 1 turns right, 2 turns left, 3 turns 180 degrees; other values and other formats
        /// keep the current rotation.
        /// </summary>
        void setLeadDefaultRotation(Raster CurrentRasterObj)
        {
            if (info.Format == RasterImageFormat.Tif || info.Format == RasterImageFormat.CcittGroup31Dim || info.Format == RasterImageFormat.TifJpeg422)
            {
                switch(rotateTifFile)
                {
                    case 1:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
                        break;
                    }
                    case 2:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
                        break;
                    }
                    case 3:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.OneEighty;
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// Loads each named file into its own tab, updating status text and letting the user stop
        /// the load between files. A .bpti package as the first name is unpacked and its contents
        /// are opened instead, and the rest of the array is ignored. Native formats use the
        /// project's own readers, text files get a text tab, and all other files go through
        /// LEADTOOLS. A file that fails to load is reported and skipped, and the loop goes on to
        /// the next name.
        /// </summary>
        internal void OpenFiles(string[] fileNames)
        {
            if (fileNames.Length > 0 && fileNames[0].EndsWith(".bpti"))
            {
                ProcessBpti(fileNames[0]);
                return;
            }
            // Layout is suspended while tabs are added and resumed after the loop, or in
            // checkIfTabOpen when a file is already open.
            tabControl.SuspendLayout();
            toolStripDropDownCancelButton.Text = "Stop Load";
            toolStripDropDownCancelButton.Visible = true;
            // With more than one file, loader failures stop the whole group instead of only
            // skipping the file.
            if (fileNames.Length > 1)
            {
                groupProcessingInProgress = true;
            }
            Raster CurrentRasterObj = null;

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                int i = 1;
                foreach (string fileName in fileNames)
                {
                    // Pumps messages so a click on the "Stop Load" button can set stopRequest
                    // before the next file starts.
                    Application.DoEvents();
                    if (stopRequest)
                    {
                        this.Cursor = System.Windows.Forms.Cursors.Default;
                        break;
                    }

                    // Passing true forces a full collection before each load, freeing the previous
                    // file's buffers.
                    GC.GetTotalMemory(true);

                    // firstOfGroup shifts the count by one. For three names with firstOfGroup set,
                    // the status reads "2 of 4", "3 of 4", "4 of 4"; without it, "1 of 3" to "3 of
                    // 3".
                    if (firstOfGroup)
                        StatusText.Text = "Loading file " + (i++ + 1) + " of " + (fileNames.Length + 1);
                    else
                        StatusText.Text = "Loading file " + (i++) + " of " + (fileNames.Length);
                    statusStrip.Refresh();

                    if (!String.IsNullOrEmpty(fileName))
                    {
                        if (fileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                        {
                            loadTextFile(fileName);
                        }
                        else
                        {
                            // info is reset so that only a LEADTOOLS load of this file can set it;
                            // native formats leave it null, which sends them to the picture-box
                            // viewer below.
                            info = null;

                            TabPage tabPage = new TabPage();

                            RasterHeader rasterHeader = new RasterHeader();
                            rasterHeader.pExt = "";
                            rasterHeader.type = RasterTypes.UNKNOWN;
                            rasterHeader.infoRas.rfileCompression = "";

                            // The name's extension only decides whether the native reader is used.
                            // Which loader runs is chosen below by rasterHeader.pExt as filled in
                            // by the header read, so a file whose header gives none of the four
                            // types runs no loader.
                            if (fileName.EndsWith(".c4", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".tg4", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".cal", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".cit", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".dib", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".c4plot", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".tg4plot", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".calplot", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".citplot", StringComparison.OrdinalIgnoreCase)
                                || fileName.EndsWith(".dibplot", StringComparison.OrdinalIgnoreCase)
                                )
                            {
                                // readFileHeaderInfo has already shown a message when it returns
                                // true.
                                if (readFileHeaderInfo(fileName, ref rasterHeader))
                                {
                                    tabControl.TabPages.Remove(tabPage);
                                    continue;
                                }
                                if (rasterHeader.pExt.Equals(".c4", StringComparison.OrdinalIgnoreCase) || rasterHeader.pExt.Equals(".c4plot", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (loadC4Raster(fileName, ref rasterHeader, ref CurrentRasterObj))
                                    {
                                        tabControl.TabPages.Remove(tabPage);
                                        CurrentRasterObj.Dispose();
                                        continue;
                                    }
                                    // C4 rotation depends on the tile count and page shape as well
                                    // as the user setting, so it needs the header.
                                    setC4Rotation(CurrentRasterObj, rasterHeader);
                                }
                                else if (rasterHeader.pExt.Equals(".cal", StringComparison.OrdinalIgnoreCase) || rasterHeader.pExt.Equals(".calplot", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (loadCalRaster(fileName, ref rasterHeader, ref CurrentRasterObj))
                                    {
                                        tabControl.TabPages.Remove(tabPage);
                                        if (CurrentRasterObj != null)
                                            CurrentRasterObj.Dispose();
                                        MessageBox.Show("Error in reading " + fileName);
                                        continue;
                                    }
                                    // The orientation from the file is applied first, and the
                                    // user's CAL setting then adds its steps on top.
                                    defaultOpenRotation(CurrentRasterObj);
                                    setCalRotation(CurrentRasterObj);
                                }
                                else if (rasterHeader.pExt.Equals(".tg4", StringComparison.OrdinalIgnoreCase) || rasterHeader.pExt.Equals(".tg4plot", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (loadTg4Raster(fileName, ref rasterHeader, ref CurrentRasterObj))
                                    {
                                        tabControl.TabPages.Remove(tabPage);
                                        if (CurrentRasterObj != null)
                                            CurrentRasterObj.Dispose();
                                        MessageBox.Show("Error in reading " + fileName);
                                        continue;
                                    }
                                    defaultOpenRotation(CurrentRasterObj);
                                }
                                else if (rasterHeader.pExt.Equals(".cit", StringComparison.OrdinalIgnoreCase) || rasterHeader.pExt.Equals(".citplot", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (loadCitRaster(fileName, ref rasterHeader, ref CurrentRasterObj))
                                    {
                                        tabControl.TabPages.Remove(tabPage);
                                        CurrentRasterObj.Dispose();
                                        MessageBox.Show("Error in reading " + fileName);
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Reads only the header information (all pages) to fill the
                                    // file-info fields; the pixels are loaded afterwards by
                                    // loadLeadRaster.
                                    RasterCodecs r = new RasterCodecs();
                                    info = r.GetInformation(fileName, true);
                                    r = null;
                                    // These strings feed the file-information display for this
                                    // tab.
                                    rasterHeader.infoRas.rfileCompression = info.Compression;
                                    rasterHeader.infoRas.rfileSize = info.SizeDisk.ToString();
                                    rasterHeader.infoRas.rfileType = info.Format.ToString();
                                    rasterHeader.infoRas.rorientation = info.ViewPerspective.ToString();
                                    rasterHeader.infoRas.rdots = info.XResolution.ToString();
                                    rasterHeader.resolution = info.XResolution;

                                    FileInfo fi = new FileInfo(fileName);

                                    rasterHeader.infoRas.rmodDate = fi.LastWriteTime.ToLongDateString() + ", " + fi.LastWriteTime.ToShortTimeString();
                                    // The disk size from LEADTOOLS is replaced by the actual file
                                    // length from the file system.
                                    rasterHeader.infoRas.rfileSize = fi.Length.ToString();
                                    rasterHeader.infoRas.fileSize = fi.Length;
                                    fi = null;

                                }
                                catch
                                {
                                    MessageBox.Show("This does not look like a raster file! Input file -> " + fileName, "Error", MessageBoxButtons.OK);
                                    continue;
                                }

                                // loadLeadRaster hands back the new raster, or null when loading
                                // failed.
                                CurrentRasterObj = loadLeadRaster(fileName, ref rasterHeader, ref CurrentRasterObj);

                                if (CurrentRasterObj == null)
                                {
                                    tabControl.TabPages.Remove(tabPage);
                                    MessageBox.Show("Error in reading " + fileName);
                                    GC.Collect();
                                    continue;
                                }
                                setLeadDefaultRotation(CurrentRasterObj);
                            }

                            // A false result means the file was not already open and tabPage now
                            // carries this raster in its Tag; a true result selects the existing
                            // tab and skips this one.
                            if (!checkIfTabOpen(fileName, ref tabPage, ref CurrentRasterObj))
                            {
                                // Images with more than one bit per pixel, known only for
                                // LEADTOOLS loads, go to the 8-bit viewer; bilevel and native
                                // images are drawn into a picture box.
                                if (info != null && info.BitsPerPixel > 1)
                                {
                                    set8BitDataInViewer(ref tabPage, (LeadRaster)CurrentRasterObj);
                                }
                                else
                                {
                                    PictureBox pictureBox1 = new PictureBox();
                                    setScrollBarMouseEvents(ref tabPage, ref pictureBox1, CurrentRasterObj);
                                    // A true result means the render failed and the tab has
                                    // already been handled, so the raster is not set up further.
                                    if (loadImageIntoPictureBox(fileName, ref tabPage, ref pictureBox1, ref CurrentRasterObj))
                                        continue;
                                }


                                // A new tab starts fitted to the window.
                                CurrentRasterObj.LastActionType = ActionTypes.Fit;
                                CurrentRasterObj.CurrentActionType = ActionTypes.Fit;

                                // In print mode the file has been printed and closed, so the
                                // raster is released at once; otherwise the image buttons are
                                // turned on.
                                if (!checkIfPlotFile(fileName))
                                {
                                    setImageControlOptionsOn();
                                }
                                else
                                {
                                    CurrentRasterObj.Dispose();
                                    CurrentRasterObj = null;
                                }

                                GC.Collect();
                            }
                        }
                    }
                }
                if (info != null)
                    info = null;

                // A remote group load keeps the group flag set across calls; otherwise it ends
                // with this call.
                if (!remoteGroupFileOpen)
                {
                    groupProcessingInProgress = false;
                }
                toolStripDropDownCancelButton.Visible = false;
                toolStripDropDownCancelButton.Text = " Cancel";
                toolStripButtonZoomOut.Enabled = false;
                // Selects the newest tab, which is the last loaded file or, after a stop, the last
                // one that finished.
                tabControl.SelectedIndex = tabControl.TabCount - 1;
                tabControl.ResumeLayout();
                setButtonState();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error in openFiles. " + exc.Message);
            }

            GC.Collect();

        }
        /// <summary>
        /// Unzips a .bpti package into a folder named after it in the program's own temporary
        /// folder (not beside the package, where a folder of that name may be the user's) and
        /// opens what it holds as plot files.
        /// </summary>
        void ProcessBpti(string bptiFilename)
        {
            String destFile = Path.GetFileNameWithoutExtension(bptiFilename);
            String dirPath = Path.Combine(Path.GetTempPath(), "ImageView");

            String destinationDir = Path.Combine(dirPath, destFile);
            if (Directory.Exists(destinationDir))
                Directory.Delete(destinationDir, true);
            ZipFile.ExtractToDirectory(bptiFilename, destinationDir);
            String[] destFileArray = Directory.GetFiles(destinationDir, "*.*", SearchOption.TopDirectoryOnly);
            String[] cloneDestFileArray = new string[destFileArray.Length];
            int count = 0;
            foreach (String s in destFileArray)
            {
                var ext = Path.GetExtension(s).ToUpper();
                if (!".DH".Equals(ext))
                {
                    cloneDestFileArray[count++] = s + "plot";
                    File.Move(s, s + "plot");
                }
            }
            OpenFiles(cloneDestFileArray);
        }

        /// <summary>
        /// Applies the user's CAL rotation setting as steps on the current rotation: 1 turns right,
        /// 2 turns left, and 3 turns right twice. The setter takes steps, so two right turns give
        /// 180 degrees. Any other value adds nothing.
        /// </summary>
        void setCalRotation(Raster CurrentRasterObj)
        {
            switch (rotateCalFile)
            {
                case 1:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
                        break;
                    }
                case 2:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
                        break;
                    }
                case 3:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// Sets the starting rotation of a C4 raster from its tile count and page shape, then adds
        /// the user's C4 setting.
        /// </summary>
        void setC4Rotation(Raster CurrentRasterObj, RasterHeader rasterHeader)
        {

            // With 20 tiles or fewer, a page wider than it is tall is turned left. With more tiles
            // the test is reversed, so a page taller than it is wide is turned left. Example: 10
            // tiles, 1000 lines, 3000 pixels per line gives a left turn; 40 tiles with the same
            // page gives none.
            if (CurrentRasterObj.numTiles <= 20)
            {
                if (rasterHeader.GetNumLines() < rasterHeader.GetPPL())
                {
                    CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
                }
            }
            else
            {
                if (rasterHeader.GetNumLines() > rasterHeader.GetPPL())
                {
                    CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
                }
            }
            // The user setting adds its steps after the shape rule. With rotateC4File 1 after an
            // automatic left turn, the right step brings the image back to its stored orientation.
            switch (rotateC4File)
            {
                case 1:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
                        break;
                    }
                case 2:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
                        break;
                    }
                case 3:
                    {
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
                        CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// Maps the orientation code from the file to a display rotation; code 4 and codes outside
        /// 0 to 7 leave the rotation unchanged. The DisplayRotation setter takes steps, not states.
        /// </summary>
        static void defaultOpenRotation(Raster CurrentRasterObj)
        {
            // Orientation 0 and 2 both give a left turn; they differ only in what the file
            // records, not in what is displayed.
            if (CurrentRasterObj.orientation == 0)
            {
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
            }
            else if (CurrentRasterObj.orientation == 1)
            {
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
            }
            else if (CurrentRasterObj.orientation == 2)
            {
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
            }
            else if (CurrentRasterObj.orientation == 3)
            {
                // Orientation 3 needs a left turn followed by a vertical flip, and orientation 5 a
                // half turn followed by a flip. Each step is applied to the result of the one
                // before.
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.FlipVertical;
            }
            else if (CurrentRasterObj.orientation == 5)
            {
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.OneEighty;
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.FlipVertical;
            }
            else if (CurrentRasterObj.orientation == 6)
            {
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.FlipVertical;
            }
            else if (CurrentRasterObj.orientation == 7)
            {
                CurrentRasterObj.rotation.DisplayRotation = RotateState.RotationAngles.OneEighty;
            }

        }

        /// <summary>
        /// Identifies the file format from its header. It returns true when the file cannot be read
        /// or the format is unknown, after showing a message, and false when the header is usable.
        /// Callers treat true as "skip this file", like the loaders below.
        /// </summary>
        static bool readFileHeaderInfo(string fileName, ref RasterHeader rasterHeader)
        {
            bool formatUnknown = false;

            try
            {
                formatUnknown = rasterHeader.GetFileType(fileName);
            }
            catch
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("Error opening {0}", fileName);
                MessageBox.Show(msg.ToString(), "Open File Error", MessageBoxButtons.OK);
                return true;
            }

            // Reaching the final return means formatUnknown is false, so the method returns false
            // there.
            if (formatUnknown)
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("Error opening {0}", fileName);
                MessageBox.Show(msg.ToString(), "Unable to determine file format", MessageBoxButtons.OK);
                return true;
            }
            return formatUnknown;
        }

        /// <summary>
        /// Decides what happens to a freshly loaded file. In print mode the file is printed and its
        /// tab closed, and true is returned so the caller releases the raster. Otherwise the file
        /// is added to the recent-file list and false is returned. If printing throws, false is
        /// returned and the file stays open.
        /// </summary>
        bool checkIfPlotFile(string fileName)
        {
            try
            {
                if (windowsPrintRequest)
                {
                    PrintFile(fileName);
                    CloseImagerFile(fileName);
                    return true;
                }
                else
                {
                    mruManager.Add(fileName);
                    return false;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error in checkIfPlotFile. " + exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Looks for a tab already showing fileName. If none exists, it names the new tab from the
        /// file name, up to 35 characters, with the full path as the tooltip, and stores the raster
        /// in Tag. If one exists, it selects the tab findRasterObj leaves in tabPage, resumes
        /// layout and returns true. Exceptions are reported and give false, so the caller still
        /// goes on with the tab.
        /// </summary>
        bool checkIfTabOpen(string fileName, ref TabPage tabPage, ref Raster CurrentRasterObj)
        {
            try
            {
                // With no separator LastIndexOf gives -1, so the whole name is used as the tab
                // title.
                int i = fileName.LastIndexOf(Path.DirectorySeparatorChar);
                Raster CurrentRaster = findRasterObj(fileName, ref tabPage);
                if (CurrentRaster == null)
                {
                    CurrentRasterObj.Filename = fileName;
                    tabPage.Name = fileName.Substring(i + 1);
                    tabPage.Text = fileName.Substring(i + 1);
                    if (tabPage.Text.Length > 35)
                    {
                        tabPage.Text = tabPage.Text.Substring(0, 35);
                    }
                    tabPage.ToolTipText = fileName;
                    tabPage.UseVisualStyleBackColor = true;
                    tabPage.Tag = CurrentRasterObj;
                }
                else
                {
                    tabControl.SelectedTab = tabPage;
                    tabControl.ResumeLayout();
                    return true;
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show("Error in checkIfTabOpen. " + exc.Message);
            }
            return false;
        }

        /// <summary>
        /// Creates a raster for a C4 file and reads it, returning true on any failure. The reader's
        /// own result is passed straight back, so a true from readC4File also counts as failure.
        /// Out of memory during a group load shows a message and sets stopRequest so no more files
        /// are tried. Any other error stops a group load as well.
        /// </summary>
        bool loadC4Raster(string fileName, ref RasterHeader rasterHeader, ref Raster CurrentRasterObj)
        {
            bool result = false;
            try
            {
                CurrentRasterObj = new Raster(rasterHeader, fileName);
                result = CurrentRasterObj.readC4File();
            }
            catch (OutOfMemoryException)
            {
                if (groupProcessingInProgress)
                {
                    MessageBox.Show("Unable to open more files due to insufficient memory."
                        + "Removing files to free up memory may be require. Stopping group load at "
                        + fileName + ".",
                        "ImageView Open File Error", MessageBoxButtons.OK);
                    stopRequest = true;
                }
                else
                {
                    StringBuilder msg = new StringBuilder();
                    msg.AppendFormat("Unable to open {0} due to insufficient memory.", fileName);
                    MessageBox.Show(msg.ToString(), "ImageView Open File Error", MessageBoxButtons.OK);
                }
                return true;
            }
            catch (Exception)
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("Error opening {0}", fileName);
                MessageBox.Show(msg.ToString(), "ImageView Open File Error", MessageBoxButtons.OK);

                if (groupProcessingInProgress)
                    stopRequest = true;
                return true;
            }
            return result;
        }

        /// <summary>
        /// Reads a CAL file into a RasterCal and returns true on failure. CurrentRasterObj is only
        /// replaced after a successful read, so on failure it keeps whatever it held before. The
        /// RasterCal is built before the try, so an exception from its constructor goes to the
        /// caller's handler instead of the messages here.
        /// </summary>
        bool loadCalRaster(string fileName, ref RasterHeader rasterHeader, ref Raster CurrentRasterObj)
        {
            RasterCal result = new RasterCal(rasterHeader, fileName);
            try
            {

                if (result.readCalFile(fileName))
                    return true;
                CurrentRasterObj = result;
            }
            catch (OutOfMemoryException)
            {
                if (groupProcessingInProgress)
                {
                    MessageBox.Show("Unable to open more files due to insufficient memory. "
                        + "Removing files to free up memory may be require. Stopping group load at "
                        + fileName + ".",
                        "ImageView Open File Error", MessageBoxButtons.OK);
                    stopRequest = true;
                }
                else
                {
                    StringBuilder msg = new StringBuilder();
                    msg.AppendFormat("Error opening {0} due to insufficient memory.", fileName);
                    MessageBox.Show(msg.ToString(), "ImageView Open File Error", MessageBoxButtons.OK);
                }
                return true;
            }
            catch (Exception)
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("Error opening {0}", fileName);
                MessageBox.Show(msg.ToString(), "ImageView Open File Error", MessageBoxButtons.OK);

                if (groupProcessingInProgress)
                    stopRequest = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a raster for a CIT file and reads it, returning true on failure. Out of memory
        /// and other errors both show a message, and both set stopRequest during a group load.
        /// </summary>
        bool loadCitRaster(string fileName, ref RasterHeader rasterHeader, ref Raster CurrentRasterObj)
        {
            bool result = false;
            try
            {
                CurrentRasterObj = new Raster(rasterHeader, fileName);
                result = CurrentRasterObj.readCitFile();
            }
            catch (OutOfMemoryException)
            {
                if (groupProcessingInProgress)
                {
                    MessageBox.Show("Unable to open more files due to insufficient memory."
                        + "Removing files to free up memory may be require. Stopping group load at "
                        + fileName + ".",
                        "ImageView Open File Error", MessageBoxButtons.OK);
                    stopRequest = true;
                }
                else
                {
                    StringBuilder msg = new StringBuilder();
                    msg.AppendFormat("Error opening {0}", fileName);
                    MessageBox.Show(msg.ToString(), "ImageView Open File Error", MessageBoxButtons.OK);
                }
                return true;
            }
            catch
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("Error opening {0}", fileName);
                MessageBox.Show(msg.ToString(), "ImageView Open File Error", MessageBoxButtons.OK);

                if (groupProcessingInProgress)
                    stopRequest = true;
                return true;
            }
            return result;
        }

        /// <summary>
        /// Reads a TG4 file into a new raster and gives it to the caller only when the read
        /// succeeds. The return value is true on failure. On failure CurrentRasterObj keeps its
        /// earlier value, and out of memory or any other error stops a group load.
        /// </summary>
        bool loadTg4Raster(string fileName, ref RasterHeader rasterHeader, ref Raster CurrentRasterObj)
        {
            bool result = false;
            Raster tempRasterObj = new Raster(rasterHeader, fileName);

            try
            {
                result = tempRasterObj.readTg4File();
                if (result)
                    return true;
                CurrentRasterObj = tempRasterObj;
                tempRasterObj = null;

            }
            catch (OutOfMemoryException)
            {
                if (groupProcessingInProgress)
                {
                    MessageBox.Show("Unable to open more files due to insufficient memory. "
                        + "Removing files to free up memory may be require. Stopping group load at "
                        + fileName + ".",
                        "ImageView Open File Error", MessageBoxButtons.OK);
                    stopRequest = true;
                }
                else
                {
                    StringBuilder msg = new StringBuilder();
                    msg.AppendFormat("Error opening {0}", fileName);
                    MessageBox.Show(msg.ToString(), "ImageView Open File Error", MessageBoxButtons.OK);
                }
                return true;
            }
            catch
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("Error opening {0}", fileName);
                MessageBox.Show(msg.ToString(), "ImageView Open File Error", MessageBoxButtons.OK);

                if (groupProcessingInProgress)
                    stopRequest = true;
                return true;
            }
            return result;
        }

        /// <summary>
        /// Renders the first view of a raster into the picture box, returning true on failure. The
        /// view starts unzoomed at display scale 1, with the current point at the image center: for
        /// 3000 pixels per line and 1000 lines that is (1500, 500).
        /// </summary>
        bool loadImageIntoPictureBox(string fileName, ref TabPage tabPage,
                        ref PictureBox pictureBox1, ref Raster CurrentRasterObj)
        {
            displayScale = 1;
            CurrentRasterObj.CurrentPoint = new Point(CurrentRasterObj.ppl / 2, CurrentRasterObj.numberOfLines / 2);
            CurrentRasterObj.AntiAlias = antiAlias;
            CurrentRasterObj.DisplayScale = displayScale;
            // A picture box of 30 pixels or less in either direction gives no usable render, so it
            // is treated as a failure without a message and without removing the tab.
            if (pictureBox1.Width > 30 && pictureBox1.Height > 30)
            {
                try
                {
                    // The true argument marks this as the first render of the raster; the arrow
                    // timer passes false on later redraws.
                    pictureBox1.Image = CurrentRasterObj.scaleRleData(pictureBox1.Width, pictureBox1.Height, true);
                    if (pictureBox1.Image == null)
                    {
                        StringBuilder msg = new StringBuilder();
                        msg.AppendFormat("Error opening {0}", fileName);
                        MessageBox.Show(msg.ToString(), "Open File Error", MessageBoxButtons.OK);
                        tabControl.TabPages.Remove(tabPage);
                        return true;
                    }
                }
                catch (InsufficientMemoryException)
                {
                    if (groupProcessingInProgress)
                    {
                        MessageBox.Show("Unable to load more files due to insufficient memory. Removing files to free up memory may be require. Stopping group load at "
                            + fileName + ".",
                            "ImageView Load Error", MessageBoxButtons.OK);
                        stopRequest = true;
                    }
                    else
                    {
                        MessageBox.Show("Error in loading " + fileName,
                             "ImageView Load Error", MessageBoxButtons.OK);
                    }

                    tabControl.TabPages.Remove(tabPage);
                    return true;
                }
                catch
                {
                    MessageBox.Show("Error in loading " + fileName,
                             "ImageView Load Error", MessageBoxButtons.OK);

                    tabControl.TabPages.Remove(tabPage);
                    if (groupProcessingInProgress)
                        stopRequest = true;
                    return true;
                }
            }
            else
                return true;
            return false;
        }

        #endregion

    }
}
