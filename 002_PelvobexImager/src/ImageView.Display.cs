/*
 * Handles the on-screen side of the image viewer form: click and wheel zooming, scrolling, overlay
 * painting, refresh on resize and tab switch, and keeping menu, context menu and toolbar check
 * states in step. A tab page's Tag picks how it is treated. A LeadRaster Tag gets a LEADTOOLS
 * RasterImageViewer. Any other Raster is drawn into a PictureBox from scaleRleData. A txtfileinfo
 * Tag is a text page. Behaviour is steered by form fields such as zoomMode, isInFenceMode,
 * lineOnOff and the timestamp flags. A resize marks picture pages Dirty: the selected page is
 * redrawn at once and the others only when next selected.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO.Compression;
using System.Text;
using Leadtools;
using Leadtools.WinForms;
using Leadtools.Codecs;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using Leadtools.ImageProcessing.Effects;

namespace Pelvobex.Imager
{
    public partial class ImageView : Form
    {
        /// <summary>
        /// Handles a click on a LEADTOOLS viewer page. A right click opens the image context menu;
        /// other buttons zoom around the middle of the visible image. Pages whose Tag is not
        /// exactly a LeadRaster are ignored. In fence mode with no zoom mode set, a non-right click
        /// does nothing here.
        /// </summary>
        private void Lead_mouse_down(object sender, EventArgs e)
        {
            // The handler is declared with EventArgs, so this cast relies on the event always
            // delivering MouseEventArgs.
            MouseEventArgs mouseArgs = (MouseEventArgs)e;
            TabPage tabpage = tabControl.SelectedTab;
            // The exact type test means only LeadRaster pages take this path, not other Raster
            // pages.
            if (tabpage != null && tabpage.Tag.GetType() == typeof(LeadRaster))
            {
                LeadRaster CurrentRasterLeadObj = (LeadRaster)tabpage.Tag;
                RasterImageViewer viewer = CurrentRasterLeadObj.Viewer;
                if (mouseArgs.Button != MouseButtons.Right)
                {
                    if (!isInFenceMode && zoomMode == (int)ZOOM_MODE.NONE)
                    {
                        // The visible part of the image is where the image's on-screen rectangle
                        // overlaps the viewer's client area; its middle is the point kept still
                        // across the zoom. Halves use integer division, so a 301-pixel-wide area
                        // centres at Left + 150.
                        Rectangle viewRect = Rectangle.Intersect(viewer.PhysicalViewRectangle, viewer.ClientRectangle);
                        PointF center = new PointF(viewRect.Left + viewRect.Width / 2, viewRect.Top + viewRect.Height / 2);
                        Transformer transformer = new Transformer(viewer.Transform);
                        // The centre is converted to image (logical) coordinates before the scale
                        // changes, because the physical position of the same image point moves
                        // when ScaleFactor changes.
                        center = transformer.PointToLogical(center);
                        viewer.SizeMode = RasterViewerSizeMode.Normal;
                        // Switches to Normal size mode and sets a fixed scale of displayScale +
                        // 1/fileScale − 1, computed as double and cast to float. With displayScale
                        // 2 and fileScale 1 it is 2 + 1 − 1 = 2; with fileScale 4 it is 2 + 0.25 −
                        // 1 = 1.25.
                        viewer.ScaleFactor = (float)((float)displayScale + 1d / fileScale) - 1f;
                        // A new Transformer is built from the updated Transform; the old one would
                        // map the centre back with the previous scale.
                        transformer = new Transformer(viewer.Transform);
                        center = transformer.PointToPhysical(center);
                        // Centring on the rounded physical position of the saved logical point
                        // keeps the same image content in the middle of the view after rescaling.
                        viewer.CenterAtPoint(Point.Round(center));
                        viewer.Update();
                        toolStripButtonZoomOut.Enabled = true;
                        return;
                    }
                    // Any zoomMode whose int value is above NONE reaches this step-zoom path.
                    // ZOOMIN multiplies the scale by 1.2 and every other value divides by 1.2.
                    if (zoomMode > (int)ZOOM_MODE.NONE)
                    {
                        toolStripButtonZoomOut.Enabled = true;
                        Rectangle viewRect = Rectangle.Intersect(viewer.PhysicalViewRectangle, viewer.ClientRectangle);
                        PointF center = new PointF(viewRect.Left + viewRect.Width / 2, viewRect.Top + viewRect.Height / 2);
                        Transformer transformer = new Transformer(viewer.Transform);
                        center = transformer.PointToLogical(center);
                        // The step is taken from the viewer's current ScaleFactor, so successive
                        // clicks compound.
                        float scaleFactor = viewer.ScaleFactor;
                        if (zoomMode == (int)ZOOM_MODE.ZOOMIN)
                        {
                            scaleFactor *= 1.2f;
                        }
                        else
                        {
                            scaleFactor /= 1.2f;
                        }
                        // The result is clamped to _minimumScaleFactor.._maximumScaleFactor. From
                        // 1.0, two zoom-in clicks give 1.2 and then 1.44. A product past a bound
                        // is pulled back to that bound.
                        scaleFactor = Math.Max(_minimumScaleFactor, Math.Min(_maximumScaleFactor, scaleFactor));
                        // At a bound the clamped value equals the current one, so the viewer is
                        // neither rescaled nor recentred; Update still runs.
                        if (viewer.ScaleFactor != scaleFactor)
                        {
                            viewer.ScaleFactor = scaleFactor;
                            transformer = new Transformer(viewer.Transform);
                            center = transformer.PointToPhysical(center);
                            viewer.CenterAtPoint(Point.Round(center));
                        }
                        viewer.Update();
                        return;
                    }
                }
                else
                {
                    // A right click only opens the context menu. It appears at the click position
                    // relative to the control that raised the event, whatever the zoom or fence
                    // mode.
                    ImageContextMenu.Show((Control)sender, mouseArgs.X, mouseArgs.Y);
                }
            }
        }
        
        /// <summary>
        /// Draws a dashed XOR frame between two corners given in tab-page client coordinates.
        /// ControlPaint.DrawReversibleFrame inverts screen pixels, so a second call with the same
        /// points erases the frame. Callers must pair their calls to leave no marks.
        /// </summary>
        static void imageViewDrawReversibleRectangle(Point p1, Point p2, TabPage tabpage)
        {
            Rectangle rect = new Rectangle(default(Point), default(Size));
            // Convert the points to screen coordinates
            p1 = tabpage.PointToScreen(p1);
            p2 = tabpage.PointToScreen(p2);

            // The corners may come in any order: the smaller coordinate becomes the origin and the
            // difference the size. Dragging from (50,80) to (10,20) gives X 10, Y 20, width 40 and
            // height 60.
            if (p1.X < p2.X)
            {
                rect.X = p1.X;
                rect.Width = p2.X - p1.X;
            }
            else
            {
                rect.X = p2.X;
                rect.Width = p1.X - p2.X;
            }
            if (p1.Y < p2.Y)
            {
                rect.Y = p1.Y;
                rect.Height = p2.Y - p1.Y;
            }
            else
            {
                rect.Y = p2.Y;
                rect.Height = p1.Y - p2.Y;
            }
            ControlPaint.DrawReversibleFrame(rect, Color.Black, FrameStyle.Dashed);
        }

        /// <summary>
        /// Config scroolbars when we get a mouse wheel 
        /// event while viewing a scaled image...
        /// we scroll the image usingh the scroolbar
        /// using e.delta as the value to inc\dec
        /// the location of the scrool bar.
        /// Then the new location is set in Raster.CurrentPoint
        /// </summary>
        private void mouseWheel_Click(object sender, MouseEventArgs e)
        {
            TabPage tabpage;
            PictureBox pictureBox;
            Raster CurrentRasterObj;

            tabpage = tabControl.SelectedTab;

            // Only picture-box image pages are handled; text pages and LEADTOOLS pages are
            // skipped.
            if (tabpage != null && tabpage.Tag.GetType() != typeof(txtfileinfo) &&
                tabpage.Tag.GetType() != typeof(LeadRaster))
            {
                // Any non-text, non-LeadRaster Tag is cast to Raster, so picture pages must carry
                // a Raster.
                CurrentRasterObj = (Raster)tabpage.Tag;
                if (CurrentRasterObj != null)
                {
                    pictureBox = GetPictureBox(tabpage);
                    // In zoom mode with the page line off, the wheel scrolls the image. Otherwise,
                    // if the page line is on, the wheel moves the line.
                    if (CurrentRasterObj.ZoomMode == true && lineOnOff == false)
                    {
                        // The scroll bars are children of the picture box. The loop keeps the last
                        // control of each exact type, and nothing scrolls unless both bars exist.
                        IEnumerator ienum = pictureBox.Controls.GetEnumerator();
                        VScrollBar vScrollBar = null;
                        HScrollBar hScrollBar = null;
                        while (ienum.MoveNext())
                        {
                            object obj = ienum.Current;
                            if (obj.GetType().Equals(typeof(VScrollBar)))
                            {
                                vScrollBar = (VScrollBar)ienum.Current;
                            }
                            if (obj.GetType().Equals(typeof(HScrollBar)))
                            {
                                hScrollBar = (HScrollBar)ienum.Current;
                            }
                        }
                        if (hScrollBar != null && vScrollBar != null)
                        {
                            // The step scales with the system wheel setting: a 120-unit notch with
                            // 3 scroll lines gives 120 × 3 / 10 = 36. The absolute value is taken
                            // so that only the sign of Delta picks the direction.
                            int delta = Math.Abs(e.Delta) * SystemInformation.MouseWheelScrollLines / 10;

                            // CurrentPoint is copied, adjusted by the same delta as the bar, and
                            // written back only after the bar has moved.
                            Point p = CurrentRasterObj.CurrentPoint;
                            try
                            {
                                // A positive Delta lowers the vertical bar value. If the step
                                // would reach or pass Minimum or Maximum, the bar stays put and
                                // delta becomes 0, so CurrentPoint does not move either. With
                                // Value 20, Minimum 0 and delta 36, nothing scrolls.
                                if (e.Delta > 0)
                                {
                                    if (vScrollBar.Value - delta > vScrollBar.Minimum)
                                    {
                                        vScrollBar.Value -= delta;
                                    }
                                    else {
                                        delta = 0;
                                    }
                                }
                                else
                                {
                                    if (vScrollBar.Value + delta < vScrollBar.Maximum)
                                    {
                                        vScrollBar.Value += delta;
                                    }
                                    else
                                    {
                                        delta = 0;
                                    }
                                }
                                // When the raster data is rotated, the vertical bar drives
                                // CurrentPoint.X instead of Y, with the opposite sign: a positive
                                // Delta adds to X but subtracts from Y.
                                if (CurrentRasterObj.rotation.DataRotated)
                                {
                                    if (e.Delta > 0)
                                    {
                                        p.X += delta;
                                    }
                                    else
                                    {
                                        p.X -= delta;
                                    }
                                }
                                else
                                {
                                    if (e.Delta > 0)
                                    {
                                        p.Y -= delta;
                                    }
                                    else
                                    {
                                        p.Y += delta;
                                    }
                                }
                            }
                            catch (Exception excep)
                            {
                                // Any exception raised while moving the bar is reported. The
                                // redraw below still runs with p as computed before the exception.
                                MessageBox.Show("Error in processing vScroolbar setup.  " +
                                    excep.Message, "Format Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            // The wait cursor is shown while scaleRleData renders, and the
                            // previous cursor is restored afterwards.
                            Cursor old = pictureBox.Cursor;
                            pictureBox.Cursor = Cursors.WaitCursor;
                            CurrentRasterObj.CurrentPoint = p;
                            // MouseMove and ScaleBarMove are set before scaleRleData renders the
                            // new view; handleScrollBars sets the same pair before it renders.
                            CurrentRasterObj.MouseMove = true;
                            CurrentRasterObj.ScaleBarMove = true;
                            pictureBox.Image = CurrentRasterObj.scaleRleData(pictureBox.Width, pictureBox.Height, false);
                            pictureBox.Cursor = old;
                        }

                    }
                    else
                    { //This will then allow us to move the page line up or down
                        //using the middle mouse wheel....
                        if (lineOnOff == true)
                        {
                            linePosX -= ((e.Delta / 120) * 4);
                            // The line is kept inside the picture box: past the bottom it becomes
                            // Height − 1, and below zero it becomes 1.
                            if (linePosX > pictureBox.Height)
                            {
                                linePosX = pictureBox.Height - 1;
                            }
                            if (linePosX < 0)
                            {
                                linePosX = 1;
                            }
                            // Refresh makes pictureBox_Paint draw the line at the new linePosX.
                            pictureBox.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides both scroll bars of a picture box. If either one is missing, neither is hidden.
        /// </summary>
        static void resetScrollBars(PictureBox pictureBox)
        {
            IEnumerator ienum = pictureBox.Controls.GetEnumerator();
            VScrollBar vScrollBar = null;
            HScrollBar hScrollBar = null;
            while (ienum.MoveNext())
            {
                object obj = ienum.Current;
                if (obj.GetType().Equals(typeof(VScrollBar)))
                {
                    vScrollBar = (VScrollBar)ienum.Current;
                }
                if (obj.GetType().Equals(typeof(HScrollBar)))
                {
                    hScrollBar = (HScrollBar)ienum.Current;
                }
            }
            if (hScrollBar != null && vScrollBar != null)
            {
                hScrollBar.Visible = false;
                vScrollBar.Visible = false;
            }
        }

        /// <summary>
        /// Scroll event handler for picture pages. It reads both bar values as one point and passes
        /// it to the raster's rotation object, which sets CurrentPoint through the ref argument. It
        /// then re-renders the picture. Both bars must be present.
        /// </summary>
        void handleScrollBars(object sender, ScrollEventArgs se)
        {
            TabPage tabpage;
            PictureBox pictureBox;
            Raster CurrentRasterObj;

            tabpage = tabControl.SelectedTab;
            if (tabpage != null && tabpage.Tag.GetType() != typeof(txtfileinfo))
            {
                pictureBox = GetPictureBox(tabpage);
                // A LeadRaster Tag passes the type check and is read through its Raster base.
                CurrentRasterObj = (Raster)tabpage.Tag;
                if (CurrentRasterObj != null)
                {
                    IEnumerator ienum = pictureBox.Controls.GetEnumerator();
                    VScrollBar vScrollBar = null;
                    HScrollBar hScrollBar = null;
                    while (ienum.MoveNext())
                    {
                        object obj = ienum.Current;
                        if (obj.GetType().Equals(typeof(VScrollBar)))
                        {
                            vScrollBar = (VScrollBar)ienum.Current;
                        }
                        if (obj.GetType().Equals(typeof(HScrollBar)))
                        {
                            hScrollBar = (HScrollBar)ienum.Current;
                        }
                    }
                    if (hScrollBar != null && vScrollBar != null)
                    {
                        // The horizontal bar gives X and the vertical bar gives Y;
                        // SetCurrentPointToScrollBars receives them as they stand.
                        Point p = new Point();
                        p.X = hScrollBar.Value;
                        p.Y = vScrollBar.Value;
                        CurrentRasterObj.rotation.SetCurrentPointToScrollBars(ref CurrentRasterObj, p);
                        CurrentRasterObj.MouseMove = true;
                        CurrentRasterObj.ScaleBarMove = true;
                        pictureBox.Image = CurrentRasterObj.scaleRleData(pictureBox.Width, pictureBox.Height, false);

                    }
                }
            }
        }

        /// <summary>
        /// Sets the bar ranges from the raster through its rotation object, then makes both bars
        /// visible. Nothing happens unless both bars exist. The picture box is looked up before the
        /// null checks; GetPictureBox returns null for a null page.
        /// </summary>
        static void displayScrollBars(TabPage tabpage, Raster CurrentRasterObj)
        {
            PictureBox pictureBox = GetPictureBox(tabpage);

            if (tabpage != null && tabpage.Tag.GetType() != typeof(txtfileinfo) &&
                CurrentRasterObj != null)
            {

                IEnumerator ienum = pictureBox.Controls.GetEnumerator();
                VScrollBar vScrollBar = null;
                HScrollBar hScrollBar = null;
                while (ienum.MoveNext())
                {
                    object obj = ienum.Current;
                    if (obj.GetType().Equals(typeof(VScrollBar)))
                    {
                        vScrollBar = (VScrollBar)ienum.Current;
                    }
                    if (obj.GetType().Equals(typeof(HScrollBar)))
                    {
                        hScrollBar = (HScrollBar)ienum.Current;
                    }
                }
                if (hScrollBar != null && vScrollBar != null)
                {
                    // Ranges are set before the bars are shown, so they appear with limits
                    // matching the current raster.
                    CurrentRasterObj.rotation.SetScrollBarsMinMax(CurrentRasterObj,
                        ref hScrollBar, ref vScrollBar);
                    hScrollBar.Visible = true;
                    vScrollBar.Visible = true;
                }
            }
        }

        /// <summary>
        /// Returns the last direct child of the control whose type is exactly PictureBox; derived
        /// types do not match. Returns null when the control is null or has no such child. Nested
        /// containers are not searched.
        /// </summary>
        public static PictureBox GetPictureBox(Control tabpage)
        {
            PictureBox pictureBox = null;
            if (tabpage != null)
            {
                IEnumerator ienum = tabpage.Controls.GetEnumerator();
                while (ienum.MoveNext())
                {
                    object obj = ienum.Current;
                    if (obj.GetType().Equals(typeof(PictureBox)))
                    {
                        pictureBox = (PictureBox)ienum.Current;
                    }
                }
            }
            return pictureBox;
        }

        /// <summary>
        /// Same lookup as GetPictureBox, for an exact RichTextBox child of a tab page; returns null
        /// when there is none.
        /// </summary>
        static RichTextBox getTextBox(TabPage tabpage)
        {

            RichTextBox textRichTextBox = null;

            if (tabpage != null)
            {
                IEnumerator ienum = tabpage.Controls.GetEnumerator();
                while (ienum.MoveNext())
                {
                    object obj = ienum.Current;
                    if (obj.GetType().Equals(typeof(RichTextBox)))
                    {
                        textRichTextBox = (RichTextBox)ienum.Current;
                    }
                }
            }
            return textRichTextBox;
        }

        /// <summary>
        /// Paint event for the tif, bmp, jpeg, etc page!
        /// </summary>
        private void pictureBox_Paint(object sender, PaintEventArgs e)
        {
            TabPage tabpage;
            Raster CurrentRasterObj;
            PictureBox pictureBox;

            tabpage = tabControl.SelectedTab;
            // Runs for image pages. The picture box that raised the event is painted, while the
            // raster comes from the selected tab. Overlays are drawn only once the box holds an
            // image.
            if (tabpage != null && tabpage.Tag.GetType() != typeof(txtfileinfo))
            {
                CurrentRasterObj = (Raster)tabpage.Tag;
                pictureBox = (PictureBox)sender;
                if (pictureBox.Image != null)
                {
                    Size size = pictureBox.Image.Size;
                    // Draws the movable page line with a 5-pixel pen in pageLineColor at alpha 80
                    // of 255, so the image shows through. lineRotate tilts the line by raising one
                    // end and lowering the other: with linePosX 100 and lineRotate 10 it runs from
                    // (0,110) to (Width,90).
                    if (lineOnOff == true)
                    {
                        using (Pen pen = new Pen(Brushes.Black))
                        {
                            pen.Width = 5;
                            pen.Color = Color.FromArgb(80,
                                pageLineColor.R,
                                pageLineColor.G,
                                pageLineColor.B);

                            Point horizontalLinePoint1 = new Point(0, linePosX + lineRotate);
                            Point horizontalLinePoint2 = new Point(pictureBox.Width, linePosX - lineRotate);

                            e.Graphics.DrawLine(pen, horizontalLinePoint1, horizontalLinePoint2);
                        }
                    }
                    // Draws alternating 40-pixel bands with a 40-wide pen centred on y = 40, 120,
                    // 200 and so on. For a 200-pixel-high box j is 5, so i takes 1, 3 and 5. The
                    // bands cover about 20–60, 100–140 and 180–220, the last clipped at the
                    // bottom.
                    if (pageLinesOn == true)
                    {
                        using (Pen pen = new Pen(Brushes.Aquamarine))
                        {
                            pen.Width = 40;
                            pen.Color = Color.FromArgb(80,
                                pageLineColor.R,
                                pageLineColor.G,
                                pageLineColor.B);
                            Point p1; Point p2;
                            int j = pictureBox.Height / 40;
                            for (int i = 1; i <= j; i += 2)
                            {
                                p1 = new Point(0, i * 40);
                                p2 = new Point(pictureBox.Width, i * 40);
                                e.Graphics.DrawLine(pen, p1, p2);
                            }
                        }
                    }
                    // In fit mode a 2-pixel frame is drawn 14 pixels inside the centred image.
                    // With box width 800 and image width 600, x is 100 + 14 = 114 and the frame is
                    // 600 − 28 = 572 wide.
                    if (CurrentRasterObj != null &&
                        CurrentRasterObj.IsFit)
                    {
                        using (Pen pen = new Pen(Brushes.LightGreen))
                        {
                            pen.Color = Color.FromArgb(80,
                                pageLineColor.R,
                                pageLineColor.G,
                                pageLineColor.B);
                            pen.Width = 2;
                            int x = (pictureBox.Width - size.Width) / 2 + 14;
                            // y uses the same 14-pixel inset, taken as an absolute value. An image
                            // 100 pixels taller than the box gives |−50 + 14| = 36.
                            int y = Math.Abs((pictureBox.Height - size.Height) / 2 + 14);
                            if (y < 0)
                            {
                                y = Math.Abs(y);
                            }
                            PointF topleft = new PointF(x, y);
                            e.Graphics.DrawRectangle(pen, topleft.X, topleft.Y, size.Width - 28, size.Height - 28);
                        }
                    }
                    {
                        // Overlay text starts 16 pixels right of the left edge of the horizontally
                        // centred image and 4 pixels from the top, in the font returned by
                        // findFont.
                        PointF DisplayPoint = new PointF((pictureBox.Width - size.Width) / 2 + 16, 4);
                        Font fontToUse = findFont();
                        // Timestamp text is drawn only outside zoom mode. The local time is
                        // formatted as month name, day, year, hour, minutes and AM/PM. When
                        // timeStampTitle is set, the tab's Name follows in brackets.
                        if (CurrentRasterObj != null && !CurrentRasterObj.ZoomMode)
                        {
                            StringBuilder sb = new StringBuilder();
                            if (timeStampOn == true)
                            {
                                DateTime d = DateTime.Now;
                                sb.AppendFormat("{0:MMMM d, yyyy h:mm tt}", d);
                            }
                            if (timeStampTitle == true)
                            {
                                sb.Append("  ");
                                sb.Append("[ ");
                                sb.Append(tabpage.Name);
                                sb.Append(" ]");
                            }
                            e.Graphics.DrawString(sb.ToString(), fontToUse, Brushes.Red, DisplayPoint);
                        }
                        // The bracketed name alone is drawn only when timeStampTitle is off;
                        // otherwise it is already inside the timestamp string at the same point.
                        if (bDisplayTitleText == true && CurrentRasterObj != null && !timeStampTitle)
                        {
                            e.Graphics.DrawString("[ " + tabpage.Name + " ]", fontToUse, Brushes.Red, DisplayPoint);
                        }

                        if (bDisplayText)
                        {
                            // This text is drawn at the displayPoint field, not at the local
                            // DisplayPoint used above.
                            e.Graphics.DrawString(displayText.ToString(), fontToUse, Brushes.Red, displayPoint);
                        }
                        // Security text goes near the bottom-right corner of the tab control. Its
                        // measured size plus margins of 30 and 40 pixels is subtracted from the
                        // tab control's width and height. It draws displayText, the same string as
                        // the option above.
                        if (bDisplaySecurityText)
                        {
                            Size tabSize = this.tabControl.Size;
                            Size textSize = TextRenderer.MeasureText(displayText, fontToUse);
                            e.Graphics.DrawString(displayText.ToString(), fontToUse, Brushes.Red,
                                tabSize.Width - (textSize.Width + 30),
                                tabSize.Height - (textSize.Height + 40));
                        }
                    }
                }
            }
        }

        // we use this event to draw on top our image
        private void lead_Paint(object sender, PaintEventArgs e)
        {
            // Draws the same text overlay as pictureBox_Paint on LEADTOOLS viewers, 5 pixels
            // inside the left of the image's physical rectangle and 5 pixels from the top. The
            // page lines and fit frame are not drawn here.
            RasterImageViewer lead = (RasterImageViewer)sender;

            if (lead.Image != null)
            {
                Rectangle bounds = lead.PhysicalViewRectangle;
                PointF DisplayPoint = new PointF(bounds.X + 5, 5);
                Font fontToUse = findFont();
                TabPage tabpage = tabControl.SelectedTab;
                // A LeadRaster Tag is read through its Raster base, as
                // tabControl_SelectedIndexChanged also does.
                Raster CurrentRasterObj = (Raster)tabpage.Tag;
                if (CurrentRasterObj != null && !CurrentRasterObj.ZoomMode)
                {
                    StringBuilder sb = new StringBuilder();
                    if (timeStampOn == true)
                    {
                        DateTime d = DateTime.Now;
                        sb.AppendFormat("{0:MMMM d, yyyy h:mm tt}", d);
                    }
                    if (timeStampTitle == true)
                    {
                        sb.Append("  ");
                        sb.Append("[ ");
                        sb.Append(tabpage.Name);
                        sb.Append(" ]");
                    }
                    e.Graphics.DrawString(sb.ToString(), fontToUse, Brushes.Red, DisplayPoint);
                }
                if (bDisplayTitleText == true && CurrentRasterObj != null && !timeStampTitle)
                {
                    e.Graphics.DrawString("[ " + tabpage.Name + " ]", fontToUse, Brushes.Red, DisplayPoint);
                }

                if (bDisplayText)
                {
                    e.Graphics.DrawString(displayText.ToString(), fontToUse, Brushes.Red, displayPoint);
                }
                if (bDisplaySecurityText)
                {
                    Size tabSize = this.tabControl.Size;
                    Size textSize = TextRenderer.MeasureText(displayText, fontToUse);
                    e.Graphics.DrawString(displayText.ToString(), fontToUse, Brushes.Red,
                        tabSize.Width - (textSize.Width + 30),
                        tabSize.Height - (textSize.Height + 40));
                }
            }
        }
        /// <summary>
        /// Marks every non-LEADTOOLS image page as needing a rescale; text pages and LEADTOOLS
        /// pages are left alone. tabControl_SelectedIndexChanged redraws a dirty page when it is
        /// next selected.
        /// </summary>
        private void SetDirty()
        {
            Raster CurrentRasterObj = null;
            foreach (TabPage tabpage in tabControl.TabPages)
            {
                if (tabpage != null && tabpage.Tag.GetType() != typeof(txtfileinfo))
                {
                    CurrentRasterObj = (Raster)tabpage.Tag;
                    // LEADTOOLS viewers lay themselves out, so only picture pages, which are
                    // rendered at the box size, need the flag.
                    if (!CurrentRasterObj.IsLead)
                    {
                        CurrentRasterObj.Dirty = true;
                    }
                }
            }
        }
        /// <summary>
        /// On a size change only the selected page is rescaled now; the others stay dirty until
        /// selected. Nothing happens when the tab control has no pages.
        /// </summary>
        private void OnTabSizeChanged(object sender, EventArgs e) {
            if (tabControl.Controls.Count > 0)
            {
                SetDirty();
                TabPage tabpage = tabControl.SelectedTab;
                if (tabpage != null && tabpage.Tag.GetType() != typeof(txtfileinfo))
                {
                    updateView(tabpage);
                }
            }
        }

        /// <summary>
        /// Renders a page's raster into its picture box at the box's current size, with the wait
        /// cursor shown. viewUpdateInProgress blocks a nested call while a render is running and is
        /// cleared at the end.
        /// </summary>
        void updateView(TabPage tabpage)
        {
            if (viewUpdateInProgress || tabpage == null) { return; }
            viewUpdateInProgress = true;
            PictureBox pictureBox = null;
            Raster CurrentRasterObj = null;
            pictureBox = GetPictureBox(tabpage);
            CurrentRasterObj = (Raster)tabpage.Tag;
            if (pictureBox != null && CurrentRasterObj != null)
            {
                this.Cursor = Cursors.WaitCursor;
                // Boxes of 30 pixels or less in either dimension are not rendered. Dirty then
                // stays set, so a later call retries.
                if (pictureBox.Height > 30 && pictureBox.Width > 30)
                {
                    // In zoom mode MouseMove is set and scaleRleData gets false as its last
                    // argument; outside zoom mode it gets true.
                    if (CurrentRasterObj.ZoomMode)
                    {
                        CurrentRasterObj.MouseMove = true;
                        pictureBox.Image = CurrentRasterObj.scaleRleData(pictureBox.Width, pictureBox.Height, false);
                    }
                    else
                    {
                        pictureBox.Image = CurrentRasterObj.scaleRleData(pictureBox.Width, pictureBox.Height, true);
                    }
                    pictureBox.Refresh();
                    // Dirty is cleared only after a render, so a page resized while hidden is
                    // rescaled once when it is next selected.
                    if (CurrentRasterObj.Dirty)
                    {
                        CurrentRasterObj.Dirty = false;
                    }
                }
                this.Cursor = Cursors.Default;
            }
            viewUpdateInProgress = false;
        }

        /// <summary>
        /// Reacts to a tab switch. It shows the LEADTOOLS viewer or rescales a dirty picture page,
        /// then updates the controls and the zoom scale. tabIndexChanging blocks re-entry and is
        /// reset in the catch as well. Nothing is done while group processing is in progress.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabIndexChanging) { return; }
            try
            {
                tabIndexChanging = true;
                if (!groupProcessingInProgress)
                {
                    TabPage tabpage = tabControl.SelectedTab;
                    if (tabpage != null && tabpage.Tag != null && tabpage.Tag.GetType() != typeof(txtfileinfo))
                    {
                        Raster CurrentRasterObj = (Raster)tabpage.Tag;
                        if (CurrentRasterObj != null)
                        {
                            // A LEADTOOLS page is shown by calling Show on its viewer, and no
                            // rescale is needed.
                            if (CurrentRasterObj.IsLead)
                            {
                                LeadRaster CurrentRasterLeadObj = (LeadRaster)CurrentRasterObj;
                                CurrentRasterLeadObj.Viewer.Show();
                            }
                            // Picture box pages left dirty by a resize are rescaled here.
                            if (!CurrentRasterObj.IsLead && CurrentRasterObj.Dirty) {
                                updateView(tabpage);
                            }
                            // The image options are switched on before setButtonState, so the
                            // button states apply to visible controls.
                            setImageControlOptionsOn();
                            setButtonState();
                        }
                        else
                        {
                            setImageControlOptionsOff();
                            setTextControlOptionsOn();
                            setButtonState();
                        }
                        if (CurrentRasterObj != null)
                        {
                            // setZoomDisplayScale's result for the newly selected raster is kept
                            // in fitOverRide.
                            this.fitOverRide = setZoomDisplayScale(CurrentRasterObj);
                        }
                    }
                    else if (tabpage != null && tabpage.Tag is txtfileinfo)   // Mono selects a text tab before its Tag is set
                    {
                        setImageControlOptionsOff();
                        setTextControlOptionsOn();
                    }
                    else
                    {
                        // With no selection or a page without a Tag, the image options are
                        // switched off and the text options are left as they were.
                        setImageControlOptionsOff();
                    }
                    this.Refresh();
                }
                tabIndexChanging = false;
            }
            catch (Exception excep) {
                tabIndexChanging = false;
                MessageBox.Show("Error in tabControl_SelectedIndexChanged. " + excep.Message);
            }
        }
        /// <summary>
        /// Selecting fires before the switch, so SelectedTab is still the page being left. Its
        /// inZoomedImage flag is cleared if it is in zoom mode.
        /// </summary>
        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            TabPage tabpage = tabControl.SelectedTab;
            if (tabpage != null && tabpage.Tag != null && tabpage.Tag.GetType() != typeof(txtfileinfo))
            {
                Raster CurrentRasterObj = (Raster)tabpage.Tag;

                if (CurrentRasterObj != null)
                {
                    if (CurrentRasterObj.ZoomMode)
                    {
                        CurrentRasterObj.inZoomedImage = false;
                    }
                }
            }
        }

        /// <summary>
        /// Brings menu items, context menu items and toolbar buttons into line with the selected
        /// page's raster and the form-wide flags, then shows lastStatusText in the status bar. All
        /// of it is skipped during group processing, but the form is refreshed in every case.
        /// Errors are shown in a message box.
        /// </summary>
        void setButtonState()
        {
            if (!groupProcessingInProgress)
            {
                try
                {
                    this.Cursor = Cursors.Default;
                    TabPage tabpage = tabControl.SelectedTab;
                    if (tabpage != null && tabpage.Tag.GetType() != typeof(txtfileinfo))
                    {
                        Raster CurrentRasterObj = (Raster)tabpage.Tag;
                        if (CurrentRasterObj != null)
                        {
                            // These lines only switch the form-wide antiAlias and filterBlack
                            // flags on; when the raster has them off, the flags keep their
                            // previous values.
                            if (CurrentRasterObj.AntiAlias) { antiAlias = true; }
                            if (CurrentRasterObj.FilterBlack) { filterBlack = true; }
                            ToolBoxDropDownMenu.Visible = true;
                            // Each toggle is mirrored in three places: the dropdown menu, the
                            // context menu and the toolbar button.
                            if (CurrentRasterObj.InvertBitmap)
                            {

                                imageDropdownMenuInvert.Checked = true;
                                imageContextMenuInvert.Checked = true;
                                toolStripInvertButton.Checked = true;
                            }
                            else
                            {
                                imageDropdownMenuInvert.Checked = false;
                                imageContextMenuInvert.Checked = false;
                                toolStripInvertButton.Checked = false;
                            }
                            // The picture box may be null, for example on a page without one, so
                            // each cursor change below checks for it.
                            PictureBox pictureBox = GetPictureBox(tabpage);
                            if (isInFenceMode)
                            {
                                // The fence cursor is first built from the embedded ZoomFence.cur
                                // resource. Reflection then overwrites its non-public handle field
                                // with the handle NativeMethods.LoadCursorFromFile returns for
                                // ZoomFence.cur under Resources in the startup folder. This relies
                                // on Cursor having an instance field named handle.
                                System.Windows.Forms.Cursor c = new
                                                  System.Windows.Forms.Cursor(
                                                      GetType(), "Resources.ZoomFence.cur");
                                IntPtr hcurs = NativeMethods.LoadCursorFromFile(
                                    Application.StartupPath + "\\Resources\\ZoomFence.cur");

                                typeof(System.Windows.Forms.Cursor).InvokeMember("handle",
                                                System.Reflection.BindingFlags.Instance |
                                                System.Reflection.BindingFlags.SetField |
                                                System.Reflection.BindingFlags.NonPublic |
                                                System.Reflection.BindingFlags.Public,
                                                        null, c, new
                                                object[] { hcurs },
                                                System.Globalization.CultureInfo.CurrentCulture);

                                if(!groupProcessingInProgress) {
                                    if(pictureBox!=null) {
                                        pictureBox.Cursor = c;
                                    }
                                    lastStatusText = "click on first point";
                                }

                                // Fence mode hides the scale control and checks the fence items
                                // everywhere. The raster's FenceMode flag is set so the raster
                                // knows about the fence as well.
                                toolStripScale.Visible = false;
                                imageDropdownMenuWindowArea.Checked = true;
                                imageContextMenuWindowArea.Checked = true;
                                toolStripButtonFenceMode.Checked = true;
                                CurrentRasterObj.FenceMode = true;

                                if (CurrentRasterObj.IsLead)
                                {
                                    LeadRaster CurrentRasterLeadObj = (LeadRaster)CurrentRasterObj;
                                    RasterImageViewer viewer = CurrentRasterLeadObj.Viewer;
                                    // On LEADTOOLS pages the fence is handled by the viewer in
                                    // ZoomTo interactive mode; Lead_mouse_down does nothing in
                                    // fence mode when no zoom mode is set.
                                    viewer.InteractiveMode = RasterViewerInteractiveMode.ZoomTo;
                                }
                            }
                            else
                            {
                                // Leaving fence mode restores the default cursor and shows the
                                // scale control again. The status prompt depends on zoomMode: the
                                // fixed-scale text for NONE, empty otherwise. The zoom branches
                                // below then replace it with their own text.
                                if (pictureBox != null) pictureBox.Cursor = Cursors.Default;
                                toolStripScale.Visible = true;
                                CurrentRasterObj.FenceMode = false;
                                imageDropdownMenuWindowArea.Checked = false;
                                imageContextMenuWindowArea.Checked = false;
                                toolStripButtonFenceMode.Checked = false;
                                if (zoomMode == (int)ZOOM_MODE.NONE)
                                {
                                    if (!groupProcessingInProgress) {
                                        lastStatusText = "Fixed scale single point zoom mode.";
                                    }
                                }
                                else {
                                    if (!groupProcessingInProgress) {
                                        lastStatusText = "";
                                    }
                                }
                            }
                            // DisplayRotation is a set of flags, so each flip is tested with a
                            // bitwise AND, and both flips can be checked at once. A null rotation
                            // counts as no flip.
                            if (CurrentRasterObj.rotation != null && (CurrentRasterObj.rotation.DisplayRotation & RotateState.RotationAngles.FlipVertical) > 0)
                            {
                                imageContextMenuVerticalFlip.Checked = true;
                                imageDropdownMenuVerticalFlip.Checked = true;
                                toolStripButtonFlipVertical.Checked = true;
                            }
                            else
                            {
                                imageContextMenuVerticalFlip.Checked = false;
                                imageDropdownMenuVerticalFlip.Checked = false;
                                toolStripButtonFlipVertical.Checked = false;
                            }
                            if (CurrentRasterObj.rotation != null && (CurrentRasterObj.rotation.DisplayRotation & RotateState.RotationAngles.FlipHorizontal) > 0)
                            {
                                imageContextMenuHorizontalFlip.Checked = true;
                                imageDropdownMenuHorizontalFlip.Checked = true;
                                toolStripButtonFlipHorizontal.Checked = true;
                            }
                            else
                            {
                                imageContextMenuHorizontalFlip.Checked = false;
                                imageDropdownMenuHorizontalFlip.Checked = false;
                                toolStripButtonFlipHorizontal.Checked = false;
                            }
                            // Unlike the form-wide flag above, the anti-alias items follow the
                            // raster's own AntiAlias value in both directions.
                            if (CurrentRasterObj.AntiAlias)
                            {
                                toolStripButtonAntiAlias.Checked = true;
                                imageContextMenuAntiAlias.Checked = true;
                                imageDropdownMenuAntiAlias.Checked = true;
                            }
                            else
                            {
                                toolStripButtonAntiAlias.Checked = false;
                                imageContextMenuAntiAlias.Checked = false;
                                imageDropdownMenuAntiAlias.Checked = false;
                            }
                            // Filter black has only a toolbar button to mirror.
                            if (CurrentRasterObj.FilterBlack)
                            {
                                toolStripButtonFilterblack.Checked = true;
                            }
                            else
                            {
                                toolStripButtonFilterblack.Checked = false;
                            }
                            // At most one of zoom in and zoom out is checked. The zoom modes also
                            // set the picture box cursor from the zoomIn or zoomOut field and set
                            // their own status text.
                            if (zoomMode == (int)ZOOM_MODE.NONE)
                            {
                                imageDropdownMenuZoomIn.Checked = false;
                                imageContextMenuZoomIn.Checked = false;
                                imageDropdownMenuZoomOut.Checked = false;
                                imageContextMenuZoomOut.Checked = false;
                                toolStripButtonZoomIn.Checked = false;
                                toolStripButtonZoomOut.Checked = false;
                            }
                            else if (zoomMode == (int)ZOOM_MODE.ZOOMIN)
                            {
                                imageDropdownMenuZoomIn.Checked = true;
                                imageContextMenuZoomIn.Checked = true;
                                toolStripButtonZoomIn.Checked = true;
                                imageDropdownMenuZoomOut.Checked = false;
                                imageContextMenuZoomOut.Checked = false;
                                toolStripButtonZoomOut.Checked = false;
                                if (pictureBox != null) pictureBox.Cursor = zoomIn;
                                lastStatusText = "Zoom in mode.";
                            }
                            else if (zoomMode == (int)ZOOM_MODE.ZOOMOUT)
                            {
                                imageDropdownMenuZoomIn.Checked = false;
                                imageContextMenuZoomIn.Checked = false;
                                toolStripButtonZoomIn.Checked = false;
                                imageDropdownMenuZoomOut.Checked = true;
                                imageContextMenuZoomOut.Checked = true;
                                toolStripButtonZoomOut.Checked = true;
                                if (pictureBox != null) pictureBox.Cursor = zoomOut;
                                lastStatusText = "Zoom out mode.";
                            }
                        }
                        else
                        {
                            // if user has selected timestamp - we need status bar to display 
                            // properly when no image in view.
                            if (timeStampOn || timeStampTitle)
                            {
                                // The status string is built the same way as the paint handlers
                                // build their timestamp and written straight to the status bar.
                                StringBuilder sb = new StringBuilder();
                                if (timeStampOn == true)
                                {
                                    DateTime d = DateTime.Now;
                                    sb.AppendFormat("{0:MMMM d, yyyy h:mm tt}", d);
                                }
                                if (timeStampTitle == true)
                                {
                                    sb.Append("  ");
                                    sb.Append("[ ");
                                    sb.Append(tabpage.Name);
                                    sb.Append(" ]");
                                }
                                StatusText.Text = sb.ToString();
                            }
                            else {
                                if (!groupProcessingInProgress) {
                                    lastStatusText = "";
                                }
                            }
                        }
                    }
                    else {
                        // Text pages and an empty selection clear the status text.
                        lastStatusText = "";
                    }
                    // Print font and print text items are shown only to administrators. For other
                    // users the file associations item is also hidden when isAdminOnly is set;
                    // this method does not show it again for administrators.
                    if (IsUserAdministrator())
                    {
                        textContextMenuPrintFont.Visible = true;
                        textContextMenuExtraText.Visible = true;
                        imageContextMenuPrintFont.Visible = true;
                        imageContextMenuPrintText.Visible = true;
                        toolBoxMenuPrintFont.Visible = true;
                        toolBoxMenuPrintText.Visible = true;
                    }
                    else
                    {
                        textContextMenuPrintFont.Visible = false;
                        textContextMenuExtraText.Visible = false;
                        imageContextMenuPrintFont.Visible = false;
                        imageContextMenuPrintText.Visible = false;
                        toolBoxMenuPrintFont.Visible = false;
                        toolBoxMenuPrintText.Visible = false;
                        if (isAdminOnly)
                        {
                            fileMenuSetFileAssociations.Visible = false;
                        }
                    }
                    // The remaining form-wide options are mirrored to their menu items for every
                    // kind of page, text pages included.
                    if (timeStampOn == true)
                    {
                        imageDropdownMenuTimeStamp.Checked = true;
                        imageContextMenuTimeStamp.Checked = true;
                        textContextTimeStamp.Checked = true;
                        toolStripButtonTimeStamp.Checked = true;
                    }
                    else
                    {
                        imageDropdownMenuTimeStamp.Checked = false;
                        imageContextMenuTimeStamp.Checked = false;
                        textContextTimeStamp.Checked = false;
                        toolStripButtonTimeStamp.Checked = false;
                    }
                    if (timeStampTitle == true)
                    {
                        imageDropdownMenuDisplayFileName.Checked = true;
                        imageContextMenuDisplayFileName.Checked = true;
                        textContextPrintFileName.Checked = true;
                    }
                    else
                    {
                        imageDropdownMenuDisplayFileName.Checked = false;
                        imageContextMenuDisplayFileName.Checked = false;
                        textContextPrintFileName.Checked = false;
                    }
                    // timeStampScale and AutoOrient each have a single menu item to mirror.
                    if (timeStampScale == true)
                    {
                        imageDropdownMenuScaleImage.Checked = true;
                    }
                    else
                    {
                        imageDropdownMenuScaleImage.Checked = false;
                    }
                    if (AutoOrient == true)
                    {
                        fileMenuAutoOrient.Checked = true;
                    }
                    else
                    {
                        fileMenuAutoOrient.Checked = false;
                    }
                    if (autoTabsort == true)
                    {
                        autoSortTabsToolStripMenuItem.Checked = true;
                    }
                    else
                    {
                        autoSortTabsToolStripMenuItem.Checked = false;
                    }
                    // With no tabs open, the status bar is cleared whatever was set above.
                    if (tabControl.TabCount == 0)
                    {
                        lastStatusText = "";
                    }
                    // The status text is written and invalidated once, after all branches have
                    // chosen it.
                    StatusText.Text = lastStatusText;
                    StatusText.Invalidate();
                }
                catch (Exception excep)
                {
                    MessageBox.Show("Error in processing.(setButtonState)  " +
                        excep.Message, "Format Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            // Refresh runs even when group processing skipped the updates above.
            this.Refresh();
        }

        /// <summary>
        /// Sets up menus and toolbar for a text page. Close, print, save, send, sort and file info
        /// are shown. Image-only items are hidden: auto orient, the scale control, color bars and
        /// the page line items. SuspendLayout and ResumeLayout group the visibility changes into
        /// one layout pass.
        /// </summary>
        void setTextControlOptionsOn()
        {
            this.SuspendLayout();
            fileMenuClose.Visible = true;
            fileMenuCloseAll.Visible = true;
            fileMenuPrint.Visible = true;
            fileMenuPrintPreview.Visible = true;
            fileMenuAutoOrient.Visible = false;
            fileMenuFileInfo.Visible = true;
            toolStripButtonClose.Visible = true;
            toolStripButtonPrint.Visible = true;
            toolStripSeparator10.Visible = true;
            toolStripScale.Visible = false;
            toolBoxMenuColorBars.Visible = false;
            toolBoxMenuLineOnOff.Visible = false;
            toolBoxMenuLineRotation.Visible = false;
            // The color picker stays visible on text pages, and its tooltip is switched to the
            // time stamp print color wording.
            toolBoxMenuColorPicker.ToolTipText = "Set time Stamp print color.";
            saveAsToolStripMenuItem.Visible = true;
            sendToolStripMenuItem.Visible = true;
            toolStripSeparator19.Visible = true;
            toolStripSortButton.Visible = true;
            toolStripSeparator9.Visible = false;
            this.ResumeLayout();
        }
    }
}
