/*
 * Toolbar and menu handlers for the main image window: they show or hide image controls depending
 * on whether any pages are open, change the image in the selected tab, switch the zoom and fence
 * modes, close pages, and open settings dialogs. Each tab page's Tag holds either a txtfileinfo or
 * a Raster. A raster with IsLead set is a LeadRaster, whose viewer image LEADTOOLS commands change
 * in place. Any other raster gets a flag or rotation state set, then is re-rendered through
 * scaleRleData into the page's PictureBox. The handlers share form fields such as zoomMode,
 * isInFenceMode, antiAlias, filterBlack and groupProcessingInProgress, and most of them end with
 * setButtonState so the toolbar matches the new state.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using Leadtools.Codecs;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using Leadtools.ImageProcessing.Effects;
using Leadtools.WinForms;
using static Pelvobex.Imager.ImageHelper;

namespace Pelvobex.Imager
{
    /// <summary>
    /// The Top level form for this application
    /// </summary>
    public partial class ImageView : Form
    {
        /// <summary>
        /// Makes every image-related menu item, toolbar button and separator visible, for use once
        /// a page with an image is open. It only sets Visible and a tooltip; enabled states are
        /// left to setButtonState.
        /// </summary>
        private void setImageControlOptionsOn()
        {
            // Layout is suspended while about thirty items change visibility, so the form lays out
            // once at ResumeLayout rather than after each change.
            SuspendLayout();
            fileMenuAutoOrient.Visible = true;
            fileMenuClose.Visible = true;
            fileMenuCloseAll.Visible = true;
            fileMenuPrint.Visible = true;
            fileMenuPrintPreview.Visible = true;
            fileMenuFileInfo.Visible = true;
            toolStripScale.Visible = true;
            toolStripButtonClose.Visible = true;
            toolStripImageDropDownMenu.Visible = true;
            toolStripButtonFenceMode.Visible = true;
            toolStripButtonPrint.Visible = true;
            toolStripButtonRotateLeft.Visible = true;
            toolStripButtonRotateRight.Visible = true;
            toolStripButtonFlipHorizontal.Visible = true;
            toolStripButtonFlipVertical.Visible = true;
            toolStripInvertButton.Visible = true;
            toolStripButtonAntiAlias.Visible = true;
            toolStripButtonFilterblack.Visible = true;
            toolStripButtonUnDo.Visible = true;
            toolStripButtonFit.Visible = true;
            toolStripButtonZoomIn.Visible = true;
            toolStripButtonZoomOut.Visible = true;
            toolBoxMenuColorBars.Visible = true;
            toolBoxMenuLineOnOff.Visible = true;
            toolBoxMenuLineRotation.Visible = true;
            toolBoxMenuColorPicker.ToolTipText = "Used to set the color of the reference line, bars and image edge rectangle.";
            toolStripSortButton.Visible = true;
            toolStripSeparator10.Visible = true;
            toolStripSeparator9.Visible = true;
            toolStripSeparator7.Visible = true;
            toolStripSeparator8.Visible = true;
            toolStripSeparator6.Visible = true;
            imageContextMenuFileInfo.Visible = true;
            saveAsToolStripMenuItem.Visible = true;
            sendToolStripMenuItem.Visible = true;
            toolStripSeparator19.Visible = true;

            ResumeLayout();
        }

        /// <summary>
        /// Hides the image-editing controls. When pages are still open, it keeps the items that act
        /// on whole files (file info, sort, save as, send). When no pages remain, it also hides
        /// printing, saving and the reference-line tools.
        /// </summary>
        private void setImageControlOptionsOff()
        {
            SuspendLayout();

            fileMenuFileInfo.Visible = false;///visible only when a file is open
            fileMenuClose.Visible = false;
            fileMenuCloseAll.Visible = false;
            // The time stamp button is set visible even in this reduced state.
            toolStripButtonTimeStamp.Visible = true;
            toolStripButtonFlipHorizontal.Visible = false;
            toolStripButtonFlipVertical.Visible = false;
            toolStripInvertButton.Visible = false;
            toolStripButtonClose.Visible = false;
            toolStripImageDropDownMenu.Visible = false;
            toolStripButtonFenceMode.Visible = false;
            toolStripButtonZoomIn.Visible = false;
            toolStripButtonZoomOut.Visible = false;

            // At least one page is still open, so the file-level commands stay available.
            if (tabControl.TabCount > 0)
            {
                fileMenuFileInfo.Visible = true;
                // The print items are only turned on here when pages exist but none is selected.
                // With a selected tab they keep whatever visibility they already had.
                if (tabControl.SelectedTab == null)
                {
                    fileMenuPrint.Visible = true;
                    fileMenuPrintPreview.Visible = true;
                    toolStripButtonPrint.Visible = true;
                }
                toolStripSortButton.Visible = true;
                saveAsToolStripMenuItem.Visible = true;
                sendToolStripMenuItem.Visible = true;
                toolStripSeparator19.Visible = true;
            }
            else
            {
                fileMenuPrint.Visible = false;
                fileMenuPrintPreview.Visible = false;
                toolStripButtonPrint.Visible = false;
                saveAsToolStripMenuItem.Visible = false;
                sendToolStripMenuItem.Visible = false;
                toolBoxMenuColorBars.Visible = false;
                toolBoxMenuLineOnOff.Visible = false;
                toolBoxMenuLineRotation.Visible = false;
                toolStripSortButton.Visible = false;
            }
            // These transform, undo and fit buttons and their separators are hidden whether or not
            // pages remain.
            toolStripButtonRotateLeft.Visible = false;
            toolStripButtonRotateRight.Visible = false;
            toolStripButtonAntiAlias.Visible = false;
            toolStripButtonFilterblack.Visible = false;
            toolStripButtonUnDo.Visible = false;
            toolStripButtonFit.Visible = false;
            toolStripSeparator10.Visible = false;
            toolStripSeparator19.Visible = false;
            toolStripSeparator9.Visible = false;
            toolStripSeparator7.Visible = false;
            toolStripSeparator8.Visible = false;
            toolStripSeparator6.Visible = false;
            // While closeAll_Click runs, groupProcessingInProgress is true, so the stored status
            // text survives its call to this method. Single closes clear it.
            if (!groupProcessingInProgress)
            {
                lastStatusText = "";
            }
            ResumeLayout();
        }
        /// <summary>
        /// Rotates the selected page a quarter turn to the left. A LeadRaster is rotated in its
        /// viewer image. Any other raster gets a display rotation state and is redrawn. Nothing
        /// happens when no tab is selected or the Tag is null.
        /// </summary>
        private void rotateLeft_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null)
            {
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster != null && cRaster.IsLead)
                {
                    LeadRaster leadRaster = (LeadRaster)cRaster;
                    // LEADTOOLS takes the angle in hundredths of a degree, so -9000 is 90 degrees,
                    // opposite in sign to rotateRight_Click. Resize grows the canvas to hold the
                    // turned image, and the uncovered area is filled with white.
                    IRasterCommand rotateCommand = new RotateCommand(-9000, RotateCommandFlags.Resize | RotateCommandFlags.Bicubic, Leadtools.RasterColor.FromGdiPlusColor(System.Drawing.Color.White));
                    rotateCommand.Run(leadRaster.Viewer.Image);
                }
                else if (cRaster != null)
                {
                    // Non-Lead rasters are not altered in memory. DisplayRotation records the
                    // turn, and scaleRleData applies it when it renders a new bitmap for the
                    // PictureBox.
                    PictureBox cPictureBox = GetPictureBox(tabPage);
                    cRaster.rotation.DisplayRotation = RotateState.RotationAngles.RotateLeft;
                    // In zoom mode the raster is re-rendered with the last argument false after
                    // MouseMove is set, and the scroll bars are redrawn for the zoomed view.
                    // Otherwise it is re-rendered with true at the PictureBox size.
                    if (cRaster.ZoomMode)
                    {
                        cRaster.MouseMove = true;
                        cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, false);
                        displayScrollBars(tabPage, cRaster);
                    }
                    else
                    {
                        cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                    }
                    cPictureBox.Refresh();
                    // The opposite turn is recorded on purpose. UnDo_Click dispatches on
                    // LastActionType, so recording RotateRight makes an undo call
                    // rotateRight_Click, which reverses this rotation.
                    cRaster.LastActionType = ActionTypes.RotateRight;
                    cRaster.CurrentActionType = ActionTypes.RotateRight;
                }
            }
        }

        /// <summary>
        /// Mirror of rotateLeft_Click that turns a quarter turn to the right. The LEADTOOLS angle
        /// is +9000.
        /// </summary>
        private void rotateRight_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null)
            {
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster != null && cRaster.IsLead)
                {
                    LeadRaster leadRaster = (LeadRaster)cRaster;
                    IRasterCommand rotateCommand = new RotateCommand(9000, RotateCommandFlags.Resize | RotateCommandFlags.Bicubic, Leadtools.RasterColor.FromGdiPlusColor(System.Drawing.Color.White));
                    rotateCommand.Run(leadRaster.Viewer.Image);
                }
                else if (cRaster != null)
                {
                    PictureBox cPictureBox = GetPictureBox(tabPage);
                    cRaster.rotation.DisplayRotation = RotateState.RotationAngles.RotateRight;
                    if (cRaster.ZoomMode)
                    {
                        cRaster.MouseMove = true;
                        cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, false);
                        displayScrollBars(tabPage, cRaster);
                    }
                    else
                    {
                        cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                    }
                    cPictureBox.Refresh();
                    // RotateLeft is recorded so that UnDo_Click reverses this turn by calling
                    // rotateLeft_Click.
                    cRaster.LastActionType = ActionTypes.RotateLeft;
                    cRaster.CurrentActionType = ActionTypes.RotateLeft;
                }
            }
        }

        /// <summary>
        /// Inverts the selected image. A LeadRaster gets InvertCommand run on its viewer image. Any
        /// other raster has its InvertBitmap flag flipped and is re-rendered, so calling this twice
        /// returns to the original.
        /// </summary>
        private void invert_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null)
            {
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster != null && cRaster.IsLead)
                {
                    LeadRaster leadRaster = (LeadRaster)cRaster;
                    IRasterCommand invertCommand = new InvertCommand();
                    invertCommand.Run(leadRaster.Viewer.Image);
                }
                else
                {
                    // Both the raster and its PictureBox must exist; otherwise the click does
                    // nothing.
                    PictureBox cPictureBox = GetPictureBox(tabPage);
                    if (cRaster != null && cPictureBox != null)
                    {
                        if (cRaster.InvertBitmap)
                        {
                            cRaster.InvertBitmap = false;
                        }
                        else
                        {
                            cRaster.InvertBitmap = true;
                        }
                        // setButtonState runs after the flag changes and before the redraw, so the
                        // toolbar reflects the new inverted state.
                        setButtonState();
                        if (cRaster.ZoomMode)
                        {
                            cRaster.MouseMove = true;
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, false);
                        }
                        else
                        {
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                        }
                        // Invert is its own undo: UnDo_Click calls this handler again, which flips
                        // the flag back.
                        cRaster.LastActionType = ActionTypes.Invert;
                        cRaster.CurrentActionType = ActionTypes.Invert;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles anti-aliasing for the selected page and stores the new choice in the
        /// "Settings/antiAlias" profile value as 1 or 0. The wait cursor is shown for the whole
        /// call and restored at the end, even when no tab is selected.
        /// </summary>
        private void antiAlias_Click(object sender, EventArgs e)
        {
            Cursor originalCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null)
            {
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster != null)
                {
                    try
                    {
                        // The form-wide antiAlias field is first loaded from this raster's own
                        // flag and then inverted. The registry and the raster both end up holding
                        // the new value, and OnFit_Click later copies this field onto whichever
                        // raster it fits.
                        antiAlias = cRaster.AntiAlias;
                        if (antiAlias)
                        {
                            reg.WriteProfileInt("Settings", "antiAlias", 0);
                            antiAlias = false;
                        }
                        else
                        {
                            antiAlias = true;
                            reg.WriteProfileInt("Settings", "antiAlias", 1);
                        }
                        cRaster.AntiAlias = antiAlias;
                        if (cRaster.IsLead)
                        {
                            LeadRaster leadRaster = (LeadRaster)cRaster;
                            if (antiAlias)
                            {
                                // Turning the filter on runs the LEADTOOLS anti-aliasing command
                                // on the viewer image in place.
                                IRasterCommand antiAliasCommand = new AntiAliasingCommand(2, 3, AntiAliasingCommandType.Type1);
                                antiAliasCommand.Run(leadRaster.Viewer.Image);

                            }
                            else
                            {
                                // The command cannot be reversed, so turning the filter off
                                // reloads the file from disk. The path is taken from the tab's
                                // tooltip, and only page 1 is loaded; bitsPerPixel 0 keeps the
                                // file's own depth.
                                RasterCodecs codecs = new RasterCodecs();
                                leadRaster.Viewer.Image = codecs.Load(tabPage.ToolTipText, 0, Leadtools.Codecs.CodecsLoadByteOrder.BgrOrGray, 1, 1);
                                codecs = null;
                            }
                        }
                        else if (cRaster.ZoomMode)
                        {
                            cRaster.MouseMove = true;
                            PictureBox cPictureBox = GetPictureBox(tabPage);
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, false);
                            cPictureBox.Refresh();
                            cPictureBox.Update();
                        }
                        else
                        {
                            // A fitted, non-Lead view is redrawn through OnFit_Click, which also
                            // sets the raster's AntiAlias from the shared field and resets
                            // zoom-out mode.
                            OnFit_Click(this, e);
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        MessageBox.Show("To little memory to complete filter processing. Remove files to free up memory.", "ImageView Error", MessageBoxButtons.OK);
                        if (antiAlias)
                        {
                            reg.WriteProfileInt("Settings", "antiAlias", 0);
                            antiAlias = false;
                        }
                        else
                        {
                            antiAlias = true;
                            reg.WriteProfileInt("Settings", "antiAlias", 1);
                        }
                        cRaster.AntiAlias = antiAlias;
                    }
                    catch
                    {
                        MessageBox.Show("Error in processing data", "ImageView Error", MessageBoxButtons.OK);
                        if (antiAlias)
                        {
                            reg.WriteProfileInt("Settings", "antiAlias", 0);
                            antiAlias = false;
                        }
                        else
                        {
                            antiAlias = true;
                            reg.WriteProfileInt("Settings", "antiAlias", 1);
                        }
                        cRaster.AntiAlias = antiAlias;
                    }
                }
                // This runs whether or not the processing succeeded. The collection is forced
                // because the re-rendered bitmaps and reloaded images are large.
                setButtonState();
                GC.Collect();
            }
            Cursor = originalCursor;
        }

        /// <summary>
        /// Toggles black filtering on the selected raster and re-renders it. Unlike anti-aliasing,
        /// the choice is kept only in the shared filterBlack field and on the raster, not in the
        /// registry.
        /// </summary>
        private void toolStripButtonFilterblack_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null)
            {
                Cursor originalCursor = Cursor;
                Cursor = Cursors.WaitCursor;
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster != null)
                {
                    try
                    {
                        // The shared field is synced from the raster's flag before it is inverted,
                        // so each page toggles from its own state.
                        filterBlack = cRaster.FilterBlack;
                        if (filterBlack)
                        {
                            filterBlack = false;
                        }
                        else
                        {
                            filterBlack = true;
                        }
                        cRaster.FilterBlack = filterBlack;
                        if (cRaster.ZoomMode)
                        {
                            cRaster.MouseMove = true;
                            PictureBox cPictureBox = GetPictureBox(tabPage);
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, false);
                            cPictureBox.Refresh();
                            cPictureBox.Update();
                        }
                        else
                        {
                            // The fitted path repeats the fit steps inline: it clears ZoomMode and
                            // MouseMove, reapplies the shared antiAlias value, renders at the
                            // PictureBox size and resets the scroll bars.
                            cRaster.ZoomMode = false;
                            cRaster.MouseMove = false;
                            cRaster.AntiAlias = antiAlias;
                            PictureBox cPictureBox = GetPictureBox(tabPage);
                            if (cPictureBox != null)
                            {
                                cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                                cPictureBox.Refresh();
                                resetScrollBars(cPictureBox);
                            }
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        MessageBox.Show("To little memory to complete filter processing. Remove files to free up memory.", "ImageView Error", MessageBoxButtons.OK);
                        if (filterBlack)
                        {
                            filterBlack = false;
                        }
                        else
                        {
                            filterBlack = true;
                        }
                        cRaster.FilterBlack = filterBlack;
                    }
                    catch
                    {
                        MessageBox.Show("Error in processing data", "ImageView Error", MessageBoxButtons.OK);
                        if (filterBlack)
                        {
                            filterBlack = false;
                        }
                        else
                        {
                            filterBlack = true;
                        }
                        cRaster.FilterBlack = filterBlack;
                    }
                }
                Cursor = originalCursor;
                setButtonState();
                GC.Collect();
            }
        }

        /// <summary>
        /// Opens the file extensions dialog modally and disposes it when it closes.
        /// </summary>
        private void fileMenuSetFileAssociations_Click(object sender, EventArgs e)
        {
            using (FileExtensionsDialog myDlg = new FileExtensionsDialog())
            {
                myDlg.ShowDialog();
            }
        }
        /// <summary>
        /// Mirrors the selected image left to right. Pages whose Tag is a txtfileinfo are skipped,
        /// because they hold no Raster to cast.
        /// </summary>
        private void flipHorizontal_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null && tabPage.Tag.GetType() != typeof(txtfileinfo))
            {
                Raster cRaster = (Raster)tabPage.Tag;
                Cursor originalCursor = Cursor;
                Cursor = Cursors.WaitCursor;
                // A LeadRaster is flipped in place by FlipCommand(true); in this file, true is
                // used for the horizontal flip and false for the vertical one.
                if (cRaster.IsLead)
                {
                    LeadRaster leadRaster = (LeadRaster)cRaster;
                    IRasterCommand flipHorizontalCommand = new FlipCommand(true);
                    flipHorizontalCommand.Run(leadRaster.Viewer.Image);
                }
                else
                {
                    PictureBox cPictureBox = GetPictureBox(tabPage);
                    if (cRaster != null)
                    {
                        // For non-Lead rasters the flip is stored as a display state and applied
                        // when scaleRleData renders the new bitmap.
                        cRaster.rotation.DisplayRotation = RotateState.RotationAngles.FlipHorizontal;
                        if (cRaster.ZoomMode)
                        {
                            cRaster.MouseMove = true;
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, false);
                        }
                        else
                        {
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                        }
                        cPictureBox.Refresh();
                        // Recording FlipHorizontal makes UnDo_Click call this handler again, which
                        // reverses the mirror.
                        cRaster.LastActionType = ActionTypes.FlipHorizontal;
                        cRaster.CurrentActionType = ActionTypes.FlipHorizontal;
                        setButtonState();
                    }
                }
                Cursor = originalCursor;
            }
        }//flipHorizontal_Click
        /// <summary>
        /// Vertical counterpart of flipHorizontal_Click. Here the wait cursor is shown only while a
        /// non-Lead raster is re-rendered.
        /// </summary>
        private void flipVertical_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null && tabPage.Tag.GetType() != typeof(txtfileinfo))
            {
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster.IsLead)
                {
                    LeadRaster leadRaster = (LeadRaster)cRaster;
                    IRasterCommand flipHorizontalCommand = new FlipCommand(false);
                    flipHorizontalCommand.Run(leadRaster.Viewer.Image);
                }
                else
                {
                    PictureBox cPictureBox = GetPictureBox(tabPage);
                    if (cRaster != null)
                    {
                        Cursor originalCursor = Cursor;
                        Cursor = Cursors.WaitCursor;
                        cRaster.rotation.DisplayRotation = RotateState.RotationAngles.FlipVertical;
                        if (cRaster.ZoomMode)
                        {
                            cRaster.MouseMove = true;
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, false);
                        }
                        else
                        {
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                        }
                        cPictureBox.Refresh();
                        cRaster.LastActionType = ActionTypes.FlipVertical;
                        cRaster.CurrentActionType = ActionTypes.FlipVertical;
                        setButtonState();
                        Cursor = originalCursor;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the last recorded action on the selected raster by running the matching handler
        /// again. For rotations it runs the opposite turn, which those handlers record for this
        /// purpose. For zoom it restores a saved view point and scale.
        /// </summary>
        private void UnDo_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null && tabPage.Tag.GetType() != typeof(txtfileinfo))
            {
                PictureBox cPictureBox = GetPictureBox(tabPage);
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster != null && cPictureBox != null)
                {
                    int pointType;
                    // With nothing recorded, the raster is simply redrawn fitted to the PictureBox
                    // with its scroll bars reset.
                    if (cRaster.LastActionType == ActionTypes.NoAction)
                    {
                        cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                        resetScrollBars(cPictureBox);
                        cPictureBox.Refresh();
                    }
                    else if (cRaster.LastActionType == ActionTypes.FlipHorizontal)
                    {
                        // Flip, rotate and invert are undone by running the recorded handler with
                        // a null EventArgs. Those handlers then overwrite both action fields
                        // before the swap below.
                        flipHorizontal_Click(this, null);
                    }
                    else if (cRaster.LastActionType == ActionTypes.FlipVertical)
                    {
                        flipVertical_Click(this, null);
                    }
                    else if (cRaster.LastActionType == ActionTypes.RotateLeft)
                    {
                        rotateLeft_Click(this, null);
                    }
                    else if (cRaster.LastActionType == ActionTypes.RotateRight)
                    {
                        rotateRight_Click(this, null);
                    }
                    else if (cRaster.LastActionType == ActionTypes.Invert)
                    {
                        invert_Click(this, null);
                    }
                    else if (cRaster.LastActionType == ActionTypes.Zoom)
                    {
                        // currentLastPoint selects which of two saved zoom snapshots to restore. A
                        // value of 3 returns early, which also skips the action swap at the end.
                        pointType = cRaster.currentLastPoint;
                        if (pointType == 3)
                        {///nothing there to undo
                            return;
                        }
                        // Any positive value other than 3 restores lastPoint[0], and zero or a
                        // negative value restores lastPoint[1]. For example, currentLastPoint 1
                        // reads index 0 and currentLastPoint 0 reads index 1.
                        if (pointType > 0)
                        {
                            pointType = 0;
                        }
                        else
                        {
                            pointType = 1;
                        }
                        // A snapshot taken while fitted is restored by a plain fit render. A
                        // zoomed snapshot with displayScale 0 holds nothing usable, so the method
                        // returns without swapping the action fields.
                        if (!cRaster.lastPoint[pointType].fit)
                        {
                            if (cRaster.lastPoint[pointType].displayScale == 0)
                            {
                                return;
                            }
                            else
                            {
                                // The saved point and scales are restored. FenceFileScale is given
                                // the same file scale, so a later fence zoom starts from the
                                // restored scale.
                                cRaster.CurrentPoint = cRaster.lastPoint[pointType].Point;
                                cRaster.DisplayScale = cRaster.lastPoint[pointType].displayScale;
                                cRaster.FileScale = cRaster.lastPoint[pointType].fileScale;
                                cRaster.FenceFileScale = cRaster.lastPoint[pointType].fileScale;
                                cRaster.MouseMove = true;
                                cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, false);
                                displayScrollBars(tabPage, cRaster);
                            }
                        }
                        else
                        {
                            cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                            resetScrollBars(cPictureBox);
                        }
                        cPictureBox.Refresh();
                    }
                    // Current and last actions are swapped, so a second undo acts as a redo. After
                    // undoing a left turn, rotateRight_Click sets both fields to RotateLeft, so
                    // the next undo turns left again.
                    ImageView.ActionTypes act = cRaster.CurrentActionType;
                    cRaster.CurrentActionType = cRaster.LastActionType;
                    cRaster.LastActionType = act;
                }
            }
        }

        /// <summary>
        /// Shows the file information dialog for the selected page, passing the page itself, and
        /// disposes the dialog afterwards.
        /// </summary>
        private void fileMenuFileInfo_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null)
            {
                using (ImageFileInfo info = new ImageFileInfo(tabPage))
                {
                    info.ShowDialog();
                }
            }
        }

        /// <summary>
        /// turn of all the special viewing modes and resizes the file to fit display area
        /// </summary>
        private void OnFit_Click(object sender, System.EventArgs e)
        {
            // Does nothing when no pages are open. Otherwise the selected raster leaves zoom mode,
            // and it gets the shared antiAlias setting.
            if (tabControl.TabCount > 0)
            {
                this.Cursor = Cursors.WaitCursor;
                TabPage tabPage = tabControl.SelectedTab;
                if (tabPage != null && tabPage.Tag.GetType() != typeof(txtfileinfo))
                {
                    Raster cRaster = (Raster)tabPage.Tag;
                    if (cRaster == null) { return; }
                    PictureBox cPictureBox = GetPictureBox(tabPage);
                    cRaster.ZoomMode = false;
                    cRaster.MouseMove = false;
                    cRaster.AntiAlias = antiAlias;
                    // Only zoom-out mode is cancelled here. Zoom-in mode stays active along with
                    // its cursor.
                    if (zoomMode == (int)ZOOM_MODE.ZOOMOUT)
                    {
                        zoomMode = (int)ZOOM_MODE.NONE;
                        cPictureBox.Cursor = Cursors.Default;
                    }
                    // A LeadRaster is fitted by its viewer's Fit size mode with the scale factor
                    // reset to 1, so no PictureBox rendering is involved.
                    if (cRaster.IsLead)
                    {
                        LeadRaster leadRaster = (LeadRaster)cRaster;
                        RasterImageViewer viewer = leadRaster.Viewer;
                        viewer.SizeMode = RasterViewerSizeMode.Fit;
                        viewer.ScaleFactor = 1;
                        viewer.Update();
                    }
                    else if(cPictureBox != null)
                    {
                        cPictureBox.Image = cRaster.scaleRleData(cPictureBox.Width, cPictureBox.Height, true);
                        cPictureBox.Refresh();
                        resetScrollBars(cPictureBox);
                    }
                }
                this.Cursor = Cursors.Default;
                setButtonState();
                // Zoom out is disabled after setButtonState, so a fitted view leaves it off
                // regardless of what setButtonState chose.
                toolStripButtonZoomOut.Enabled = false;
            }
        }

        /// <summary>
        /// Toggles fence mode, in which the user picks points on the image. Entering it cancels any
        /// zoom-in or zoom-out mode and puts a prompt in the status bar. Leaving it clears the
        /// prompt and restores the default cursor.
        /// </summary>
        private void fenceMode_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            PictureBox cPictureBox = GetPictureBox(tabPage);
            if (isInFenceMode)
            {
                isInFenceMode = false;
                StatusText.Text = " ";
                if (cPictureBox != null) cPictureBox.Cursor = Cursors.Default;
            }
            else
            {
                isInFenceMode = true;
                StatusText.Text = "click on first point";
                zoomMode = (int)ZOOM_MODE.NONE;
                // The fence cursor is first created from the embedded resource. The next two lines
                // load the same cursor file from the Resources folder next to the executable
                // through a native call. Reflection then writes that native handle into the
                // Cursor's private handle field, so the object shows the file-loaded cursor.
                Cursor cursor = new Cursor(this.GetType(), "Resources.ZoomFence.cur");
                IntPtr handle = NativeMethods.LoadCursorFromFile(System.Windows.Forms.Application.StartupPath + "\\Resources\\ZoomFence.cur");
                cursor.GetType().InvokeMember("handle", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, cursor, new object[] { handle }, CultureInfo.CurrentCulture);
                if (cPictureBox != null) cPictureBox.Cursor = cursor;
            }
            setButtonState();
        }

        /// <summary>
        /// Toggles zoom-in mode: the first click sets the zoom-in cursor and turns fence mode off,
        /// and a second click returns to no zoom mode.
        /// </summary>
        private void zoomIn_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            // A selected page with a null raster aborts the click. Text pages and the no-selection
            // case fall through to the toggle below.
            if (tabPage != null && tabPage.Tag.GetType() != typeof(txtfileinfo))
            {
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster == null) { return; }
            }
            PictureBox cPictureBox = GetPictureBox(tabPage);
            if (zoomMode != (int)ZOOM_MODE.ZOOMIN)
            {
                zoomMode = (int)ZOOM_MODE.ZOOMIN;
                if (cPictureBox != null) cPictureBox.Cursor = zoomIn;
                isInFenceMode = false;
            }
            else
            {
                zoomMode = (int)ZOOM_MODE.NONE;
                if (cPictureBox != null) cPictureBox.Cursor = Cursors.Default;
            }
            setButtonState();
        }

        /// <summary>
        /// Zoom-out counterpart of zoomIn_Click. It switches to the zoom-out cursor and cancels
        /// fence mode, or returns to no mode on a repeated click.
        /// </summary>
        private void zoomOut_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null && tabPage.Tag.GetType() != typeof(txtfileinfo))
            {
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster == null) { return; }
            }
            PictureBox cPictureBox = GetPictureBox(tabPage);
            if (zoomMode != (int)ZOOM_MODE.ZOOMOUT)
            {
                zoomMode = (int)ZOOM_MODE.ZOOMOUT;
                if (cPictureBox != null) cPictureBox.Cursor = zoomOut;
                isInFenceMode = false;
            }
            else
            {
                zoomMode = (int)ZOOM_MODE.NONE;
                if (cPictureBox != null) cPictureBox.Cursor = Cursors.Default;
            }
            setButtonState();
        }
        /// <summary>
        /// Clears both zoom mode and fence mode and restores the default cursor, without changing
        /// the image.
        /// </summary>
        private void deSelect_Click(object sender, EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null && tabPage.Tag.GetType() != typeof(txtfileinfo))
            {
                Raster cRaster = (Raster)tabPage.Tag;
                if (cRaster == null) { return; }
            }
            PictureBox cPictureBox = GetPictureBox(tabPage);
            zoomMode = (int)ZOOM_MODE.NONE;
            isInFenceMode = false;
            if (cPictureBox != null) cPictureBox.Cursor = Cursors.Default;
            setButtonState();
        }

        /// <summary>
        /// Closes the selected page. It drops the raster's decoded buffers, disposes the LEADTOOLS
        /// viewer and image for Lead rasters, disposes the raster and the PictureBox, then removes
        /// the page. Layout is suspended for the whole sequence.
        /// </summary>
        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            tabControl.SuspendLayout();
            if (tabPage != null)
            {
                PictureBox cPictureBox = GetPictureBox(tabPage);
                if (cPictureBox != null)
                {
                    Raster cRaster = (Raster)tabPage.Tag;
                    if (cRaster != null)
                    {
                        // The raster's large buffers and header references are cleared before
                        // Dispose, so they can be collected even if the raster object is still
                        // referenced elsewhere.
                        cRaster.RLEdata = null;
                        cRaster.tileRLEdata = null;
                        cRaster.tileRLEinfo = null;
                        cRaster.rasterHeader = null;
                        cRaster.rasterUtil = null;
                        cRaster.lineInfo = null;
                        cRaster.idesc = new raster_desc_s();
                        if (cRaster.IsLead)
                        {
                            LeadRaster leadRaster = (LeadRaster)cRaster;
                            if (leadRaster.Viewer.Image != null)
                            {
                                leadRaster.Viewer.Image.Dispose();
                                leadRaster.Viewer.Dispose();
                            }
                            leadRaster = null;
                        }
                        cRaster.Dispose();
                        cRaster = null;
                    }
                    if(cPictureBox.Image != null)
                    {
                        cPictureBox.Image.Dispose();
                    }
                    cPictureBox.Dispose();
                }
                // With more than two pages, the selection moves one tab to the left before
                // removal, or stays at 0 when the first tab is closing. For example, closing tab 3
                // of 5 leaves tab 2 selected.
                if (tabControl.TabCount > 2)
                {
                    if (tabControl.SelectedIndex > 0)
                    {
                        tabControl.SelectedIndex = (tabControl.SelectedIndex - 1);
                    }
                    else
                    {
                        tabControl.SelectedIndex = 0;
                    }
                }
                // The Tag is cleared before disposal, so the page no longer references the
                // released raster.
                tabPage.Tag = null;
                tabPage.Dispose();
                tabControl.TabPages.Remove(tabPage);
                // Mono leaves the page that takes the closed one's place hidden.
                tabControl.SelectedTab?.Show();
                tabPage = null;
                // Closing the last page hides the image controls and blanks the status text.
                if (tabControl.TabCount == 0)
                {
                    setImageControlOptionsOff();
                    if (cPictureBox != null)
                    {
                        if (cPictureBox.Image != null)
                        {
                            cPictureBox.Image.Dispose();
                        }
                        cPictureBox = null;
                    }
                    this.StatusText.Text = " ";
                }
                setButtonState();
            }
            tabControl.ResumeLayout();
            GC.Collect();
        }

        /// <summary>
        /// Closes every open page. Each pass of the loop releases the currently selected page's
        /// raster, file stream, LEADTOOLS viewer and PictureBox, then removes the page and relies
        /// on the selection moving to a remaining page.
        /// </summary>
        private void closeAll_Click(object sender, EventArgs e)
        {
            TabPage tabPage;
            tabControl.SuspendLayout();
            // The flag tells setImageControlOptionsOff to keep the stored status text while pages
            // are being removed in bulk. It is cleared only after all pages are gone.
            groupProcessingInProgress = true;
            while (tabControl.Controls.Count > 0)
            {
                tabPage = tabControl.SelectedTab;
                if (tabPage != null)
                {
                    PictureBox cPictureBox = GetPictureBox(tabPage);
                    if (cPictureBox != null)
                    {
                        Raster cRaster = (Raster)tabPage.Tag;
                        if (cRaster != null)
                        {
                            cRaster.RLEdata = null;
                            cRaster.tileRLEdata = null;
                            cRaster.tileRLEinfo = null;
                            cRaster.rasterHeader = null;
                            cRaster.rasterUtil = null;
                            cRaster.lineInfo = null;
                            cRaster.idesc = new raster_desc_s();
                            cRaster.hdr = new RasterHeader.EDMICS_HDR();
                            // The raster's open file stream is closed here as well, which
                            // buttonClose_Click does not do.
                            if (cRaster.fs != null)
                            {
                                cRaster.fs.Close();
                                cRaster.fs = null;
                            }
                            if (cRaster.IsLead)
                            {
                                LeadRaster leadRaster = (LeadRaster)cRaster;
                                if (leadRaster.Viewer != null)
                                {
                                    leadRaster.Viewer.Image?.Dispose();
                                    leadRaster.Viewer.Dispose();
                                }
                            }
                            cRaster.Dispose();
                            cRaster = null;
                        }
                    }
                    // A failure while removing one page is reported, and the loop moves on to the
                    // next selected page.
                    try
                    {
                        tabPage.Tag = null;
                        tabPage.Dispose();
                        tabControl.TabPages.Remove(tabPage);
                    }
                    catch (Exception eError)
                    {
                        MessageBox.Show("Error in processing.(closeAll_Click)  " + eError.Message, "Format Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    tabPage = null;
                    if (cPictureBox != null)
                    {
                        if (cPictureBox.Image != null)
                        {
                            cPictureBox.Image.Dispose();
                        }
                        cPictureBox.Dispose();
                        cPictureBox = null;
                    }
                }
            }
            // The controls are reset once after the loop rather than for each page.
            setImageControlOptionsOff();
            setButtonState();
            StatusText.Text = " ";
            GC.Collect();
            groupProcessingInProgress = false;
            tabControl.ResumeLayout();
        }

        private void fileMenuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void toolStripAbout_Click(object sender, System.EventArgs e)
        {
            using (AboutBox myAbout = new AboutBox(AboutDialogMessage))
            {
                myAbout.ShowDialog();
            }
        }

        /// <summary>
        /// Toggles automatic print orientation. The choice is stored as 1 or 0 under "Printer
        /// Settings/AutoOrientation", and the menu check mark follows it.
        /// </summary>
        private void fileMenuAutoOrient_Click(object sender, System.EventArgs e)
        {
            if (AutoOrient)
            {
                AutoOrient = false;
                reg.WriteProfileInt("Printer Settings", "AutoOrientation", 0);
                fileMenuAutoOrient.Checked = false;
            }
            else
            {
                AutoOrient = true;
                reg.WriteProfileInt("Printer Settings", "AutoOrientation", 1);
                fileMenuAutoOrient.Checked = true;
            }
        }

        private void toolStripHelpMenu_Click(object sender, EventArgs e)
        {
            try
            {
                // The help file is looked for beside the product path, with everything after the
                // last directory separator removed. A path without one makes Substring throw, and
                // that exception is not caught here.
                string helpPath = productPath.Substring(0, productPath.LastIndexOf(Path.DirectorySeparatorChar));
                string helpvar = helpPath + helpfile;///should be in \help folder subfolder of distribution
                // The help file is opened only when it exists. A missing file produces no message,
                // and only an empty path triggers the notice below.
                if (helpvar.Length == 0)
                {
                    MessageBox.Show("No help file defined or location not set.");
                }
                else if (File.Exists(helpvar))
                {
                    // One hidden form is created on first use and then reused as the owner of the
                    // help window.
                    if (_helpWindow == null)
                    {
                        _helpWindow = new Form();
                    }
                    Help.ShowHelp(_helpWindow, helpvar, HelpNavigator.TableOfContents);
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MessageBox.Show("Unable to show help at this time.");
            }
            catch (System.InvalidOperationException)
            {
                MessageBox.Show("Unable to show help at this time.");
            }
        }
        /// <summary>
        /// Lets an administrator choose the print text font. The chosen name, size and style are
        /// saved as strings under "Printer Settings". Other users get an error and nothing changes.
        /// </summary>
        private void Font_Click(object sender, EventArgs e)
        {
            if (!IsUserAdministrator())
            {
                MessageBox.Show("You much be an administrator to change Fonts. Restart ImageView using \"runAs\" command", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            using (FontDialog dialog = new FontDialog())
            {
                dialog.FontMustExist = true;
                dialog.ShowColor = false;
                dialog.ShowEffects = false;
                dialog.ScriptsOnly = true;
                dialog.AllowScriptChange = false;
                // The dialog opens on the font that findFont returns, so it starts from the
                // current choice.
                dialog.Font = findFont();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    TextFont = dialog.Font;
                    reg.WriteImagerProfileString("Printer Settings", "Font Name", TextFont.Name);
                    // The size is written with the current culture's number format, for example
                    // 10.5 or 10,5 depending on the locale.
                    reg.WriteImagerProfileString("Printer Settings", "Font Size", TextFont.Size.ToString());
                    reg.WriteImagerProfileString("Printer Settings", "Font Style", TextFont.Style.ToString());
                }
            }
        }

        /// <summary>
        /// Opens the extra print text dialog, but only for administrators; other users get an error
        /// message.
        /// </summary>
        private void extraPrintTextDialog_Click(object sender, System.EventArgs e)
        {
            if (!IsUserAdministrator())
            {
                MessageBox.Show("You much be an administrator to change Print text. Restart ImageView using \"runAs\" command", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            using (ExtraPrintText myDlg = new ExtraPrintText())
            {
                myDlg.ShowDialog();
            }
        }

        /// <summary>
        /// Prepares and shows the save dialog for the selected page, defaulting to its extension
        /// and the last used directory. It does nothing when no pages are open.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tabControl.TabCount > 0)
            {
                saveFileDialog1.CheckFileExists = false;
                saveFileDialog1.CheckPathExists = true;
                saveFileDialog1.OverwritePrompt = true;
                saveFileDialog1.Title = "Save Current File";
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.ShowHelp = true;
                // The starting folder comes from the "Locations/LastDir" profile value when one is
                // set.
                string tmpDir = reg.ReadProfileString("Locations", "LastDir", false);
                if (!String.IsNullOrEmpty(tmpDir))
                {
                    saveFileDialog1.InitialDirectory = tmpDir;
                }
                // The extension comes from the tab's title. When the title has none, it is taken
                // from the raster header.
                string ext = Path.GetExtension(tabControl.SelectedTab.Text);
                if (ext.Length == 0)
                {
                    Raster cRaster = (Raster)(tabControl.SelectedTab.Tag);
                    ext = cRaster.rasterHeader.pExt;
                }
                saveFileDialog1.DefaultExt = ext;
                string tmpfilter = "";
                bool found = false;
                // The first non-empty entry of filtername containing the lower-cased extension
                // becomes the filter's description. For example, with ".tif" and an entry that
                // contains ".tif", the filter becomes that entry followed by "|*.tif".
                foreach (var type in filtername)
                {
                    if (!String.IsNullOrEmpty(type) && type.Contains(ext.ToLower(CultureInfo.CurrentCulture.Parent)))
                    {
                        tmpfilter = type;
                        found = true;
                        break;
                    }
                }
                // When no entry matches, a bare filter such as "(.xyz)|*.xyz" is built, so the
                // dialog still lists files with that extension.
                if (found)
                {
                    saveFileDialog1.Filter = tmpfilter + "|*" + ext;
                }
                else
                {
                    saveFileDialog1.Filter = "(" + ext + ")|*" + ext;
                }
                saveFileDialog1.ShowDialog();
            }
        }
    }
}
