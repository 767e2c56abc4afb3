/*
 * Prints the image or text file shown in the ImageView form's selected tab as a PrintDocument. The
 * constructor reads the selected tab and the saved printer, paper and orientation choices.
 * OnBeginPrint may re-orient the page for raster images. OnPrintPage then draws either a scaled
 * raster or LEAD image, or paginated text lines, followed by optional timestamp, title, security
 * and extra text. The state carried between pages is the open text reader, the page counter and
 * the band reserved above the image, and the form's display flags decide which overlays appear.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace Pelvobex.Imager {
    /// <summary>
    /// A utility class used to print an images. Optionally the name of the document being
    /// printed can be shown. If no extra information is required more than one image can be printed
    /// per page.
    /// </summary>
    /// 
    [ComVisible(false)]
    class PrintEngine : PrintDocument {
        /// <summary>
        /// Stays null for text-file tabs; OnPrintPage uses that null to choose text printing over
        /// image printing.
        /// </summary>
        Raster rasterObj;
        ImageView form;
        /// <summary>
        /// Holds the bitmap actually handed to Graphics.DrawImage, produced by DrawRasterImage or
        /// DrawLeadImage for each page.
        /// </summary>
        Image imageToPrint;
        /// <summary>
        /// Taken from the tab's tool tip text, and opened by formatTextFile as the path of the text
        /// file to print.
        /// </summary>
        string fileName;
        Font printFont;
        /// <summary>
        /// Opened on the first text page and kept open across pages so each page continues reading
        /// where the last one stopped.
        /// </summary>
        StreamReader streamToPrint;
        System.Windows.Forms.TabPage tabpage;
        Image currentView;

        /// <summary>
        /// Counts printed text pages for the page footer, incremented once per formatTextFile call.
        /// </summary>
        int pageNumber;
        /// <summary>
        /// Height of the band kept free above the image for the timestamp line; zero unless the
        /// form's timeStampScale is set.
        /// </summary>
        int scaleOffset;
        ExtraPrintText printText;

        /// <summary>
        /// Only DrawLeadImage reads this; DrawRasterImage always scales to fit.
        /// </summary>
        bool fitPrintImage;
        internal bool FitPrintImage {
            set { fitPrintImage = value; }
        }

        public PrintEngine() : base() {
        }

        internal PrintEngine(ImageView form) : this() {
            this.form = form;

            // Get a data format used to define the text
            printFont = form.findFont();

            printText = new ExtraPrintText();

            PictureBox pb = null;
            TabPage tp = form.tabControl.SelectedTab;
            if (tp != null) {
                // A txtfileinfo tag marks a text tab, and any other tag is cast to Raster.
                if (tp.Tag.GetType() != typeof(txtfileinfo)) {
                    rasterObj = (Raster)tp.Tag;
                    if (rasterObj != null) {
                        // The image shown in the tab's PictureBox is preferred, and otherwise the
                        // LEAD viewer's image is converted to a GDI+ image.
                        pb = ImageView.GetPictureBox(tp);
                        if (pb != null)
                            currentView = pb.Image;
                        else {
                            LeadRaster leadRaster = (LeadRaster)rasterObj;
                            Leadtools.IRasterImage img = leadRaster.Viewer.Image;
                            currentView = img.ConvertToGdiPlusImage();
                        }

                        if (form.AutoOrient) {
                            // Toggles orientation when the image's long side disagrees with the
                            // page: ppl below numberOfLines means a tall image, which needs
                            // portrait, and a wider one needs landscape. With equal values neither
                            // test holds and nothing changes.
                            if ((rasterObj.ppl < rasterObj.numberOfLines && PrinterSettings.DefaultPageSettings.Landscape) ||
                              (rasterObj.ppl > rasterObj.numberOfLines && !PrinterSettings.DefaultPageSettings.Landscape)) {
                                if (PrinterSettings.DefaultPageSettings.Landscape)
                                    PrinterSettings.DefaultPageSettings.Landscape = false;
                                else
                                    PrinterSettings.DefaultPageSettings.Landscape = true;
                            }
                        }
                    }
                }
                fileName = tp.ToolTipText;
                tabpage = tp;
            }

            // A fresh PrinterSettings replaces the current one. The printer read below is applied
            // to this new object, the paper and orientation to the document's page settings.
            PrinterSettings = new PrinterSettings();

            // get the user default printer
            using (ImageViewRegistry reg = new ImageViewRegistry()) {
                // An empty or missing stored name keeps the printer that the fresh PrinterSettings
                // already names.
                string name = reg.ReadProfileString("Printer Settings", "Last Printer", !reg.IsAdmin);
                if (!string.IsNullOrEmpty(name))
                    PrinterSettings.PrinterName = name;

                // get the user default papersize
                string displayName = reg.ReadProfileString("Printer Settings", "Paper Name", true);
                if (!string.IsNullOrEmpty(displayName)) {
                    PrinterSettings.PaperSizeCollection paperSizes = PrinterSettings.PaperSizes;
                    // Compared by exact paper name, and if several sizes match, the last one in
                    // the collection is applied.
                    for (int i = 0; i < paperSizes.Count; i++) {
                        if (paperSizes[i].PaperName.Equals(displayName))
                            DefaultPageSettings.PaperSize = paperSizes[i];
                    }
                }

                // The default of 2 reads as false for all three settings, so only a stored 1 turns
                // landscape, auto orientation or fitting on.
                DefaultPageSettings.Landscape = 1 == reg.ReadProfileInt("Printer Settings", "Orientation", 2, true);
                form.AutoOrient = 1 == reg.ReadProfileInt("Printer Settings", "AutoOrientation", 2, true);
                fitPrintImage = 1 == reg.ReadProfileInt("Printer Settings", "FitPrintImage", 2, true);
            }
        }

        /// <summary>
        /// Handler when the document printing has started.
        /// </summary>
        /// <param name="e">PrintEventArgs for this event.</param>
        /// <returns>None</returns>
        protected override void OnBeginPrint(PrintEventArgs e) {
            // Text tabs have no rasterObj, so they keep the orientation read from the registry.
            if (rasterObj != null && form.AutoOrient)
                OrientDrawing();
        }

        protected override void OnEndPrint(PrintEventArgs e) {
            // Drops the reference to the view image after the job, so a later job on the same
            // engine picks it up again from the tab page.
            if (currentView != null)
                currentView = null;
        }

        /// <summary>
        /// Handler when a page is being printed.
        /// Draws the graphics and text to be printed on the page.
        /// </summary>
        /// <param name="e">PrintPageEventArgs parameters for this event..</param>
        /// <returns>None</returns>
        protected override void OnPrintPage(PrintPageEventArgs e) {
            if (e == null)
                return;

            if (e.Graphics == null)
                return;

            // Both strings stay empty when NoExtraText is set, and the final block then draws
            // nothing.
            string timeText = string.Empty;
            string extraText = string.Empty;

            if (false == printText.NoExtraText) {
                extraText = printText.ExtraText2;
                if (printText.TimeStamp) {
                    StringBuilder text = new StringBuilder();
                    DateTime dt = DateTime.Now;
                    text.AppendFormat("{0:MMMM d, yyyy h:mm tt}", dt);
                    timeText = text.ToString();
                }
                else {
                    // With neither a timestamp nor two-line text, only ExtraText2 is printed.
                    if (printText.TwoLineText)
                        timeText = printText.ExtraText1;
                    else
                        timeText = "";
                }
            }

            // Example: a font 14 units high gives a 19-unit band, which moves the image down and
            // is subtracted from the available height below.
            if (form.timeStampScale)
                scaleOffset = (int)(printFont.GetHeight(e.Graphics) + 5);

            // Calculate the margins and convert to a rectangle.
            RectangleF area = e.PageSettings.PrintableArea;
            if (area.IsEmpty)   // Mono leaves it empty: the whole page
                area.Size = e.PageBounds.Size;
            float width = area.Width;
            float height = area.Height - scaleOffset;

            if (rasterObj != null) {
                if (currentView == null) {  // happens when printing from explorer
                    // if still null lets go try and get it from the TabPage control
                    PictureBox pb = null;
                    if (tabpage != null) {
                        foreach (Object c in tabpage.Controls) {
                            // The test matches the exact PictureBox type only, and if several
                            // controls match, the last one wins.
                            if (c.GetType().Equals(typeof(PictureBox))) {
                                pb = (PictureBox)c;
                                currentView = pb.Image;
                            }
                        }
                    }
                }

                // Both draw methods shrink width and height by ref to the drawn image size when
                // they fit it, and the security text below is placed from those values.
                if (!rasterObj.IsLead)
                    DrawRasterImage(e, ref width, ref height);
                else
                    DrawLeadImage(e, ref width, ref height);

                StringBuilder text = new StringBuilder();
                // The header is drawn at the hard margin corner, in the band that scaleOffset
                // keeps free above the image.
                PointF pt = new PointF(e.PageSettings.HardMarginX, e.PageSettings.HardMarginY);
                if (form.timeStampOn) {
                    DateTime dt = DateTime.Now;
                    text.AppendFormat("{0:MMMM d, yyyy h:mm tt}", dt);
                }
                if (form.timeStampTitle) {
                    text.Append("  ");
                    text.Append("[ ");
                    text.Append(DocumentName);
                    text.Append(" ]");
                }
                if (form.timeStampOn || form.timeStampTitle) {
                    e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                    if (PrinterSettings.SupportsColor)
                        e.Graphics.DrawString(text.ToString(), printFont, Brushes.Red, pt);
                    else
                        e.Graphics.DrawString(text.ToString(), printFont, Brushes.Black, pt);
                }
            }
            else {
                // Reached for text tabs, where the constructor left rasterObj null.
                formatTextFile(e);
            }

            // Skipped when timeStampTitle is on, because the header then already carries the
            // document name.
            if (form.bDisplayTitleText && !form.timeStampTitle)
                e.Graphics.DrawString(" [ " + tabpage.Name + " ]", printFont, Brushes.Red, 0, 90);

            // this is text that we have added to the image other then time or title.
            if (form.bDisplayText)
                e.Graphics.DrawString(form.displayText.ToString(), printFont, Brushes.Red, form.displayPoint);

            // Right-bottom anchored. Example: width 800, height 900 and a 100 by 20 text size put
            // it at x 670, y 840.
            if (form.bDisplaySecurityText) {
                Size size = TextRenderer.MeasureText(form.displayText, printFont);
                e.Graphics.DrawString(form.displayText.ToString(), printFont, Brushes.Red,
                  width - (size.Width + 30), height - (size.Height + 40));
            }

            if (false == printText.NoExtraText) {
                Size sz;
                if (!string.IsNullOrEmpty(timeText))
                    sz = TextRenderer.MeasureText(timeText, printFont);
                else
                    sz = TextRenderer.MeasureText(extraText, printFont);
                // For BOTTOM, positions count upward from the page bottom and the extra line sits
                // one line above the time line. Otherwise they count down from ExtraTextPos, with
                // the extra line one line below the time line.
                if (printText.ExtraTextOrigin.Equals("BOTTOM")) {
                    // Example: page height 1100, ExtraTextPos.Y 50 and line height 20 put the time
                    // at y 1030 and the extra line at 1010.
                    if (!string.IsNullOrEmpty(timeText))
                        e.Graphics.DrawString(timeText, printFont, Brushes.Red, (float)printText.ExtraTextPos.X,
                          (float)(e.PageBounds.Height - (printText.ExtraTextPos.Y + sz.Height)));
                    e.Graphics.DrawString(extraText, printFont, Brushes.Red, (float)printText.ExtraTextPos.X,
                      (float)(e.PageBounds.Height - (printText.ExtraTextPos.Y + (sz.Height * 2))));
                }
                else {
                    // Example: ExtraTextPos.Y 50 and line height 20 put the time at y 90 and the
                    // extra line at y 110, leaving two line heights below the origin empty.
                    if (!string.IsNullOrEmpty(timeText))
                        e.Graphics.DrawString(timeText, printFont, Brushes.Red, (float)printText.ExtraTextPos.X,
                          (float)(printText.ExtraTextPos.Y + (sz.Height * 2)));
                    e.Graphics.DrawString(extraText, printFont, Brushes.Red, (float)printText.ExtraTextPos.X,
                      (float)(printText.ExtraTextPos.Y + (sz.Height * 3)));
                }
            }
        }

        private void formatTextFile(PrintPageEventArgs e) {
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

            // Opened only on the first page of the job; later pages reuse the reader positioned
            // after the last printed line.
            if (streamToPrint == null)
                streamToPrint = new StreamReader (fileName);

            // The number of lines that fit into vertical space on a page.
            float linesPerPage = 0.0F;
            // The vertical position on the page that the next line will be printed.
            float verticalPosition = 0.0F;
            // The current line number.
            int lineNumber = 0;
            // The line of text.
            string line = null;

            // Margins with a Left, Top, Right and Bottom member.
            float leftMargin = e.MarginBounds.Left;
            float topMargin = e.MarginBounds.Top;

            // The number of lines that fit onto a page.
            linesPerPage = e.MarginBounds.Height / printFont.GetHeight(e.Graphics);

            // Tabs with image index 1 get a header line. The page shrinks by two slots and the
            // body also starts two slots down, so with 50 slots the body fills slots 2 through 47.
            if (tabpage.ImageIndex == 1) {
                linesPerPage = linesPerPage - 2;
                lineNumber = lineNumber + 2;
                StringBuilder text = new StringBuilder();
                if (form.timeStampOn) {
                    DateTime dt = DateTime.Now;
                    text.AppendFormat("{0:MMMM d, yyyy h:mm tt}", dt);
                }
                if (form.timeStampTitle) {
                    text.Append("  ");
                    text.Append("[ ");
                    text.Append(DocumentName);
                    text.Append(" ]");
                }
                if (form.timeStampOn || form.timeStampTitle) {
                    PointF pt = new PointF(leftMargin, (float)e.MarginBounds.Top);
                    if (PrinterSettings.SupportsColor)
                        e.Graphics.DrawString(text.ToString(), printFont, Brushes.Red, pt);
                    else
                        e.Graphics.DrawString(text.ToString(), printFont, Brushes.Black, pt);
                }
            }

            // The slot check comes before ReadLine, so no line is read and then dropped when the
            // page is full.
            while (lineNumber < linesPerPage && ((line = streamToPrint.ReadLine()) != null)) {
                Size textSize = TextRenderer.MeasureText(line, printFont);
                // A line wider than the margins is drawn into a rectangle so it wraps, and it uses
                // two line slots whatever number of rows it wraps into.
                if (textSize.Width > e.MarginBounds.Width) {
                    verticalPosition = topMargin + (lineNumber * printFont.GetHeight(e.Graphics));
                    Rectangle printRect = new Rectangle((int)leftMargin,
                        (int)verticalPosition,
                        e.MarginBounds.Width,
                        e.MarginBounds.Height - (int)verticalPosition);

                    // Print the line.
                    e.Graphics.DrawString(line, printFont, Brushes.Black, printRect);
                    lineNumber = lineNumber + 2;
                }
                else {
                    StringFormat alignment = new StringFormat();

                    try {
                        verticalPosition = topMargin + (lineNumber * printFont.GetHeight(e.Graphics));
                        e.Graphics.DrawString(line, printFont, Brushes.Black, leftMargin, verticalPosition, alignment);
                        lineNumber++;
                    }
                    finally {
                        if (alignment != null)
                            alignment.Dispose();
                    }
                }
            }

            // The footer sits at the bottom margin, right-aligned 50 units in from the right
            // margin.
            PointF pf = new PointF(leftMargin, (float)e.MarginBounds.Bottom);
            pageNumber = pageNumber + 1;
            Size sz = TextRenderer.MeasureText("page " + pageNumber.ToString(CultureInfo.InvariantCulture.NumberFormat), printFont);
            pf.X = (float)(e.MarginBounds.Right - sz.Width - 50);
            e.Graphics.DrawString("page " + pageNumber.ToString(), printFont, Brushes.Black, pf);

            // A non-null line means the loop stopped because the page was full rather than because
            // the file ended.
            if (line != null) {
                e.HasMorePages = true;
                return;
            }
            e.HasMorePages = false;
            // Closing and clearing the reader lets the next print job reopen the file from its
            // start.
            streamToPrint.Close();
            streamToPrint = null;
        }

        private void DrawRasterImage(PrintPageEventArgs e, ref float width, ref float height) {
            float h, w;
            // In landscape the image height is compared with the page width and its width with the
            // page height.
            if (e.PageSettings.Landscape) {
                w = width / currentView.Height;
                h = height / currentView.Width;
            }
            else {
                h = height / currentView.Height;
                w = width / currentView.Width;
            }

            // The smaller ratio keeps the aspect. Example: an area of 800 by 1000 and an image
            // 2000 wide by 4000 high give 0.4 and 0.25, so the image prints at 500 by 1000.
            float smallest = Math.Min(h, w);
            height = currentView.Height * smallest;
            width = currentView.Width * smallest;

            // Outside zoom mode, the raster data is rescaled to the target size; in zoom mode, the
            // view image is scaled by DrawImage instead.
            if (!rasterObj.ZoomMode)
                imageToPrint = rasterObj.scaleRleData((int)width, (int)height, true);
            else
                imageToPrint = currentView;

            e.Graphics.DrawImage(imageToPrint,
              e.PageSettings.HardMarginX,
              e.PageSettings.HardMarginY + scaleOffset,
              width, height);
        }

        private void DrawLeadImage(PrintPageEventArgs e, ref float width, ref float height) {
            // use the sister object LeadRaster to get to the Image object.
            LeadRaster leadRaster = (LeadRaster)rasterObj;
            Leadtools.IRasterImage img = leadRaster.Viewer.Image;

            // use this gdi+ wrapper to produce the correct image to print
            imageToPrint = img.ConvertToGdiPlusImage();

            float w = 0f, h = 0f;
            // The fit branch uses the same minimum-ratio scaling as DrawRasterImage.
            if (fitPrintImage) {
                // these height and width take into account any rotation
                if (e.PageSettings.Landscape) {
                    h = width / img.Height;
                    w = height / img.Width;
                }
                else {
                    h = height / img.Height;
                    w = width / img.Width;
                }

                float smallest = Math.Min(h, w);
                height = img.Height * smallest;
                width = img.Width * smallest;
                e.Graphics.DrawImage(imageToPrint,
                  e.PageSettings.HardMarginX,
                  e.PageSettings.HardMarginY + scaleOffset,
                  width, height);
            }
            else
                e.Graphics.DrawImage(imageToPrint,
                  e.PageSettings.HardMarginX,
                  e.PageSettings.HardMarginY + scaleOffset);
        }

        private void OrientDrawing() {
            // Portrait is chosen when the printed image is taller than wide: a wide image whose
            // data is rotated, or a tall one whose data is not. Every other case, including equal
            // ppl and numberOfLines, prints landscape.
            if ((rasterObj.ppl > rasterObj.numberOfLines && rasterObj.rotation.DataRotated) ||
              (rasterObj.ppl < rasterObj.numberOfLines && !rasterObj.rotation.DataRotated))
                DefaultPageSettings.Landscape = false;
            else
                DefaultPageSettings.Landscape = true;
        }
    }
}
