/*
 * Handles the selected tab's file: saving a copy, mailing it, printing it, previewing it and
 * setting up the printer. It also takes file names from outside to open, print, close or overlay
 * text on a tab, and toggles display flags from menus, usually followed by setButtonState or a
 * repaint. The print paths read the same "Printer Settings" profile values and share the form-wide
 * fitPrintImage flag. Files handed over through the local "Command Line" profile section are
 * gathered by openFileRemote into copyFileNameList. openFileTimer_Tick opens them as one group
 * once this instance claims the shared "id" value and no other instance is running. The
 * stopRequest and StartOfStopRequest flags coordinate stopping between those two methods.
 */
namespace Pelvobex.Imager {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Reflection;
    using System.Windows.Forms;
    using Leadtools;
    using Leadtools.Codecs;
    using Leadtools.ImageProcessing;
    using Leadtools.ImageProcessing.Color;
    using Leadtools.WinForms;
    using System.Collections.Generic;
    using System.Threading;
    using System.Security.Permissions;
    using System.Security.Principal;
    public partial class ImageView : Form {
        /// <summary>
        /// Runs when the save dialog accepts a name. It does not re-encode anything: it copies the
        /// selected tab's source file to the chosen path, then points the tab caption, and the
        /// Raster if there is one, at the new file. A failed copy shows an error and leaves the
        /// caption and Raster unchanged, because the exception is thrown before either is updated.
        /// </summary>
        void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e) {
            string cFilename = saveFileDialog1.FileName;
            // The name is made absolute so the same-file test below compares two full paths; a
            // relative "scan.tif" becomes a path under the current directory.
            cFilename = System.IO.Path.GetFullPath(cFilename);
            string ext = System.IO.Path.GetExtension(cFilename);

            // An extension shorter than two characters counts as missing, as with "" for a bare
            // "report". DefaultExt is then appended exactly as it stands.
            if (ext == null || ext.Length < 2)
                cFilename = cFilename + saveFileDialog1.DefaultExt;
            Raster raster = tabControl.SelectedTab.Tag as Raster;
            // A text tab carries no Raster: its file is the tab's ToolTipText.
            string source = raster != null ? raster.Filename : tabControl.SelectedTab.ToolTipText;
            // Saved onto its own file, the file is kept as it is: deleting it first would lose it.
            bool sameFile = System.IO.Path.GetFullPath(source).Equals(cFilename, StringComparison.OrdinalIgnoreCase);
            try {
                // An existing target is removed first because File.Copy without overwrite throws
                // when the destination exists. Any error here is swallowed and then shows up as
                // the copy failing.
                if (System.IO.File.Exists(cFilename) && !sameFile)
                    System.IO.File.Delete(cFilename);
            }
            catch { }
            try {
                if (!sameFile)
                    System.IO.File.Copy(source, cFilename);
                // Only image tabs carry a Raster; for a text tab only the caption changes.
                if (raster != null)
                    raster.Filename = cFilename;
                tabControl.SelectedTab.Text = System.IO.Path.GetFileName(cFilename);
            }
            catch {
                MessageBox.Show("Error in Saving file", "File IO Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The folder is stored even when the copy failed, so the next save dialog starts
            // there.
            reg.WriteProfileString("Locations", "LastDir", System.IO.Path.GetDirectoryName(cFilename));
        }

        /// <summary>
        /// Creates a new mail item with the selected tab's file attached and displays it so the
        /// user can finish it. The path comes from the tab's ToolTipText rather than a Raster, so
        /// image and text tabs both work. Any exception, including one raised when no mail
        /// application can be started, is swallowed without a message.
        /// </summary>
        void sendToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                Microsoft.Office.Interop.Outlook.Application outlookApp = new Microsoft.Office.Interop.Outlook.Application();

                if (outlookApp != null) {
                    Microsoft.Office.Interop.Outlook.MailItem mailItem = (Microsoft.Office.Interop.Outlook.MailItem)outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);

                    TabPage selectedTabPage = tabControl.SelectedTab;
                    string attachmentFilePath = System.IO.Path.GetFullPath(selectedTabPage.ToolTipText);

                    mailItem.Attachments.Add(attachmentFilePath, Missing.Value, Missing.Value, Missing.Value);
                    mailItem.Display(Missing.Value);
                }
                else
                    MessageBox.Show("Unable to start OutLook", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch { }
        }

        /// <summary>
        /// Clears the pending-sort flag that openFileTimer_Tick checks before sorting. A sort that
        /// was already due for a group load is then not repeated after this manual one.
        /// </summary>
        void toolStripSortButton_Click(object sender, System.EventArgs e) {
            tabSortNeeded = false;
            tabSort();
        }
            
        /// <summary>
        /// Prints the selected tab after the user confirms the print dialog. The engine is first
        /// loaded with the saved last printer, orientation, fit-to-page and paper name. With no tab
        /// selected nothing happens; with no printers installed only the error box appears.
        /// </summary>
        void printMenu_Click(object sender, System.EventArgs e) {
            if (PrinterSettings.InstalledPrinters != null && PrinterSettings.InstalledPrinters.Count > 0) {
                TabPage selectedTabPage = tabControl.SelectedTab;
                if (selectedTabPage != null) {
                    using (PrintEngine printEngine = new PrintEngine(this)) {
                        printEngine.DocumentName = selectedTabPage.Name;
                        printDialog.UseEXDialog = true;
                        printDialog.AllowPrintToFile = false;
                        printDialog.ShowNetwork = true;
                        printDialog.ShowHelp = true;
                        
                        // Set the selected printer to the last one
                        string printerName = reg.ReadProfileString("Printer Settings", "Last Printer", false);
                        // When the read yields null, the engine keeps the system default printer.
                        if (printerName != null)
                            printEngine.PrinterSettings.PrinterName = printerName;

                        // Set Auto Orientation (auto, portrait, landscape)
                        int autoOrient = reg.ReadProfileInt("Printer Settings", "AutoOrientation", 2, true);
                        // AutoOrientation 1 leaves orientation to the engine. Any other value,
                        // including the default 2 when nothing is stored, applies the stored
                        // Orientation, where only 1 means landscape. For example, AutoOrientation
                        // 0 with Orientation 2 gives portrait.
                        if (autoOrient != 1) {
                                int orient = reg.ReadProfileInt("Printer Settings", "Orientation", 2, true);
                                printEngine.PrinterSettings.DefaultPageSettings.Landscape = (orient == 1);
                        }

                        // Fit Image to Print
                        int fitImage = reg.ReadProfileInt("Printer Settings", "FitPrintImage", 2, true);
                        // Any non-zero value, including the default 2, turns fitting on. Only 0
                        // leaves fitPrintImage as it already was. Because it is a field, the value
                        // carries over to later prints and previews.
                        if (fitImage != 0)
                            fitPrintImage = true;
                        printEngine.FitPrintImage = fitPrintImage;
                        

                        // Printer Paper name
                        printDialog.Document = printEngine;
                        // The paper name is matched exactly and case-sensitively against the
                        // chosen printer's sizes, and the first match wins. An unknown or null
                        // name keeps the printer's default paper.
                        string paperName = reg.ReadProfileString("Printer Settings", "Paper Name", false);
                        if (paperName != null)
                            foreach (PaperSize size in printEngine.PrinterSettings.PaperSizes)
                                if (size.PaperName.Equals(paperName)) {
                                    printEngine.PrinterSettings.DefaultPageSettings.PaperSize = size;
                                    break;
                                }
                        mainToolStrip.Capture = false;  // release the capture on the mouse so dialog box works
                        // The engine prints only on OK; Cancel just lets the using block dispose
                        // it.
                        if (printDialog.ShowDialog(this) == DialogResult.OK)
                        printEngine.Print();
                    }
               }
            }
            else
                MessageBox.Show("No printers are installed!", "Printer not found", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
        }



        /// <summary>
        /// Previews the selected tab using the same stored printer and paper as printMenu_Click,
        /// with two differences. The stored Orientation is always applied here, ignoring
        /// AutoOrientation. FitPrintImage is read three ways instead of two.
        /// </summary>
        void fileMenuPrintPreview_Click(object sender, System.EventArgs e) {
            if (PrinterSettings.InstalledPrinters != null && PrinterSettings.InstalledPrinters.Count > 0) {
                printPreviewDialog.UseAntiAlias = true;
                printPreviewDialog.Name = "ImageView Print Preview";

                TabPage selectedTabPage = tabControl.SelectedTab;
                // A tab with no Tag is skipped without any message.
                if (selectedTabPage.Tag != null) {
                    using (PrintEngine printEngine = new PrintEngine(this)) {
                        printEngine.DocumentName = selectedTabPage.Name;

                        string printerName = reg.ReadProfileString("Printer Settings", "Last Printer", false);
                        if (printerName != null)
                            printEngine.PrinterSettings.PrinterName = printerName;

                        bool bLandscape = false;
                        int orient = reg.ReadProfileInt("Printer Settings", "Orientation", 2, false);
                        if (orient == 1)
                            bLandscape = true;
                        // Landscape goes into both the document's and the printer's default page
                        // settings. Orientation 1 means landscape; any other value, including the
                        // default 2, means portrait.
                        printEngine.DefaultPageSettings.Landscape = bLandscape;
                        printEngine.PrinterSettings.DefaultPageSettings.Landscape = bLandscape;

                        // Fit Image to Print
                        int fitImage = reg.ReadProfileInt("Printer Settings", "FitPrintImage", 2, false);
                        // FitPrintImage 0 turns fitting off and 1 turns it on. 2, or no stored
                        // value, keeps whatever fitPrintImage already holds. The change persists
                        // in the field for later prints.
                        if (fitImage != 2)
                            fitPrintImage = (fitImage == 1);
                        printEngine.FitPrintImage = fitPrintImage;

                        string paperName = reg.ReadProfileString("Printer Settings", "Paper Name", false);
                        // This loop has no break, so if several sizes share the name, the last one
                        // is used.
                        if (paperName != null)
                            foreach (PaperSize size in printEngine.DefaultPageSettings.PrinterSettings.PaperSizes)
                                if (size.PaperName.Equals(paperName))
                                    printEngine.DefaultPageSettings.PaperSize = size;

                        printPreviewDialog.Document = printEngine;
                        // A printer that is not valid, for example a stored Last Printer that is
                        // no longer installed, produces an error box instead of the preview.
                        if (!printEngine.PrinterSettings.IsValid)
                            MessageBox.Show(this, "Printer is invalid.", "Printer Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
                        else
                            printPreviewDialog.ShowDialog();
                    }
                }
            }
            else
                MessageBox.Show("No printers are installed!", "Printer not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Maps the PrintSetup dialog's result onto auto orientation: Yes turns it on and No turns
        /// it off. Any other result, such as Cancel, leaves AutoOrient and the menu check as they
        /// were.
        /// </summary>
        void fileMenuPrintSetup_Click(object sender, System.EventArgs e) {
            if (PrinterSettings.InstalledPrinters != null && PrinterSettings.InstalledPrinters.Count > 0) {
                // Get the printer setup
                using (PrintSetup printSetupDlg = new PrintSetup()) {
                    DialogResult result = printSetupDlg.ShowDialog();
                    if (result == DialogResult.Yes) {
                        AutoOrient = true;
                        fileMenuAutoOrient.Checked = true;
                    }
                    else if (result == DialogResult.No) {
                        AutoOrient = false;
                        fileMenuAutoOrient.Checked = false;
                    }
                }
            }
            else
                MessageBox.Show("No printers are installed!", "Printer not found", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
        }

        /// <summary>
        /// Prints without a dialog, using the saved settings. fileName is used only for the
        /// existence check and the document name; the engine itself is built from this form. The
        /// method returns false only when the file is missing. A failed print shows a message but
        /// still returns true.
        /// </summary>
        public bool PrintFile(string fileName) {
            if (!System.IO.File.Exists(fileName))
                return false;
            using (PrintEngine printFile = new PrintEngine(this)) {
                printFile.DocumentName = System.IO.Path.GetFileName(fileName);

                string lastPrinter;
                // When printTo is set, PrintToPrinterName takes the place of the stored Last
                // Printer. If the chosen name is null, the default printer stays.
                if (printTo)
                    lastPrinter = PrintToPrinterName;
                else
                    lastPrinter = reg.ReadProfileString("Printer Settings", "Last Printer", true);
                if (lastPrinter != null)
                    printFile.PrinterSettings.PrinterName = lastPrinter;

                int autoOrient = reg.ReadProfileInt("Printer Settings", "AutoOrientation", 2, true);
                // Uses the same rule as the print menu: AutoOrientation 1 leaves orientation
                // alone, and otherwise Orientation 1 means landscape.
                if (autoOrient != 1) {
                    int orient = reg.ReadProfileInt("Printer Settings", "Orientation", 2, true);
                    printFile.PrinterSettings.DefaultPageSettings.Landscape = (orient == 1);
                }

                // Fit Image to Print
                int fitImage = reg.ReadProfileInt("Printer Settings", "FitPrintImage", 2, true);
                // Non-zero turns fitting on; 0 keeps the current fitPrintImage.
                if (fitImage != 0)
                    fitPrintImage = true;
                printFile.FitPrintImage = fitPrintImage;
               
                try {
                    printFile.Print();
                }
                catch {
                    MessageBox.Show("Error in print file " + fileName + " on " + lastPrinter, "Print Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return true;
        }

        /// <summary>
        /// Opens one file through the command-line path by wrapping the name in a one-element array
        /// for ParseCommandLine. If GetFullPath rejects the name, it returns 1 and the message
        /// shows the name as given. Otherwise it returns 0.
        /// </summary>
        public short OpenImagerFile(string fileName) {
            string[] cLine = new string[1];
            cLine[0] = fileName;
            try {
                cLine[0] = System.IO.Path.GetFullPath(fileName);
            }
            catch {
                MessageBox.Show("Filename is not valid! " + cLine[0], "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 1;
            }

            log.LogStatus("call to OpenImagerFile with file -> " + cLine[0]);
            // The window is shown normally and brought to the front both before parsing and again
            // after it.
            ShowImager((short)ShowImagerMode.SHOW_NORMAL);
            NativeMethods.SetForegroundWindow(this.Handle); // bring this window to front

            ParseCommandLine(cLine);
            ShowImager((short)ShowImagerMode.SHOW_NORMAL);
            NativeMethods.SetForegroundWindow(this.Handle); // bring this window to front
            return 0;
        }

        /// <summary>
        /// Opens the file the same way as OpenImagerFile, then stores the text and a position.
        /// method selects one of three flags (dynamic, title or security) and clears the other two.
        /// Only the capitalised and all-lower-case spellings match; any other value leaves all
        /// three flags as they were. It returns 1 for an invalid path and 0 otherwise, and does not
        /// change the window state.
        /// </summary>
        public short DisplayText(string fileName, string text, short acrossPage, short downPage, string method) {
            string[] cLine = new string[1];
            cLine[0] = fileName;
            try {
                cLine[0] = System.IO.Path.GetFullPath(fileName);
            }
            catch {
                MessageBox.Show("Filename is not valid! " + cLine[0], "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 1;
            }
            log.LogStatus("call to display text with file -> " +fileName + " text = " + text + " x/y " + acrossPage + downPage + " method " + method);
            ParseCommandLine(cLine);
            displayText = text;
            // acrossPage becomes X and downPage becomes Y, so 100 and 40 give Point(100, 40).
            displayPoint = new System.Drawing.Point(acrossPage, downPage);

            switch (method) {
                case "Dynamic":
                case "dynamic":
                    bDisplayText = true;
                    bDisplayTitleText = false;
                    bDisplaySecurityText = false;
                    break;
                case "Title":
                case "title":
                    log.LogStatus("displayPoint tile");
                    bDisplayTitleText = true;
                    bDisplayText = false;
                    bDisplaySecurityText = false;
                    // In title mode the form repaints here and again after the switch.
                    this.Refresh();
                    break;
                case "Security":
                case "security":
                    bDisplaySecurityText = true;
                    bDisplayText = false;
                    bDisplayTitleText = false;
                    break;
            }
            this.Refresh();
            return 0;
        }

        /// <summary>
        /// Removes the first tab whose ToolTipText equals fileName exactly, with a case-sensitive
        /// comparison. Only controls whose exact type is TabPage are examined. Before removal, the
        /// selection moves back one place from wherever it is: index 3 becomes 2 whichever tab
        /// matched. Index 0, or no selection, becomes 0. The method returns right after the
        /// removal, so the loop never continues over the changed collection.
        /// </summary>
        internal void CloseImagerFile(string fileName) {
            TabPage tabToDelete;
            foreach (Control obj in tabControl.Controls) {
                if (obj.GetType().Equals(typeof(TabPage))) {
                    tabToDelete = (TabPage)obj;
                    if (tabToDelete.ToolTipText.Equals(fileName)) {
                        if (tabControl.SelectedIndex > 0)
                            tabControl.SelectedIndex--;
                        else
                            tabControl.SelectedIndex = 0;
                        tabToDelete.Dispose();
                        tabControl.TabPages.Remove(tabToDelete);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 if the last matching tab printed and -2 otherwise.
        /// </summary>
        public short PrintImagerFile(string fileName) {
            bool bPrintStatus = false;
            TabPage tabToPrint;
            foreach (Control obj in tabControl.Controls) {
                if (obj.GetType().Equals(typeof(TabPage))) {
                    tabToPrint = (TabPage)obj;
                    // Every tab whose ToolTipText matches is selected and printed in turn. If no
                    // tab matches, nothing prints and the status stays false.
                    if (tabToPrint.ToolTipText.Equals(fileName)) {
                        tabControl.SelectedTab = tabToPrint;    // PrintFile prints the selected tab
                        bPrintStatus = PrintFile(tabToPrint.ToolTipText);
                    }
                }
            }
            if (bPrintStatus == true)
                return 0;
            else
                return -2;
        }

        /// <summary>
        /// Maps the mode onto the window state and returns 0 for every mode, including values that
        /// fall to default. Maximize and ShowDefault only set WindowState without calling Show.
        /// ShowNA shows the window without touching its state.
        /// </summary>
        public short ShowImager(short mode) {
            log.LogStatus("show imageview " + mode);
            switch ((ShowImagerMode)mode) {
                case ShowImagerMode.SHOW_NORMAL:
                case ShowImagerMode.SHOW_PREV:
                    this.WindowState = FormWindowState.Normal;
                    this.Show();
                    this.UpdateZOrder();
                    break;
                case ShowImagerMode.SHOW_SHOWNA:
                    this.Show();
                    break;
                case ShowImagerMode.SHOW_MAXIMIZE:
                case ShowImagerMode.SHOW_SHOWDEFAULT:
                    this.WindowState = FormWindowState.Maximized;
                    break;
                case ShowImagerMode.SHOW_MINIMIZE:
                    this.WindowState = FormWindowState.Minimized;
                    break;
                default:
                    this.Show();
                    this.WindowState = FormWindowState.Normal;
                    break;
            }
            return 0;
        }

        private void tabControl_DragDrop(object sender, DragEventArgs e) {
            // For a file drop, the data is an array of full paths; they go through
            // ParseCommandLine like command-line arguments.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            log.LogStatus("Imageview dragDrop");
            ParseCommandLine(files);
        }

        private void tabControl_DragEnter(object sender, DragEventArgs e) {
            // Only file drops get an effect. Any other data keeps the default None, so the drop is
            // refused and DragDrop is not raised.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                e.Effect = DragDropEffects.All;
        }

        /// <summary>
        /// Flips the time-stamp flag and lets setButtonState bring the controls into line; no
        /// repaint is requested here.
        /// </summary>
        private void timeStampToolStripMenuItem_Click(object sender, EventArgs e) {
            if (timeStampOn)
                timeStampOn = false;
            else
                timeStampOn = true;

            setButtonState();
        }

        private void TimeStampScaleImageToolStripMenuItem_Click(object sender, EventArgs e) {
            if (timeStampScale)
                timeStampScale = false;
            else
                timeStampScale = true;

            setButtonState();
        }

        /// <summary>
        /// The flag is mirrored on the context-menu item for the file name, and the form repaints
        /// so the title change shows at once.
        /// </summary>
        private void TimeStampTitleToolStripMenuItem_Click(object sender, EventArgs e) {
            timeStampTitle = (!timeStampTitle);
            imageContextMenuDisplayFileName.Checked = timeStampTitle;
            setButtonState();
            this.Refresh();
        }

        internal void lineOnOffButton_Click(object sender, EventArgs e) {
            if (lineOnOff) {
                lineOnOff = false;
                toolBoxMenuLineOnOff.Checked = false;
            }
            else {
                lineOnOff = true;
                toolBoxMenuLineOnOff.Checked = true;
            }
            this.Refresh();
        }

        /// <summary>
        /// With no selected tab the flag is left alone, but the form still repaints. pageLinesOn is
        /// mirrored on the tool-box item named ColorBars.
        /// </summary>
        private void pageLinesButton_Click(object sender, EventArgs e) {
            if (tabControl.SelectedTab != null) {
                if (pageLinesOn) {
                    pageLinesOn = false;
                    toolBoxMenuColorBars.Checked = false;
                }
                else {
                    pageLinesOn = true;
                    toolBoxMenuColorBars.Checked = true;
                }
            }
            this.Refresh();
        }

        /// <summary>
        /// Cancel keeps the old colour; the form repaints either way.
        /// </summary>
        private void pageLineColorPicker_Click(object sender, EventArgs e) {
            if (colorDialog.ShowDialog() == DialogResult.OK)
                pageLineColor = colorDialog.Color;

            this.Refresh();
        }

        /// <summary>
        /// The tilt dialog is modal and owned by this form. Afterwards only the selected tab's
        /// picture box is redrawn.
        /// </summary>
        private void toolboxTiltButton_Click(object sender, EventArgs e) {
            if (tabControl.SelectedTab != null) {
                using (TiltLine tiltLine = new TiltLine(this)) {
                    tiltLine.ShowDialog(this);
                    // re-draw the imageviewer
                    GetPictureBox(tabControl.SelectedTab).Refresh();
                }
            }
        }

        /// <summary>
        /// After the RotateDefaults dialog closes, with any result, the stored defaults for three
        /// file kinds are read back into rotation codes: "none" 0, "Right" 1, "Left" 2, "180" 3.
        /// Spellings must match exactly. A null or unknown value keeps the current code. For
        /// example, CalDefault "Left" sets rotateCalFile to 2.
        /// </summary>
        private void toolStripMenuDefaultRotation_Click(object sender, EventArgs e) {
            using (RotateDefaults rotateDefaultControlBox = new RotateDefaults()) {
                rotateDefaultControlBox.ShowDialog();
            }
            string C4Default = reg.ReadProfileString("Settings", "C4Default", true);
            if (C4Default != null)
                switch (C4Default) {
                    case "none":
                        rotateC4File = 0;
                        break;
                    case "Right":
                        rotateC4File = 1;
                        break;
                    case "Left":
                        rotateC4File = 2;
                        break;
                    case "180":
                        rotateC4File = 3;
                        break;
                }
            string CALDefault = reg.ReadProfileString("Settings", "CalDefault", true);
            if (CALDefault != null)
                switch (CALDefault) {
                    case "none":
                        rotateCalFile = 0;
                        break;
                    case "Right":
                        rotateCalFile = 1;
                        break;
                    case "Left":
                        rotateCalFile = 2;
                        break;
                    case "180":
                        rotateCalFile = 3;
                        break;
                }
            string TIFDefault = reg.ReadProfileString("Settings", "TifDefault", true);
            if (TIFDefault != null)
                switch (TIFDefault) {
                    case "none":
                        rotateTifFile = 0;
                        break;
                    case "Right":
                        rotateTifFile = 1;
                        break;
                    case "Left":
                        rotateTifFile = 2;
                        break;
                    case "180":
                        rotateTifFile = 3;
                        break;
                }
        }

        /// <summary>
        /// Tests whether the current Windows identity belongs to the built-in Administrators role.
        /// Any exception gives false.
        /// </summary>
        internal static bool IsUserAdministrator() {
            //bool value to hold our return value
            bool isAdmin;
            try {
                //get the currently logged in user
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch {
                isAdmin = false;
            }
            return isAdmin;
        }

        /// <summary>
        /// Builds a font from three "Printer Settings" strings. The style goes through the
        /// FontStyle type converter, as in "Bold, Italic". The size goes through float.TryParse
        /// under the current culture, so "12.5" gives 12.5. A size that does not parse gives
        /// regular Arial 10. Any exception, such as a style string the converter rejects, also
        /// gives Arial 10.
        /// </summary>
        internal Font findFont() {
            string fontName, fontSize, fontStyle;

            try {
                fontName = reg.ReadProfileString("Printer Settings", "Font Name", false);
                fontSize = reg.ReadProfileString("Printer Settings", "Font Size", false);
                fontStyle = reg.ReadProfileString("Printer Settings", "Font Style", false);
                TypeConverter cvt = TypeDescriptor.GetConverter(typeof(FontStyle));
                FontStyle style = (FontStyle)cvt.ConvertFromString(fontStyle);
                float fSize = 10f;
                bool success = false;
                if (float.TryParse(fontSize, out fSize))
                    success = true;
                if (success)
                    return new Font(fontName, fSize, style);
                else
                    return new Font("Arial", 10.0f);
            }
            catch {
                return new Font("Arial", 10.0f);
            }
        }

        /// <summary>
        /// Looks for the tab showing the given file. Raster tabs are matched by exact,
        /// case-sensitive Filename. A txtfileinfo tab whose name matches ignoring case ends the
        /// search, setting tabPage and returning null.
        /// </summary>
        private Raster findRasterObj(string filename, ref TabPage tabPage) {
            TabPage tabToFind;
            txtfileinfo txtFileinfo;
            // Tabs are visited in tabControl.Controls order, and the first match of either kind
            // wins. When nothing matches, tabPage is left untouched and null is returned.
            foreach (Control obj in tabControl.Controls) {
                if (obj.GetType().Equals(typeof(TabPage))) {
                    tabToFind = (TabPage)obj;
                    if (tabToFind.Tag.GetType() != typeof(txtfileinfo)) {
                        if (tabToFind.Tag != null) {
                            Raster tagRC = (Raster)tabToFind.Tag;
                            if (tagRC.Filename.Equals(filename)) {
                                tabPage = (TabPage)obj;
                                return tagRC;
                            }
                        }
                    }
                    else {
                        txtFileinfo = (txtfileinfo)tabToFind.Tag;
                        if (txtFileinfo.tfileName.Equals(filename, StringComparison.OrdinalIgnoreCase)) {
                            tabPage = (TabPage)obj;
                            return null;
                        }
                    }
                }
            }
            return null;
        }

        private void checkTopTimer_Tick(object sender, System.EventArgs e) {
            IntPtr topWind = NativeMethods.GetForegroundWindow();
            // Polls the foreground window and records in isTopWindow whether it is this form. The
            // checks before each assignment only avoid rewriting an unchanged value.
            if (topWind != this.Handle) {
                if (isTopWindow)
                    isTopWindow = false;
            }
            else {
                if (!isTopWindow)
                    isTopWindow = true;
            }
        }

        /// <summary>
        /// Brings the image drop-down's check marks into line with the selected tab's Raster and
        /// the form-wide flags before the menu opens. With no selection, or a text tab (txtfileinfo
        /// tag), the marks stay as they were.
        /// </summary>
        private void toolStripDropDownCommand_DropDownOpening(object sender, System.EventArgs e) {
            TabPage selectedTabPage = tabControl.SelectedTab;
            if (selectedTabPage != null)
                if (selectedTabPage.Tag.GetType() != typeof(txtfileinfo)) {
                    Raster rasterObj = (Raster)selectedTabPage.Tag;
                    if (rasterObj != null) {
                        // The FlipHorizontal bit drives the items named VerticalFlip, and further
                        // down FlipVertical drives the items named HorizontalFlip.
                        if (((rasterObj.rotation.DisplayRotation & RotateState.RotationAngles.FlipHorizontal) > 0)) {
                            imageDropdownMenuVerticalFlip.Checked = true;
                            imageContextMenuVerticalFlip.Checked = true;
                        }
                        else {
                            imageDropdownMenuVerticalFlip.Checked = false;
                            imageContextMenuVerticalFlip.Checked = false;
                        }

                        if (((rasterObj.rotation.DisplayRotation & RotateState.RotationAngles.FlipVertical) > 0)) {
                            imageDropdownMenuHorizontalFlip.Checked = true;
                            imageContextMenuHorizontalFlip.Checked = true;
                        }
                        else {
                            imageDropdownMenuHorizontalFlip.Checked = false;
                            imageContextMenuHorizontalFlip.Checked = false;
                        }
                        if (rasterObj.InvertBitmap)
                            imageContextMenuInvert.Checked = true;
                        else
                            imageContextMenuInvert.Checked = false;

                        if (timeStampOn)
                            imageDropdownMenuTimeStamp.Checked = true;
                        else
                            imageDropdownMenuTimeStamp.Checked = false;

                        if (isInFenceMode)
                            imageDropdownMenuWindowArea.Checked = true;
                        else
                            imageDropdownMenuWindowArea.Checked = false;

                        if (timeStampTitle)
                            imageDropdownMenuDisplayFileName.Checked = true;
                        else
                            imageDropdownMenuDisplayFileName.Checked = false;

                        if (timeStampScale)
                            imageDropdownMenuScaleImage.Checked = true;
                        else
                            imageDropdownMenuScaleImage.Checked = false;

                        // A zoomMode other than these three values leaves both zoom checks as they
                        // were.
                        if (zoomMode == (int)ZOOM_MODE.ZOOMIN) {
                            imageDropdownMenuZoomIn.Checked = true;
                            imageDropdownMenuZoomOut.Checked = false;
                        }
                        else if (zoomMode == (int)ZOOM_MODE.ZOOMOUT) {
                            imageDropdownMenuZoomIn.Checked = false;
                            imageDropdownMenuZoomOut.Checked = true;
                        }
                        else if (zoomMode == (int)ZOOM_MODE.NONE) {
                            imageDropdownMenuZoomIn.Checked = false;
                            imageDropdownMenuZoomOut.Checked = false;
                        }
                    }
                }
        }

        private void OnfileDropDownCommand(object sender, System.EventArgs e) {
            if (AutoOrient)
                fileMenuAutoOrient.Checked = true;
            else
                fileMenuAutoOrient.Checked = false;
        }

        /// <summary>
        /// Whenever a tick finds the image drop-down open, it closes the help drop-down. The help
        /// items' MouseEnter handlers stop this timer and their MouseLeave handlers restart it, so
        /// the help menu is not closed while the pointer is on those items.
        /// </summary>
        private void rotateTimer_Tick(object sender, System.EventArgs e) {
            if (toolStripImageDropDownMenu.Visible)
                toolStripHelpDropDownMenu.HideDropDown();
        }

        private void toolBoxMenu_DropDownOpening(object sender, EventArgs e) {
            // Checked each time the menu opens, so the print font and print text items appear only
            // while the user is an administrator.
            if (IsUserAdministrator()) {
                toolBoxMenuPrintFont.Visible = true;
                toolBoxMenuPrintText.Visible = true;
            }
            else {
                toolBoxMenuPrintFont.Visible = false;
                toolBoxMenuPrintText.Visible = false;
            }

        }
        private void helpMenuHelp_MouseEnter(object sender, EventArgs e) {
            rotateTimer.Stop();
        }

        private void helpMenuAbout_MouseEnter(object sender, EventArgs e) {
            rotateTimer.Stop();
        }

        private void helpMenuHelp_MouseLeave(object sender, EventArgs e) {
            rotateTimer.Start();
        }

        private void helpMenuAbout_MouseLeave(object sender, EventArgs e) {
            rotateTimer.Start();
        }

        /// <summary>
        /// Reports another instance in either of two cases. The first is more than one process with
        /// this process's name. The second is a top-level window titled exactly "ImageView" that
        /// belongs to a different process id. An error while enumerating windows shows a message
        /// and the method returns false.
        /// </summary>
        private bool isOtherImageViewRunning() {
            int current_process_id = Process.GetCurrentProcess().Id;
            string name = Process.GetCurrentProcess().ProcessName;
            Process[] imageview_ar = Process.GetProcessesByName(name);
            if (imageview_ar.Length > 1)
                return true;
            try {
                EnumWindows wnds = new EnumWindows();
                if (wnds.GetWindows() != 0) {
                    uint processId = 0;
                    foreach (EnumWindowsItem wnd in wnds.Items) {
                        if (wnd.Text.Equals("ImageView")) {
                            NativeMethods.GetWindowThreadProcessId(wnd.Handle, out processId);
                            if ((int)processId != current_process_id)
                                return true;
                        }
                    }
                }
            }
            catch (Exception e) {
                MessageBox.Show("Error in isOtherImageViewRunning . " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Takes one file name handed over in the local "Command Line" section and adds it to
        /// copyFileNameList. Each call stops openFileTimer and restarts it at 3000 ms, so the group
        /// opens only after 3 s pass with no new name. id is written back to 0 after every read,
        /// with or without a name, and openFileTimer_Tick treats 0 as free.
        /// </summary>
        private void openFileRemote() {
            if (!stopRequest) {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                try {
                    openFileTimer.Stop();
                    string remoteFileName = reg.ReadLocalProfileString("Command Line", "Filename");
                    if (remoteFileName != null) {
                        remoteFileCount++;
                        copyFileNameList.Add(remoteFileName);
                        if (startOfNewGroup) {
                            if (firstInstanceOfGroup) {
                                // For the first instance's group, the start is 0 and a tab sort is
                                // requested. Otherwise the group starts at the current tab count,
                                // for example 5 when five tabs are already open.
                                StartOfRemoteFileGroup = 0;
                                tabSortNeeded = true;
                            }
                            else
                                StartOfRemoteFileGroup = tabControl.TabCount;
                            toolStripDropDownCancelButton.Text = "Cancel";
                            toolStripDropDownCancelButton.Visible = true;
                            startOfNewGroup = false;
                        }
                        groupProcessingInProgress = true;
                        if (firstOfGroup) {
                            firstOfAGroupTimer.Stop();
                            firstOfAGroupTimer.Enabled = false;
                            // While firstOfGroup is set, the displayed count is one higher, so
                            // remoteFileCount 3 shows 4.
                            StatusText.Text = "Start of Group load. File count = " + (remoteFileCount + 1);
                        }
                        else
                            StatusText.Text = "Start of Group load. File count = " + remoteFileCount;
                        statusStrip.Refresh();
                        openFileTimer.Interval = 3000;
                        openFileTimer.Start();
                    }
                    reg.WriteLocalProfileInt("Command Line", "id", 0);
                }
                catch (Exception e) {
                    MessageBox.Show("Error in open File Remote. " + e.Message);
                }
            } // end if (!stopRequest)
            else // if (stopRequest)
            {
                // Stop handling runs once per stop request. StartOfStopRequest is cleared here and
                // set again only when openFileTimer_Tick finishes a stop. Pending names are
                // dropped, and id becomes 3333333, which the tick treats like 0.
                if (StartOfStopRequest) {
                    StatusText.Text = "Stopping Group load.";
                    statusStrip.Refresh();
                    copyFileNameList.Clear();
                    remoteFileCount = 0;
                    StartOfStopRequest = false;
                    openFileTimer.Interval = 2000;
                    openFileTimer.Start();
                    reg.WriteLocalProfileInt("Command Line", "id", 3333333);
                }
            }
        }

        private void openFileTimer_Tick(object sender, System.EventArgs e) {
            // this timer is to process remote files sent via the registry key
            // every other file is checked every x milliseconds
            try {
                openFileTimer.Stop();
                if (!stopRequest) {
                    // id 0 or 3333333 means no instance holds the hand-off. Any other value means
                    // busy, and the tick retries after 1 s.
                    int id = reg.ReadLocalProfileInt("Command Line", "id", 0);
                    switch (id) {
                        case 0:
                        case 3333333: // other imageview clessed before an id could be set
							// To claim the hand-off, the tick writes 99999, waits 30 ms and reads
							// id again. If it still reads 99999, no other instance overwrote it in
							// that time and this one goes on; otherwise it retries after 1 s.
							reg.WriteLocalProfileInt("Command Line", "id", 99999);
                            Thread.Sleep(30);
                            // read again to see if the other imageview has bumped the value
                            // meaning this is the only imageview application left to process
                            // files. Cannot wait forever here!
                            id = reg.ReadLocalProfileInt("Command Line", "id", 0);
                            if (id == 99999) {
                                // While another instance is running, this one yields. It releases
                                // id to 0 and checks again in 2 s, keeping the names it has
                                // collected.
                                if (isOtherImageViewRunning() && !stopRequest) {
                                    openFileTimer.Interval = 2000;
                                    openFileTimer.Start();
                                    reg.WriteLocalProfileInt("Command Line", "id", 0);
                                    return;
                                }
                                // Names pass through Sort.SortString and then SheetSort.SortString
                                // before opening. The list is cleared so that names arriving later
                                // form a new batch.
                                string[] tfileList = SheetSort.SortString(Pelvobex.Imager.Sort.SortString(copyFileNameList.ToArray()));
                                copyFileNameList.Clear();
                                remoteGroupFileOpen = true;  // tell other functions not to render this tab file
                                try {
                                    ParseCommandLine(tfileList);
                                }
                                catch { }
                                // check again if another imageview might have started up
                                if (isOtherImageViewRunning()) {
                                    // At this point the files are already open. A sort is left
                                    // pending, the next check comes after 20 s and id is released.
                                    // On this path remoteGroupFileOpen and the group counters are
                                    // not reset.
                                    tabSortNeeded = true;
                                    openFileTimer.Interval = 20000;
                                    openFileTimer.Start();
                                    reg.WriteLocalProfileInt("Command Line", "id", 0);
                                    return;
                                }
                                // Tabs are sorted only when a sort is pending and autoTabsort is
                                // on; the pending flag is cleared either way.
                                if (tabSortNeeded && autoTabsort) {
                                    tabSort();
                                    tabSortNeeded = false;
                                }
                                else
                                    tabSortNeeded = false;

                                remoteGroupFileOpen = false; // display any txt or tif files not displayed while processing (2 files processing in callback)
                                // On this path the group state is reset, but the timer is not
                                // restarted. It stays stopped until openFileRemote starts it for
                                // the next name.
                                remoteFileCount = 0;
                                groupProcessingInProgress = false;
                                stopRequest = false;
                                if (firstOfGroup) {
                                    firstOfGroup = false;
                                    firstOfAGroupTimer.Stop();
                                    firstOfAGroupTimer.Enabled = false;
                                }
                                this.Cursor = System.Windows.Forms.Cursors.Default;
                                setButtonState();
                                reg.WriteLocalProfileInt("Command Line", "id", 0);
                            }
                            else {
                                // Another instance overwrote the 99999 claim within the 30 ms, so
                                // this tick backs off and tries again in 1 s.
                                openFileTimer.Interval = 1000;
                                openFileTimer.Start();
                            }
                            break;
                        default: // other file
                            openFileTimer.Interval = 1000;
                            openFileTimer.Start();
                            break;
                    }// end switch
                } // end if (!stopRequest)
                else // Stop requested
                {
                    // While another instance is running, id stays at 3333333 (free) and the check
                    // repeats every 3 s. Once this instance is alone, it clears stopRequest,
                    // resets the group state and sets StartOfStopRequest again for the next stop.
                    // The timer is left stopped.
                    if (isOtherImageViewRunning()) // other instances of ImageView are running so don't stop
                    {
                        openFileTimer.Interval = 3000;
                        openFileTimer.Start();
                        reg.WriteLocalProfileInt("Command Line", "id", 3333333);
                    }
                    else // Stop this ImageView
                    {
                        stopRequest = false;
                        StartOfStopRequest = true;
                        remoteGroupFileOpen = false;
                        remoteFileCount = 0;
                        groupProcessingInProgress = false;
                        this.Cursor = System.Windows.Forms.Cursors.Default;
                        reg.WriteLocalProfileInt("Command Line", "id", 0);
                        setButtonState();
                    }
                }
            }
            catch (Exception ex) {
                MessageBox.Show("Error in openFileTimer_Tick. " + ex.Message);
            }
        }
    }
}
