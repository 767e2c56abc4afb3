/*
 * Loads files into the tabs of the image viewer form and handles the mouse on those tabs. A file
 * is opened either as a LEAD raster, picked by its bit depth, or as plain text in a read-only
 * RichTextBox; set8BitDataInViewer and setScrollBarMouseEvents then build the tab page and wire
 * its handlers. Tab headers can be dragged to reorder them and right-clicked for a context menu.
 * In the picture box a click zooms through setZoomDisplayScale and scaleRleData, or, in fence
 * mode, starts a rectangle that pictureBox_MouseMove redraws and pictureBox_MouseUp turns into a
 * new scale. These handlers share mousePoint, rubberBandPoint, firstPoint, fenceStarted, fileScale
 * and displayScale, so a mouse down must set them before a move or up reads them.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Pelvobex.Imager;
using Leadtools;
using Leadtools.Codecs;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using Leadtools.ImageProcessing.Effects;
using Leadtools.WinForms;
using System.Globalization;

namespace Pelvobex.Imager
{
	public partial class ImageView : System.Windows.Forms.Form
	{
	//	/** load.Leadtools */
		private LeadRaster loadLeadRaster(string fileName, ref RasterHeader rasterHeader, ref Raster CurrentRasterObj)
		{
			 // Stays null unless a LeadRaster is built and accepted. If info.BitsPerPixel is 0 or
			 // less, neither branch runs and the method returns null.
			 LeadRaster leadRaster = null;

			// The bit depth in the shared info field chooses the path: 1-bit images load without
			// the LEAD type tag, and deeper images are tagged RasterTypes.LEAD and marked IsLead.
			if (info.BitsPerPixel == 1)
			{
				try
				{
					leadRaster = new LeadRaster(fileName, 1, rasterHeader);
					// A format the raster rejects gives null, and no message is shown.
					if (leadRaster.FormatNotSupported) {
						return null;
					}
					// Both ref outputs are written only after the format check passes, so a
					// rejected file leaves the caller's CurrentRasterObj and pExt as they were.
					CurrentRasterObj = leadRaster;
					rasterHeader.pExt = "lead";
				}
				catch (System.OutOfMemoryException)
				{
					// In a group load, stopRequest is raised along with the message that the group
					// load is stopping. A single file load only reports the error.
					if (groupProcessingInProgress)
					{
						MessageBox.Show("Unable to load more files due to insufficient memory. Stopping group load at " + 
										fileName + ".", "ImageView Open File Error", MessageBoxButtons.OK);
						stopRequest = true;
					}
					else
					{
						MessageBox.Show("Error in loading " + fileName, "ImageView Loading Error", MessageBoxButtons.OK);
					}
				}
				catch
				{
					if (groupProcessingInProgress)
					{
						MessageBox.Show("Error in file open. Stopping group load at " + fileName + ".", 
							"ImageView Open File Error", MessageBoxButtons.OK);
						stopRequest = true;
					}
					else
					{
						MessageBox.Show("Error in loading " + fileName, "ImageView Loading Error", MessageBoxButtons.OK);
					}
					// Other errors return null here. The out-of-memory catch above does not
					// return; it falls through to the final return instead.
					return null;
				}
			}
			else if (info.BitsPerPixel > 1)
			{
				try
				{
					rasterHeader.type = RasterTypes.LEAD;
					// The bit depth from info goes to the constructor here, whereas the 1-bit
					// branch passes the literal 1.
					using (leadRaster = new LeadRaster(fileName, info.BitsPerPixel, rasterHeader))
					{
						if (leadRaster.FormatNotSupported){
							return null;
						}
						CurrentRasterObj = leadRaster;
						rasterHeader.pExt = "lead8bit";
						CurrentRasterObj.IsLead = true;
					}
				}
				catch (System.InsufficientMemoryException)
				{
					// This branch catches InsufficientMemoryException rather than the
					// OutOfMemoryException caught in the 1-bit branch.
					if (groupProcessingInProgress)
					{
						MessageBox.Show("Unable to load more files due to insufficient memory. Stopping group load at " + 
										fileName + ".", "ImageView Open File Error", MessageBoxButtons.OK);
						stopRequest = true;
					}
					else
					{
						MessageBox.Show("Error in loading " + fileName,"ImageView Loading Error", MessageBoxButtons.OK);
					}
				}
				catch
				{
					if (groupProcessingInProgress)
					{
						// The file name appears twice in this message.
						MessageBox.Show("Error loading more files at " + fileName + " Stopping group load at " + fileName + ".", 
							"ImageView Open File Error", MessageBoxButtons.OK);
						stopRequest = true;
					}
					else
					{
						MessageBox.Show("Error in loading " + fileName, "ImageView Loading Error", MessageBoxButtons.OK);
					}
					return null;
				}
			}

			return leadRaster;
		}

		/// <summary>
		/// Opens a text file in a new tab with a read-only RichTextBox. The tab's Tag holds a
		/// txtfileinfo, not a Raster, and TabControl_mouse_down recognises the page as text by
		/// finding the RichTextBox in it.
		/// </summary>
		private void loadTextFile(string fileName)
		{
			try
			{
				TabPage tp = new TabPage();
				// A path with no separator gives -1, so the whole name is used.
				int loc = fileName.LastIndexOf(Path.DirectorySeparatorChar);
				tp.AutoScroll = true;
				// Name keeps the full file name, while the visible Text is cut to 35 characters; a
				// 50-character name shows only its first 35.
				tp.Name = fileName.Substring(loc + 1);
				tp.Text = fileName.Substring(loc + 1);
				if(tp.Text.Length > 35)
				{
					tp.Text = tp.Text.Substring(0, 35);
				}
				tp.ToolTipText = fileName;
				tp.BorderStyle = BorderStyle.Fixed3D;
				tp.UseVisualStyleBackColor = true;
				tp.Name = fileName.Substring(loc + 1);
				tp.ImageIndex = 1;
			
				RichTextBox textBox = new RichTextBox();
				textBox.Dock = DockStyle.Fill;
				textBox.Visible = true;
				textBox.Margin = new Padding(40);
				textBox.Font = findFont();
				textBox.BackColor = Color.White;
				textBox.ReadOnly = true;
				// Right clicks in the text go to TextBox_mouse_down, which shows textContextMenu.
				textBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TextBox_mouse_down);
				tp.Controls.Add(textBox);

                using (Stream stream = System.IO.File.OpenRead(fileName))
                {
                    // The file is read as plain text, so no rich-text formatting is interpreted.
                    textBox.LoadFile(stream, RichTextBoxStreamType.PlainText);
                }
						
				tabControl.TabPages.Add(tp);

				// The status line gets the current time in a month, day, year, hour and AM/PM
				// format, the bracketed file name, or both, depending on the two flags.
				if(timeStampOn || timeStampTitle)
				{
					StringBuilder sb = new StringBuilder();
					if(timeStampOn)
					{
						DateTime dt = System.DateTime.Now;
						sb.AppendFormat("{0:MMMM d, yyyy h:mm tt}", dt);
					}
					if(timeStampTitle)
					{
						sb.Append("  ");
						sb.Append("[ ");
						sb.Append(tp.Name);
						sb.Append(" ]");
					}
					StatusText.Text = sb.ToString();
				}
				else 
				{
					// While the group-load message is showing, only lastStatusText is cleared, so
					// that message stays on screen.
					if (StatusText.Text.EqualsString("Group load in progess", true))
					{
						lastStatusText="";
					}
					else
					{
						StatusText.Text = "";
					}
				}

				statusStrip.Refresh();
				// Size and last-write date are kept as strings, the date in the long date format
				// of the current culture.
				txtfileinfo textInfo = default(txtfileinfo);
				textInfo.tfileName = fileName;
	
				FileInfo fileInfo = new FileInfo(fileName); 
				textInfo.tfileSize = fileInfo.Length.ToString();
				textInfo.tmodDate = fileInfo.LastWriteTime.ToLongDateString();
				tp.Tag = textInfo;	
				checkIfPlotFile(fileName);
			}
			catch
			{
				// Any failure, from reading the file to checking it as a plot file, ends here. By
				// then the tab may already have been added.
				MessageBox.Show("Error in loading TextFile ->" + fileName);
			}
		}

	/** set8BitDataInViewer
	 *
	 * The set8BitDataInViewer sets up the look and feel of the tab page that will display the LEAD image.
	 *
	 * LEAD has an anti-alias display function.  The anti-alias function smoothes the display of a grayscale 
	 * image. It is applied when anti-aliasing is turned on.
	 */
		private void set8BitDataInViewer(ref TabPage tabPage, LeadRaster leadRaster)
		{
			// The viewer comes from the LeadRaster itself, so the tab shows the control that holds
			// the raster's image.
			RasterImageViewer viewer = leadRaster.Viewer;

			viewer.Dock = DockStyle.Fill;
			viewer.BorderStyle = BorderStyle.None;
			viewer.BringToFront();
			viewer.AllowDrop = true;

			// BeginUpdate and EndUpdate group the size, center and handler settings into one
			// update of the viewer.
			viewer.BeginUpdate();

			viewer.Image = leadRaster.Viewer.Image;
			
			viewer.SizeMode = RasterViewerSizeMode.Stretch;
			viewer.CenterMode = RasterViewerCenterMode.Both;
			viewer.MouseDown += new MouseEventHandler(Lead_mouse_down);
			viewer.Paint += new PaintEventHandler(lead_Paint);

			viewer.EndUpdate();

			// Anti-aliasing runs on the viewer's image only when the form's antiAlias flag is on,
			// and never for ExifJpeg422 images.
			if(antiAlias && (info.Format != RasterImageFormat.ExifJpeg422))
			{
				IRasterCommand antialias = new AntiAliasingCommand(2, 2, AntiAliasingCommandType.Type1);
				antialias.Run(viewer.Image);
			}

			tabPage.Controls.Add(viewer);
			tabControl.TabPages.Add(tabPage);
			// The starting scales are set after the tab is added: FileScale 4 and DisplayScale 1.
			leadRaster.FileScale = 4;
			leadRaster.DisplayScale = 1;
		}

	/** this is where the mouse and scroll bar events are set */
		
		private void setScrollBarMouseEvents(ref TabPage tabPage, ref PictureBox pictureBox1, Raster CurrentRasterObj)
        {

			// Prepares a picture box tab. CenterImage mode is why the mouse handlers below work
			// out the centering offset between the box and the image.
			pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			pictureBox1.Visible = true;
			pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
			pictureBox1.Paint += new PaintEventHandler(pictureBox_Paint);
			pictureBox1.MouseDown += new MouseEventHandler(pictureBox_mouse_down);
			pictureBox1.MouseMove += new MouseEventHandler(pictureBox_MouseMove);
			pictureBox1.MouseUp += new MouseEventHandler(pictureBox_MouseUp);
			pictureBox1.MouseWheel += new MouseEventHandler(mouseWheel_Click);
			// The tab control's and the form's handlers are taken off first, so each is there once
			// however many images are opened.
			tabControl.MouseDown -= new MouseEventHandler(TabControl_mouse_down);
			tabControl.MouseWheel -= new MouseEventHandler(mouseWheel_Click);
			this.MouseWheel -= new MouseEventHandler(mouseWheel_Click);
			// Removing a handler that is not attached does nothing in .NET, so this
			// remove-then-add keeps exactly one subscription each on the tab control and the form.
			tabControl.MouseDown += new MouseEventHandler(TabControl_mouse_down);
			tabControl.MouseWheel += new MouseEventHandler(mouseWheel_Click);
			this.MouseWheel += new MouseEventHandler(mouseWheel_Click);

			VScrollBar vScrollBar1 = new VScrollBar();
			HScrollBar hScrollBar1 = new HScrollBar();

			// The scroll bars start hidden; displayScrollBars, called after zooms below, decides
			// when they appear.
			hScrollBar1.Visible = false;
			vScrollBar1.Visible = false;

			vScrollBar1.Dock = DockStyle.Right;
			hScrollBar1.Dock = DockStyle.Bottom;

			hScrollBar1.Size = new System.Drawing.Size(pictureBox1.Height, scrollBarWidth);
			vScrollBar1.Size = new System.Drawing.Size(scrollBarWidth, pictureBox1.Width);

			vScrollBar1.Scroll += new ScrollEventHandler(handleScrollBars);
            hScrollBar1.Scroll += new ScrollEventHandler(handleScrollBars);
			hScrollBar1.MouseEnter +=  new System.EventHandler(this.HScrollMouseEnter);
			hScrollBar1.MouseLeave +=  new System.EventHandler(this.HScrollMouseLeave);
			vScrollBar1.MouseEnter +=  new  System.EventHandler(this.VScrollMouseEnter);
			vScrollBar1.MouseLeave +=  new  System.EventHandler(this.VScrollMouseLeave);
               
			//set my two scroll bars
			vScrollBar1.Maximum = CurrentRasterObj.numberOfLines;
			vScrollBar1.Minimum = 0;
			hScrollBar1.Maximum = CurrentRasterObj.ppl;
			hScrollBar1.Minimum = 0;
			hScrollBar1.LargeChange = 100;
			hScrollBar1.SmallChange = 20;
			vScrollBar1.LargeChange = 100;
			vScrollBar1.SmallChange = 20;
	
                // The scroll bars sit inside the picture box, so they cover its right and bottom
                // edges; the fence code allows for this with scrollBarWidth.
                pictureBox1.Controls.AddRange(
					new Control[] { vScrollBar1, hScrollBar1});
      
            tabPage.Controls.Add(pictureBox1);  
			tabControl.TabPages.Add(tabPage);
		}

		private void TextBox_mouse_down(System.Object sender, System.EventArgs e) 
		{
			MouseEventArgs m = (MouseEventArgs)e;
            // Right clicks are ignored unless this form is the top window. setButtonState runs
            // before the menu so its items match the current state.
            if (!this.isTopWindow)
            {
                return;
            }
            if(m.Button.Equals(MouseButtons.Right)) 
			{
                this.setButtonState();
                this.textContextMenu.Show((Control)sender, m.X, m.Y);
			}
		}

		private void VScrollMouseEnter(System.Object sender, System.EventArgs e)
		{
			VScrollBar vs = (VScrollBar)sender;
			// The form's cursor is saved on enter and put back on leave. Both bars share
			// lastScrollCursor.
			lastScrollCursor = this.Cursor;
			vs.Cursor = Cursors.Hand;
		}
		private void VScrollMouseLeave(System.Object sender, System.EventArgs e)
		{	
			VScrollBar vs = (VScrollBar)sender;
			vs.Cursor = lastScrollCursor;
		}		
		private void HScrollMouseEnter(System.Object sender, System.EventArgs e)
		{
			HScrollBar hs = (HScrollBar)sender;
			lastScrollCursor = this.Cursor;
			hs.Cursor = Cursors.Hand;
		}
		private void HScrollMouseLeave(System.Object sender, System.EventArgs e)
		{
			HScrollBar hs = (HScrollBar)sender;
			hs.Cursor =lastScrollCursor;
		}
		private void debounceTimerEvent(Object sender, EventArgs e)
		{
			// Fired by debounceTimer; clearing the flag lets TabControl_mouse_down accept clicks
			// again.
			debounceTimerFlag = false;

		}

		/// <summary>
		/// Starts a tab drag. The source is recorded only on a left press, only when a tab is
		/// selected and only when its header rectangle is not empty.
		/// </summary>
		private void tabControl_MouseDown(object sender, MouseEventArgs e)
		{
			TabControl tc = (TabControl)sender;

			if (e.Button == MouseButtons.Left)
			{
				if (tc.SelectedTab != null)
				{
					if (tc.GetTabRect(tc.SelectedIndex).IsEmpty == false)
					{
						_sourceTabPage = tc.SelectedTab;
					}
				}
			}
			// Passing the event to base.OnMouseDown raises the form's own MouseDown with
			// tab-control coordinates.
			base.OnMouseDown(e);
		} 
		
		private void tabControl_MouseMove(object sender, MouseEventArgs e)
		{
			TabControl tc = (TabControl)sender;

			if (e.Button == MouseButtons.Left)
			{
				if (_sourceTabPage != null)
				{
					// While dragging, the cursor shows where the tab would go: PanWest over an
					// earlier tab, PanEast over a later one, Default over the source itself and No
					// away from every header.
					TabPage tabPage = GetTabPageFromXY(tc, e.X, e.Y);
					if (tabPage != null)
					{
						if (tc.TabPages.IndexOf(tabPage) < tc.TabPages.IndexOf(_sourceTabPage))
						{
							base.Cursor = Cursors.PanWest;
						}
						else if (tc.TabPages.IndexOf(tabPage) > tc.TabPages.IndexOf(_sourceTabPage))
						{
							base.Cursor = Cursors.PanEast;
						}
						else
						{
							base.Cursor = Cursors.Default;
						}
					}
					else
					{
						base.Cursor = Cursors.No;
					}
				}
			}

			base.OnMouseMove(e);
		}

		
		/// <summary>
		/// Finishes a tab drag by moving the source tab next to the tab under the pointer.
		/// </summary>
		private void tabControl_MouseUp(object sender, MouseEventArgs e)
		{
			TabControl tc = (TabControl)sender;

			if (e.Button == MouseButtons.Left)
			{
				if (_sourceTabPage != null)
				{
					TabPage tabpage = GetTabPageFromXY(tc, e.X, e.Y);
					if (tabpage != null)
					{
						if (tabpage.Equals(_sourceTabPage) == false)
						{
							if (tc.TabPages.IndexOf(tabpage) < tc.TabPages.IndexOf(_sourceTabPage))
							{
								// The target's index is read again after the removal. Example with
								// tabs A,B,C,D: dragging C onto A removes C, A stays at 0, and C
								// is inserted there, giving C,A,B,D.
								tc.TabPages.Remove(_sourceTabPage);
								tc.TabPages.Insert(tc.TabPages.IndexOf(tabpage), _sourceTabPage);
								tc.SelectedTab = _sourceTabPage;
							}
							else if (tc.TabPages.IndexOf(tabpage) > tc.TabPages.IndexOf(_sourceTabPage))
							{
								tc.TabPages.Remove(_sourceTabPage);
								// Example dragging B onto D in A,B,C,D: after B is removed D is at
								// 2, and inserting at 3 gives A,C,D,B, so the tab lands after its
								// target.
								tc.TabPages.Insert(tc.TabPages.IndexOf(tabpage) + 1, _sourceTabPage);
								tc.SelectedTab = _sourceTabPage;
							}
						}
					}
				}
			}

			// The drag state and cursor are reset on every mouse up, for any button and even when
			// no move took place.
			_sourceTabPage = null;
			base.Cursor = Cursors.Default;

			base.OnMouseUp(e);
		}
		
		/// <summary>
		/// Returns the first tab whose header rectangle holds the point, or null for a point in the
		/// page area or past the last header.
		/// </summary>
		private static TabPage GetTabPageFromXY(TabControl tabcontrol, int x, int y)
		{
			for (int i = 0; i < tabcontrol.TabPages.Count; i++)
			{
				if (tabcontrol.GetTabRect(i).Contains(x, y))
				{
					return tabcontrol.TabPages[i];
				}
			}

			return null;
		}

#region Generic Mouse Event Handlers to Handle Focus Bugs

		/***************************************************** Mouse Event ***********************************************************
		 * 
		 * TabControl Mouse Events
		 *
		 * The mouse click events below handle mouse events selected on the tabControl *NOT* in the PictureBox.
		 * 1.) Mouse events are ignored when the window is not the top window.
		 * 2.) The TabPage under the mouse is selected before a context menu is shown.
		 * 3.) A right mouse button on a TabPage holding a text file shows the textContextMenu.
		 * 4.) A right mouse button on any other TabPage shows the ImageContextMenu.
		 * 5.) We use a timer to debounce all events, so only one event gets through to here per Window per 3 seconds.
		 *
		 *******************************************************************************************************************************/

		/** GroupView Mouse Down Event handler */
		private void TabControl_mouse_down(System.Object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			// Shows the context menu for the tab header under a right click, allowing at most one
			// accepted click per debounce period.
			if (!this.isTopWindow) {
				return;
			}
            if (this.debounceTimerFlag)
            {
                return;
            }

            // set the debounce timer and flag 
            this.debounceTimerFlag = true;
            // The flag is set for any accepted button before the right-button test, so a left
            // click also blocks right clicks until the 3000 ms timer fires.
            this.debounceTimer.Interval = 3000;
            this.debounceTimer.Enabled = true;

            if (e.Button.Equals(MouseButtons.Right) && tabControl.TabCount > 0)
            {

				bool textFile = false;

				TabControl tabControl1 = (TabControl)sender;
				int total = tabControl1.TabCount;
				// If no header holds the point, the index stays 0 and the first tab is used.
				int tabPageIndex = 0;
				for (int j=0; j<total; j++)
				{
					Rectangle r =  tabControl1.GetTabRect(j);
					if(r.Contains(e.Location)) {
						tabPageIndex = j;
						break;
					}
				}
				System.Windows.Forms.TabPage tabPage = tabControl1.TabPages[tabPageIndex];

				if (tabPage != null)
				{
					foreach (Object obj in tabPage.Controls)
					{
						// Only an exact RichTextBox control, as added by loadTextFile, marks the
						// page as a text file.
						if (obj.GetType().Equals(typeof(RichTextBox)))
						{
							textFile = true;
						}
					}
				}

				// to fix focus button and menu issues change the selected tab page
				tabControl1.SelectedTab = tabPage;
				if (textFile)
				{
					textContextMenu.Show((Control)sender, e.X, e.Y);
				}
				else
				{
					ImageContextMenu.Show((Control)sender, e.X, e.Y);
				}

			}
            else
            {
                // Clicks that are not right clicks, or that come while no tabs are open, are
                // passed on to the form's MouseDown. Debounced or non-top clicks are dropped
                // before this point.
                base.OnMouseDown(e);
            }
		}

#endregion

		/** pictureBox_MouseMove draws the fence while the mouse is pulled */
		private void pictureBox_MouseMove(object sender, MouseEventArgs e) 
		{
			
			//The mouse is down
			if (isInFenceMode) {
				// Acts only between a fence-mode press, which sets firstPoint, and the mouse up
				// that clears it.
				if(firstPoint){
					
					
					//get my selected tabpage
					TabPage the_tab_page = tabControl.SelectedTab;
					if(the_tab_page != null){	
					
						bool fitmode = true;
						// A tab without a Raster in its Tag is treated as fit mode.
						Raster my_obj = (Raster)the_tab_page.Tag;
						if(my_obj !=null)
							fitmode = my_obj.IsFit;
						//Picture box passed in.
						PictureBox my_box = GetPictureBox(the_tab_page);
						if(my_box.Image != null)
						{
                               System.Drawing.Size img_sz = my_box.Image.Size;
							   // Offsets place the centered image inside the box. Example: box
							   // 800x600 with image 400x300 gives 200,150, so X is kept in
							   // 200..600 and Y in 150..450. An image larger than the box gets
							   // offset 0 and is bounded by the box size instead.
							   int width_offset = (my_box.Width - img_sz.Width)/2;
							   int height_offset = (my_box.Height - img_sz.Height)/2;

							   if (width_offset < 0) {
								   width_offset = 0;
								   img_sz.Width = my_box.Width;
							   }

							   if (height_offset < 0) {
								   height_offset = 0;
								   img_sz.Height = my_box.Height;
							   }


							   System.Drawing.Point img_base_pt = e.Location;
							   //keep point within picture area
							   if(fitmode)
							   {
								   if (img_base_pt.X > (img_sz.Width + width_offset)){
									   img_base_pt.X = img_sz.Width + width_offset;
								   } else if (img_base_pt.X < (width_offset)) {
									   img_base_pt.X = width_offset;
								   }
								   if(img_base_pt.Y > (img_sz.Height+ height_offset)){
									   img_base_pt.Y = (img_sz.Height + height_offset);
								   }
								   if (img_base_pt.Y < (height_offset)) {
									   img_base_pt.Y = (height_offset);
								   }
							   }
							   else
							   {
								   // Outside fit mode, the far edges are pulled in by
								   // scrollBarWidth so the rectangle stays clear of the scroll
								   // bars.
								   if (img_base_pt.X > (img_sz.Width + width_offset- scrollBarWidth)) {
									   img_base_pt.X = (img_sz.Width + width_offset- scrollBarWidth);
								   } else if (img_base_pt.X < (width_offset)) {
									   img_base_pt.X = (width_offset);
								   }
								   if(img_base_pt.Y > (img_sz.Height + height_offset- scrollBarWidth)){
									   img_base_pt.Y = (img_sz.Height + height_offset- scrollBarWidth);
								   }
								   if (img_base_pt.Y < (height_offset)) {
									   img_base_pt.Y = (height_offset);
								   }
							   }
							   //sstart and stop points are equal at this point.
							   if (fenceStarted) {
								   imageViewDrawReversibleRectangle(mousePoint, rubberBandPoint, the_tab_page);
							   }		
							   fenceStarted = true;
							   rubberBandPoint = new System.Drawing.Point(img_base_pt.X,img_base_pt.Y);
							   imageViewDrawReversibleRectangle(mousePoint,rubberBandPoint, the_tab_page);
							}//picture box icon
					}//tab page is not null
				}	//First time mouse is down		
			}//if in fence mode
			}//mouse move event


		/** pictureBox_mouse_down zooms the image or starts a new fence */
		private void pictureBox_mouse_down(System.Object sender, System.EventArgs e)
		{
            if (!isTopWindow)
            {
                return;
            }
            MouseEventArgs m = (MouseEventArgs)e;
            
            // handle right mouse button
            if (m.Button.Equals(MouseButtons.Right)) {
                setButtonState();
                ImageContextMenu.Show((Control)sender, m.X, m.Y);
                return;
            }

				PictureBox pictureBox = null;
				Raster CurrentRasterObj = null;
				System.Windows.Forms.TabPage tabpage = tabControl.SelectedTab;

				if (tabpage != null)
				{
					CurrentRasterObj = (Raster)tabpage.Tag;
					if (CurrentRasterObj == null)
					{
						return;
					}
					pictureBox = GetPictureBox(tabpage);
					// inZoomedImage records whether the raster was already zoomed before this
					// click.
					if (CurrentRasterObj.ZoomMode)
					{
						CurrentRasterObj.inZoomedImage = true;
					}
					else
					{
						CurrentRasterObj.inZoomedImage = false;
					}
				}
				else
				{
					return;
				}

			System.Drawing.Point p = new System.Drawing.Point(m.X, m.Y);
			System.Drawing.Size imageSize = pictureBox.Image.Size;

			// The offsets are the image's margins inside the centered box, clamped at 0 when the
			// image is larger than the box.
			int offSetX = (pictureBox.Width - imageSize.Width) / 2;
			int offSetY = (pictureBox.Height - imageSize.Height) / 2;

			if(offSetX < 0) {
				offSetX = 0;
			}

			if(offSetY < 0) {
				offSetY = 0;
			}

			if (isInFenceMode == false)
            {
				//Sets and then restores the wait cursor for the picture box.
				Cursor cur = pictureBox.Cursor;
				pictureBox.Cursor =  Cursors.WaitCursor;
				
                // A true result means a zoom out has reached the fit level, so the image is
                // rescaled to fit instead of zoomed.
                fitOverRide = this.setZoomDisplayScale(CurrentRasterObj);

				// The click is converted to image coordinates. In fit mode the stored point is
				// moved a further 16 pixels up and left.
				mousePoint = new System.Drawing.Point(p.X - offSetX, p.Y - offSetY);
				CurrentRasterObj.AntiAlias = antiAlias;
				CurrentRasterObj.MouseMove = false;
				CurrentRasterObj.FenceMode = this.isInFenceMode;

				//if we are in fit mode, our offset is just a little off.
				if(CurrentRasterObj.IsFit)
				{
                    CurrentRasterObj.mousePoint.Y = mousePoint.Y -16;
                    CurrentRasterObj.mousePoint.X = mousePoint.X -16;
				}
				else
				{
					CurrentRasterObj.mousePoint.Y  = mousePoint.Y;
					CurrentRasterObj.mousePoint.X  = mousePoint.X;
				}

				try
				{
					if(fitOverRide)
					{
						// The fit path leaves zoom mode, resets the scroll bars and button state,
						// and restores the Default cursor instead of the saved one.
						pictureBox.Image = CurrentRasterObj.scaleRleData(pictureBox.Width, pictureBox.Height, true);
						CurrentRasterObj.ZoomMode = false;
						CurrentRasterObj.MouseMove = false;
						cur = Cursors.Default;
						resetScrollBars(pictureBox);
						setButtonState();
					}
					else
					{
						pictureBox.Image = CurrentRasterObj.scaleRleData(pictureBox.Width, pictureBox.Height, false);
					}
				}
				catch
				{
					MessageBox.Show("Error in scaling data", "ImageView Error",MessageBoxButtons.OK);
					return;
				}
			
				// LastActionType records the mode before this click, read before ZoomMode is
				// changed below; CurrentActionType is always Zoom.
				if (CurrentRasterObj.ZoomMode)
				{
					CurrentRasterObj.LastActionType = ActionTypes.Zoom;
				}
				else
				{
					CurrentRasterObj.LastActionType = ActionTypes.Fit;
				}

				if(!fitOverRide)
				{
					CurrentRasterObj.ZoomMode = true;
				}
				CurrentRasterObj.CurrentActionType = ActionTypes.Zoom;
				if(!fitOverRide)
				{
					CurrentRasterObj.ZoomMode = true;
					displayScrollBars(tabpage, CurrentRasterObj);
				}
				pictureBox.Cursor =  cur;	
				fitOverRide = false;
				pictureBox.Refresh();
			}
			else
			{
				// In fence mode the press is clamped to the image area. Example: with offsets
				// 200,150 and a 400x300 image, a press at (100,500) becomes (200,450).
				if (p.X < offSetX)
				{
					p.X = offSetX;
				}
				else if (p.X > offSetX + imageSize.Width)
				{
					p.X = offSetX + imageSize.Width;
				}

				if (p.Y < offSetY)
				{
					p.Y = offSetY;
				}
				else if (p.Y > offSetY + imageSize.Height)
				{
					p.Y = offSetY + imageSize.Height;
				}

				firstPoint = true;

				//overwrites previous fence
				//saves my mouse starting points
				mousePoint.X = p.X;
				mousePoint.Y = p.Y;

				//forget previous end points
				rubberBandPoint.X = 0;
				// A zero rubberBandPoint tells pictureBox_MouseUp that no drag followed this
				// press.
				rubberBandPoint.Y = 0;

				StatusText.Text = "Hold mouse down and pull box to desired size";

			}

            // A collection is forced after both the zoom and the fence branches, though not on the
            // early returns.
            System.GC.Collect();
		}

		/** setZoomDisplayScale */
		private bool setZoomDisplayScale(Raster pointerToCurrentRasterObj)
		{
			bool setToFit = false;

			if(pointerToCurrentRasterObj != null)
			{
				int fileWidth = pointerToCurrentRasterObj.rotation.getWidth
					(pointerToCurrentRasterObj.ppl,	pointerToCurrentRasterObj.numberOfLines);
				
				// This is integer division, converted to double afterward: a 5000-pixel-wide file
				// in a 1200-pixel form gives 4, not 4.17.
				double maxFileScale =  fileWidth / this.Width;
				
				// zoomMode NONE restores the stored scales, ZOOMIN zooms in, and ZOOMOUT zooms out.
				if(this.zoomMode == (int)ZOOM_MODE.NONE)
				{
					//resets scales back to original
					this.fileScale = pointerToCurrentRasterObj.FileScale;
					this.displayScale = pointerToCurrentRasterObj.DisplayScale;
				}
				else if(this.zoomMode == (int)ZOOM_MODE.ZOOMIN)
				{
					this.toolStripButtonZoomOut.Enabled = true;
					
					// A file level above 1 means the image is still reduced, so zooming in lowers
					// the level. Example: level 3 with max 4 goes to FileScale 2 and level 2.
					if(pointerToCurrentRasterObj.CurrentZoomLevel >1)
					{
						if (pointerToCurrentRasterObj.CurrentZoomLevel > maxFileScale)
						{
							// A level beyond the maximum jumps to max - 2, but never below 1. For
							// example, max 2 gives 0, which becomes 1.
							pointerToCurrentRasterObj.FileScale =
								maxFileScale - 2;
							pointerToCurrentRasterObj.CurrentZoomLevel =
								maxFileScale - 2;
							if (pointerToCurrentRasterObj.FileScale < 1)
							{
								pointerToCurrentRasterObj.FileScale = 1;
								pointerToCurrentRasterObj.CurrentZoomLevel =1;
							}
							pointerToCurrentRasterObj.ZoomMode = false;
							pointerToCurrentRasterObj.MouseMove = false;
							pointerToCurrentRasterObj.AntiAlias = this.antiAlias;
						}
						else
						{		pointerToCurrentRasterObj.FileScale =
									pointerToCurrentRasterObj.CurrentZoomLevel - 1;
								pointerToCurrentRasterObj.CurrentZoomLevel -= 1;
						}

						pointerToCurrentRasterObj.FenceFileScale =
							pointerToCurrentRasterObj.CurrentZoomLevel;
						pointerToCurrentRasterObj.DisplayScale = 1;
					}
					else
					{
						// At level 1 or below, zooming in magnifies on screen instead:
						// DisplayScale goes up by one, capped at 20, and the file scales reset to
						// 1.
						pointerToCurrentRasterObj.DisplayScale += 1;
						pointerToCurrentRasterObj.CurrentZoomLevel = 0;
						pointerToCurrentRasterObj.FenceFileScale =1;
						pointerToCurrentRasterObj.FileScale = 1;
						if(pointerToCurrentRasterObj.DisplayScale >20)
						{
							pointerToCurrentRasterObj.DisplayScale = 20;
						}
					}
				}
				else if(this.zoomMode == (int)ZOOM_MODE.ZOOMOUT)
				{
						// Zooming out first undoes any display magnification, one step per click.
						// Only when DisplayScale is back at 1 does it raise the file level.
						if (pointerToCurrentRasterObj.CurrentZoomLevel > 1 ||
							 pointerToCurrentRasterObj.DisplayScale == 1)
						{
							// Example with max 4: level 0 at DisplayScale 1 becomes level 1 and
							// FileScale 1. Once the level reaches max, the next zoom out sets
							// setToFit.
							if (pointerToCurrentRasterObj.CurrentZoomLevel < maxFileScale)
							{

								pointerToCurrentRasterObj.CurrentZoomLevel += 1;
								if (pointerToCurrentRasterObj.CurrentZoomLevel > maxFileScale)
								{
									pointerToCurrentRasterObj.FileScale =
										pointerToCurrentRasterObj.fitDisplayScale;
									// The level is clamped to max here, and FileScale takes the
									// raster's fit scale.
									pointerToCurrentRasterObj.CurrentZoomLevel = 
									pointerToCurrentRasterObj.CurrentZoomLevel = maxFileScale;
									setToFit = true;
								}
								else
								{
									pointerToCurrentRasterObj.FileScale = 
										pointerToCurrentRasterObj.CurrentZoomLevel;
								}
							}
							else
							{
								setToFit = true;
							}
						

							pointerToCurrentRasterObj.DisplayScale = 1;
						}
						else if(pointerToCurrentRasterObj.DisplayScale >= 2)
						{
						pointerToCurrentRasterObj.DisplayScale -=1;
							if(pointerToCurrentRasterObj.DisplayScale <1)
							{
								pointerToCurrentRasterObj.DisplayScale = 1;
							}
						}
				}
			
					this.displayScale = pointerToCurrentRasterObj.DisplayScale;
				// On fit, the form reports fitDisplayScale and the raster leaves zoom mode, so the
				// next click starts again from fit.
				if(setToFit)
				{
					//for setting the zoom function on a  successive click to 
					//the desired setting for a fit

					this.fileScale = pointerToCurrentRasterObj.fitDisplayScale;
					pointerToCurrentRasterObj.ZoomMode = false;
				}
				else
				{
					this.fileScale = pointerToCurrentRasterObj.FileScale;
				}
				// Shows file scale and display scale with one decimal in the current culture, e.g.
				// "Scale = 2.0:1.0".
				this.toolStripScale.Text = "Scale = " +
					fileScale.ToString("F1",
					CultureInfo.CurrentCulture.NumberFormat) +
					":" + this.displayScale.ToString("F1",
					CultureInfo.CurrentCulture.NumberFormat);
				this.mainToolStrip.Refresh();
			}
			return setToFit;
		}

		/** pictureBox_MouseUp * */
		private void pictureBox_MouseUp(object sender, MouseEventArgs e)
		{
			//Get currently selected TabPage

			if (rubberBandPoint.IsEmpty){	
				// With no drag since the press, only firstPoint is cleared and the user is
				// prompted again.
				firstPoint = false;
				if (isInFenceMode)
				{
					StatusText.Text = "Select a point to start a new fence ";
				}
				return;
			}
			
			System.Drawing.Point mouseUpPoints = rubberBandPoint;

			//Handle my fence
			if(isInFenceMode && firstPoint){
				firstPoint = false;
				fenceStarted = false;
				TabPage the_tab_page = tabControl.SelectedTab;

				// The last rubber band is drawn once more at the same corners it had on the final
				// move.
				imageViewDrawReversibleRectangle(mousePoint, rubberBandPoint, the_tab_page);

				Raster my_obj = (Raster)the_tab_page.Tag;
				if(my_obj!=null){

					//Picture box passed in.
					PictureBox my_box = GetPictureBox(the_tab_page);
					if(my_box !=null){
						
						//determine width and height of mouse points and get clipped fence size
						int fence_width = System.Math.Abs(mousePoint.X - mouseUpPoints.X);
						int fence_height = System.Math.Abs(mousePoint.Y - mouseUpPoints.Y);
                        // Fences under 5 pixels in both directions are dropped; firstPoint is
                        // already false, so a new press is needed.
                        if (fence_width < 5 && fence_height < 5) {
							return;
						}
                        //center on mouse points
                        mousePoint.X = (mousePoint.X + mouseUpPoints.X)/2;
                        mousePoint.Y = (mousePoint.Y + mouseUpPoints.Y)/2;

						//Focus point fix with scroolBar
						if (my_obj.IsFit)
						{
							mousePoint.X -= this.scrollBarWidth;
							mousePoint.Y -= this.scrollBarWidth;
						}
						else
						{
							mousePoint.X += this.scrollBarWidth;
							mousePoint.Y += this.scrollBarWidth;
						}
						
						double widthScale;
						double heightScale;
						double scaledFenceHeight;

						if(my_obj.ZoomMode)
						{
							double scaledFenceWidth;
							if(my_obj.DisplayScale > 1)
							{
								scaledFenceWidth = fence_width/my_obj.DisplayScale;
								scaledFenceHeight = fence_height/my_obj.DisplayScale;
							}
							else
							{
								scaledFenceWidth = my_obj.windowSizeInfo.fileScale * fence_width;
								scaledFenceHeight =my_obj.windowSizeInfo.fileScale * fence_height;
							}

							// A fence smaller than the box gives a negative ratio, meaning
							// magnification. Example: a 200-wide fence at fileScale 1 in an
							// 800-wide box gives -4. A larger fence gives its size divided by the
							// box, plus 0.5.
							if(scaledFenceWidth < my_box.Width)
							{
								widthScale = my_box.Width/scaledFenceWidth;
								widthScale *= -1;
							}
							else
							{
								widthScale = scaledFenceWidth/my_box.Width + 0.5;
							}
							if(scaledFenceHeight < my_box.Height)
							{
								heightScale = my_box.Height/scaledFenceHeight;
								heightScale *=-1;
							}
							else
							{
								heightScale =scaledFenceHeight/ my_box.Height + .5;
							}

						}
						else
						{
                            // Outside zoom mode the fence size is scaled by trueFitScale and
                            // divided by the box size, so the result is a reduction factor.
                            widthScale = my_obj.windowSizeInfo.trueFitScale * fence_width;
                            heightScale = my_obj.windowSizeInfo.trueFitScale * fence_height;
                            widthScale /= (double)my_box.Width;
                            heightScale /=  ((double)my_box.Height);
						}
	
						
						//Do not allow negative values below -100
						if(widthScale < -100)
						{
							widthScale = -100;
						}
                        if (heightScale < -100.0)
                        {
                            heightScale = -100.0;
                        }
						//pick the larger scale
						fileScale = System.Math.Max(widthScale, heightScale);

						// A value that rounds to 0, such as 0.3, becomes display scale 2 at file
						// scale 1.
						if(System.Math.Round(fileScale, System.MidpointRounding.ToEven) == 0)
						{
							displayScale = 2;
							fileScale = 1;
                        }
                        else if(fileScale <=  -1)
						{
							// Example: -4 gives |-4.5| = 4.5, truncated to display scale 4 at file
							// scale 1. The result is capped at 20.
							displayScale = (int)System.Math.Abs(fileScale - .5);
							if(displayScale >20)
							{
								displayScale = 20;
							}
							fileScale = 1;
						}
						else
						{
							// A positive value, such as 2.6, is kept as the file scale with no
							// display magnification.
							displayScale = 1;
						}
						my_obj.FenceFileScale = fileScale;
						my_obj.DisplayScale = displayScale;
						my_obj.FenceMode = this.isInFenceMode;
						//get my new values and display them in the control and my scale function
						toolStripScale.Text = "Scale = " +
							fileScale.ToString("f1",
							CultureInfo.CurrentCulture.NumberFormat)
							+ ":" + this.displayScale.ToString("f1",
							CultureInfo.CurrentCulture.NumberFormat);

						// The offsets come from the image before rescaling, which turns the fence
						// center into image coordinates for scaleRleData.
						int x_offset = (my_box.Width - my_box.Image.Size.Width)/2;
						int y_offset = (my_box.Height - my_box.Image.Size.Height)/2;
                        
						my_obj.mousePoint = new System.Drawing.Point(mousePoint.X - x_offset, mousePoint.Y - y_offset);
                            
						//scale the data which will give us a new image
						my_box.Image = my_obj.scaleRleData(my_box.Width, my_box.Height, false);

						//make sure we display the scroll bars
						displayScrollBars(the_tab_page, my_obj);
						StatusText.Text = "Select a point to start a new fence ";
						
						// LastActionType records the mode before the fence; ZoomMode is forced on
						// afterward, so the next click zooms from this scale.
						if (my_obj.ZoomMode)
						{
							my_obj.LastActionType = ActionTypes.Zoom;
						}
						else
						{
							my_obj.LastActionType = ActionTypes.Fit;
						}

						//this will force us to zoom the image on a successive mouse events.
						my_obj.CurrentActionType = ActionTypes.Zoom;
                        my_obj.ZoomMode = true;

						toolStripButtonZoomOut.Enabled = true;
						//refresh the picture bos and force the garbage collector for good messure
						my_box.Refresh();
						System.GC.Collect();
					}
				}
			}
		}
	}
}
