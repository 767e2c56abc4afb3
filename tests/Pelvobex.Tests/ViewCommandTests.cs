/*
 * Tests that drive the viewer form's view commands on a generated drawing: zooming, fitting,
 * fencing, deselecting, scrolling, going back, turning, smoothing, default rotation, text
 * overlays, the reading line and the clock. Each test runs inside WithDrawing, which writes a
 * drawing file, opens it in a form, fixes the form's top-window state, runs the test body and
 * closes the form. Helpers turn fractions of the shown image into picture box points, call the
 * form's mouse handlers with them, and read pixels either from the shown image or from a screen
 * capture. Tests that change saved settings put them back in a finally block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelvobex.Imager;
using Xunit;

namespace Pelvobex.Tests
{
    /// <summary>
    /// The view commands on an open drawing, through the form's own handlers and menu items: the
    /// drawing is 2400 x 1600, white, with a black block at x 200-800, y 200-600 (top left).
    /// </summary>
    public class ViewCommandTests
    {
        /// <summary>
        /// Reflection flags that reach protected and private instance members as well as public
        /// ones, used to call protected Control and Timer methods directly.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static string Drawing(string name)
        {
            // The array is indexed [y, x], so 1600 rows by 2400 columns; the block spans x
            // fractions 200/2400 to 800/2400 (about 0.083 to 0.333) and y fractions 0.125 to
            // 0.375, which is why 0.2, 0.25 lands in it.
            bool[,] image = new bool[1600, 2400];
            for (int y = 200; y < 600; y++)
                for (int x = 200; x < 800; x++)
                    image[y, x] = true;
            // Each name gives its own temp file, so "a" and "b" can be open at once; calling again
            // with the same name writes over the earlier file.
            string path = Path.Combine(Path.GetTempPath(), "view-" + name + ".cal");
            RasterFiles.WriteCal(path, image);
            return path;
        }

        // Opens the drawing and runs body on the form; the form counts as the top window.
        static void WithDrawing(Action<ImageView> body)
        {
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(Drawing("a"));
                try
                {
                    // The check timer is stopped before the flag is set by hand, so no tick can
                    // change isTopWindow while the body runs.
                    Ui.Get<Timer>(view, "checkTopTimer").Stop();
                    Ui.Set(view, "isTopWindow", true);
                    body(view);
                }
                finally
                {
                    // Closing in finally disposes of the form even when an assertion in the body
                    // throws.
                    view.Close();
                }
            });
        }

        static Raster RasterOf(ImageView view)
        {
            // The selected tab's Tag holds the Raster of the drawing shown in it.
            return (Raster)view.tabControl.SelectedTab.Tag;
        }

        static PictureBox Box(ImageView view)
        {
            return ImageView.GetPictureBox(view.tabControl.SelectedTab);
        }

        // A left click in the picture box at the fraction fx, fy of the shown image.
        static Point At(ImageView view, double fx, double fy)
        {
            PictureBox box = Box(view);
            Size img = box.Image.Size;
            // An image narrower than the box is centred, so the offset is half the gap; a wider
            // one starts at 0 and only the box's width counts. Example: box 1000 wide, image 900,
            // fx 0.5 gives 50 + 450 = 500; image 1200 gives 0 + 500.
            return new Point(Math.Max(0, (box.Width - img.Width) / 2) + (int)(Math.Min(img.Width, box.Width) * fx),
                Math.Max(0, (box.Height - img.Height) / 2) + (int)(Math.Min(img.Height, box.Height) * fy));
        }

        static void Mouse(ImageView view, string handler, Point p)
        {
            // Calls the named handler with the picture box as sender and a single left click, as
            // the designer wiring would.
            Ui.Call(view, handler, Box(view), new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        static bool Black(Image image, double fx, double fy)
        {
            Bitmap bmp = (Bitmap)image;
            // Samples the image at the given fractions and counts brightness under 0.5 as black; a
            // fraction of 1.0 would fall outside the bitmap.
            return bmp.GetPixel((int)(bmp.Width * fx), (int)(bmp.Height * fy)).GetBrightness() < 0.5;
        }

        // What the picture box shows on the screen, after the paint messages went through.
        static Bitmap Shot(ImageView view)
        {
            // The condition never holds, so the pump is bounded only by its 300 ms limit, giving
            // paint messages time to reach the screen.
            Ui.Pump(() => false, 300);
            PictureBox box = Box(view);
            Bitmap shot = new Bitmap(box.Width, box.Height);
            using (Graphics g = Graphics.FromImage(shot))
                g.CopyFromScreen(box.PointToScreen(Point.Empty), Point.Empty, box.Size);
            return shot;
        }

        static int RedPixels(Bitmap shot, Rectangle area)
        {
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                {
                    Color c = shot.GetPixel(x, y);
                    // A strongly red pixel: high red with low green and blue, so black, white and
                    // grey pixels are not counted.
                    if (c.R > 180 && c.G < 100 && c.B < 100)
                        count++;
                }
            return count;
        }

        [Fact]
        public void ZoomInModeClickMagnifiesAndZoomOutModeClicksReturnToFit()
        {
            WithDrawing(view =>
            {
                Raster raster = RasterOf(view);
                Size fit = Box(view).Image.Size;
                Ui.Click(view, "imageDropdownMenuZoomIn");
                Assert.True(Ui.Get<ToolStripButton>(view, "toolStripButtonZoomIn").Checked);

                // The fraction 0.21, 0.25 lies inside the block, so the zoom centres on it and the
                // middle of the magnified image must be black.
                Mouse(view, "pictureBox_mouse_down", At(view, 0.21, 0.25));
                Assert.True(raster.ZoomMode);
                Assert.True(raster.FileScale < raster.fitDisplayScale);
                Assert.True(Black(Box(view).Image, 0.5, 0.5));
                // F1 keeps one decimal, so a FileScale of 2.5 must read "Scale = 2.5:1.0".
                Assert.Equal("Scale = " + raster.FileScale.ToString("F1") + ":1.0", Ui.Get<ToolStripLabel>(view, "toolStripScale").Text);

                Ui.Click(view, "imageDropdownMenuZoomOut");
                Assert.True(Ui.Get<ToolStripButton>(view, "toolStripButtonZoomOut").Checked);
                // Each zoom-out click steps back; up to 10 clicks are allowed for the way back to
                // the fitted view, ending as soon as zoom mode drops.
                for (int i = 0; i < 10 && raster.ZoomMode; i++)
                    Mouse(view, "pictureBox_mouse_down", At(view, 0.5, 0.5));
                Assert.False(raster.ZoomMode);
                Assert.Equal(fit, Box(view).Image.Size);
            });
        }

        [Fact]
        public void FitShowsTheWholeDrawingAgain()
        {
            WithDrawing(view =>
            {
                Size fit = Box(view).Image.Size;
                Ui.Click(view, "imageDropdownMenuZoomIn");
                // The fraction 0.8, 0.8 is in the white area, so this checks that a zoom click
                // changes the image size wherever it lands.
                Mouse(view, "pictureBox_mouse_down", At(view, 0.8, 0.8));
                Assert.NotEqual(fit, Box(view).Image.Size);

                Ui.Click(view, "fitToolStripMenuItem");
                Assert.True(RasterOf(view).IsFit);
                Assert.Equal(fit, Box(view).Image.Size);
                Assert.True(Black(Box(view).Image, 0.2, 0.25));
                // At the fitted size there is nothing to zoom out to, so the zoom-out button must
                // be disabled.
                Assert.False(Ui.Get<ToolStripButton>(view, "toolStripButtonZoomOut").Enabled);

                // a drawing in another tab is fitted to the resized window when selected
                view.OpenFiles(new[] { Drawing("b") });
                // The first tab is selected before the resize, so only its image is fitted to the
                // smaller window; the second tab must match it once it is selected.
                view.tabControl.SelectedIndex = 0;
                view.Height -= 200;
                Size resized = Box(view).Image.Size;
                Assert.NotEqual(fit, resized);
                view.tabControl.SelectedIndex = 1;
                Assert.Equal(resized, Box(view).Image.Size);
            });
        }

        [Fact]
        public void FenceDraggedAroundTheBlockZoomsOntoIt()
        {
            WithDrawing(view =>
            {
                Ui.Click(view, "imageDropdownMenuWindowArea");
                Assert.True(Ui.Get<ToolStripButton>(view, "toolStripButtonFenceMode").Checked);

                Mouse(view, "pictureBox_mouse_down", At(view, 0.12, 0.15));
                // Move events come between down and up as in a real drag; the up point repeats the
                // last move point.
                Mouse(view, "pictureBox_MouseMove", At(view, 0.2, 0.2));
                Mouse(view, "pictureBox_MouseMove", At(view, 0.3, 0.35));
                Mouse(view, "pictureBox_MouseUp", At(view, 0.3, 0.35));

                Assert.True(RasterOf(view).ZoomMode);
                Image zoomed = Box(view).Image;
                Assert.True(Black(zoomed, 0.5, 0.5));
                Assert.False(Black(zoomed, 0.02, 0.02));
                Assert.StartsWith("Scale = ", Ui.Get<ToolStripLabel>(view, "toolStripScale").Text);
            });
        }

        [Fact]
        public void DeselectEndsZoomModeAndAClickThenMovesWithoutZooming()
        {
            WithDrawing(view =>
            {
                Raster raster = RasterOf(view);
                Ui.Click(view, "imageDropdownMenuZoomIn");
                Mouse(view, "pictureBox_mouse_down", At(view, 0.5, 0.5));
                double scale = raster.FileScale;
                Point centre = raster.CurrentPoint;

                Ui.Click(view, "imageContextToolStripDeselect");
                // The form's zoomMode field must be back to 0 and the zoom-in button no longer
                // checked.
                Assert.Equal(0, Ui.Get<int>(view, "zoomMode"));
                Assert.False(Ui.Get<ToolStripButton>(view, "toolStripButtonZoomIn").Checked);

                // A click near the box's top left moves the view towards the top left, so both
                // coordinates of CurrentPoint fall while the scale stays the same.
                Mouse(view, "pictureBox_mouse_down", new Point(20, 20));
                Assert.Equal(scale, raster.FileScale);
                Assert.True(raster.CurrentPoint.X < centre.X && raster.CurrentPoint.Y < centre.Y);
            });
        }

        [Fact]
        public void ScrollBarWheelAndArrowKeyMoveTheZoomedView()
        {
            WithDrawing(view =>
            {
                // a second drawing open: the wheel moves one step all the same
                view.OpenFiles(new[] { Drawing("b") });
                Raster raster = RasterOf(view);
                Ui.Click(view, "imageDropdownMenuZoomIn");
                Mouse(view, "pictureBox_mouse_down", At(view, 0.5, 0.5));
                // Single throws unless the box holds exactly one vertical scroll bar.
                VScrollBar bar = Box(view).Controls.OfType<VScrollBar>().Single();
                Assert.True(bar.Visible);

                int y = raster.CurrentPoint.Y;
                bar.Value += 100;
                // Setting Value in code does not run the form's handler, so it is called by hand
                // with the new value.
                Ui.Call(view, "handleScrollBars", bar, new ScrollEventArgs(ScrollEventType.LargeIncrement, bar.Value));
                Assert.True(raster.CurrentPoint.Y > y);

                y = raster.CurrentPoint.Y;
                typeof(Control).GetMethod("OnMouseWheel", Any).Invoke(view.tabControl, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120) });
                // A delta of -120 is one notch down; with 3 wheel lines the view must move 120 * 3
                // / 10 = 36 down, using integer division.
                Assert.Equal(y + 120 * SystemInformation.MouseWheelScrollLines / 10, raster.CurrentPoint.Y);

                y = raster.CurrentPoint.Y;
                // Key down starts a repeated move that keeps going until key up; the pumps give
                // the timer up to 3 seconds to move the view and then to stop.
                Ui.Call(view, "ImageView_KeyDown", view, new KeyEventArgs(Keys.Down));
                Assert.True(Ui.Pump(() => raster.CurrentPoint.Y > y, 3000));
                Ui.Call(view, "tabControl_KeyUp", view.tabControl, new KeyEventArgs(Keys.Down));
                Assert.True(Ui.Pump(() => !Ui.Get<Timer>(view, "arrowTimer").Enabled, 3000));

                // Flipped (across, then up and down) and then turned, the bars stand where the view
                // is: a scroll that moves no bar leaves the view in place.
                foreach (string[] commands in new[] { new[] { "imageDropdownMenuHorizontalFlip" },
                    new[] { "imageDropdownMenuHorizontalFlip", "imageDropdownMenuVerticalFlip" }, new[] { "rotateRightToolStripMenuItem" } })
                {
                    foreach (string command in commands)
                        Ui.Click(view, command);
                    Mouse(view, "pictureBox_mouse_down", At(view, 0.5, 0.5));
                    Point at = raster.CurrentPoint;
                    // An EndScroll at the bar's current value moves no bar, so CurrentPoint must
                    // not change.
                    Ui.Call(view, "handleScrollBars", bar, new ScrollEventArgs(ScrollEventType.EndScroll, bar.Value));
                    Assert.Equal(at, raster.CurrentPoint);
                }
            });
        }

        [Fact]
        public void BackReturnsToTheZoomBeforeTheLastClick()
        {
            WithDrawing(view =>
            {
                Raster raster = RasterOf(view);
                Ui.Click(view, "imageDropdownMenuZoomIn");
                Mouse(view, "pictureBox_mouse_down", At(view, 0.5, 0.5));
                // The product of file and display scale is compared, since back must restore the
                // overall magnification.
                double scale = raster.FileScale * raster.DisplayScale;
                Point centre = raster.CurrentPoint;
                Mouse(view, "pictureBox_mouse_down", new Point(30, 30));
                Assert.NotEqual(centre, raster.CurrentPoint);

                Ui.Click(view, "backToolStripMenuItem");
                Assert.Equal(centre, raster.CurrentPoint);
                Assert.Equal(scale, raster.FileScale * raster.DisplayScale);
            });
        }

        [Fact]
        public void RotateFlipAndInvertTurnTheShownDrawing()
        {
            WithDrawing(view =>
            {
                Assert.True(Black(Box(view).Image, 0.2, 0.25));
                Ui.Click(view, "rotateRightToolStripMenuItem");
                // Turned right, the drawing is 1600 wide and 2400 high and the block moves to x
                // 1000-1400 (0.625 to 0.875) and y 200-800 (0.083 to 0.333), so 0.75, 0.21 is
                // black and 0.25, 0.21 is white.
                Assert.True(Black(Box(view).Image, 0.75, 0.21));
                Assert.False(Black(Box(view).Image, 0.25, 0.21));
                Ui.Click(view, "rotateLeftToolStripMenuItem");
                Assert.True(Black(Box(view).Image, 0.2, 0.25));

                Ui.Click(view, "imageDropdownMenuHorizontalFlip");
                // Flipped across, the block's x fractions become 0.667 to 0.917; flipped up and
                // down as well, its y fractions become 0.625 to 0.875.
                Assert.True(Black(Box(view).Image, 0.8, 0.25));
                Assert.True(Ui.Get<ToolStripButton>(view, "toolStripButtonFlipHorizontal").Checked);
                Ui.Click(view, "imageDropdownMenuVerticalFlip");
                Assert.True(Black(Box(view).Image, 0.8, 0.75));
                Assert.True(Ui.Get<ToolStripButton>(view, "toolStripButtonFlipVertical").Checked);

                Ui.Click(view, "imageDropdownMenuInvert");
                // Inverting makes the block white and the background black, so the block's spot is
                // now light and the middle is dark.
                Assert.False(Black(Box(view).Image, 0.8, 0.75));
                Assert.True(Black(Box(view).Image, 0.5, 0.5));
                Assert.True(Ui.Get<ToolStripButton>(view, "toolStripInvertButton").Checked);
            });
        }

        [Fact]
        public void AntiAliasGreysTheEdgesAndIsSavedAndFilterBlackRendersAgain()
        {
            WithDrawing(view =>
            {
                // Counts pixels along the row at a quarter of the height whose red channel is
                // neither near black nor near white, that is, the greys smoothing adds at the
                // block's edges.
                Func<Bitmap, int> greys = bmp =>
                {
                    int n = 0;
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        Color c = bmp.GetPixel(x, (int)(bmp.Height * 0.25));
                        if (c.R > 20 && c.R < 235)
                            n++;
                    }
                    return n;
                };
                // twice the middle line of the block's dark lines down one column
                Func<Bitmap, int> middle = bmp =>
                {
                    int[] dark = Enumerable.Range(0, bmp.Height).Where(y => bmp.GetPixel((int)(bmp.Width * 0.2), y).GetBrightness() < 0.5).ToArray();
                    // The first and last dark rows add to twice the block's middle row, so an
                    // equal sum after smoothing shows the block did not move.
                    return dark.First() + dark.Last();
                };
                Assert.Equal(0, greys((Bitmap)Box(view).Image));
                int block = middle((Bitmap)Box(view).Image);
                Ui.Click(view, "imageDropdownMenuAntiAlias");
                try
                {
                    Assert.True(greys((Bitmap)Box(view).Image) > 0);
                    Assert.Equal(block, middle((Bitmap)Box(view).Image));
                    // The anti-alias setting must be saved as 1 under Settings.
                    Assert.Equal(1, new ImageViewRegistry().ReadProfileInt("Settings", "antiAlias", 0, true));
                    Assert.True(Ui.Get<ToolStripButton>(view, "toolStripButtonAntiAlias").Checked);

                    Image smooth = Box(view).Image;
                    Ui.Click(view, "toolStripButtonFilterblack");
                    Assert.True(RasterOf(view).FilterBlack);
                    Assert.True(Ui.Get<ToolStripButton>(view, "toolStripButtonFilterblack").Checked);
                    // A new image object shows the drawing was rendered again when black filtering
                    // was switched on.
                    Assert.NotSame(smooth, Box(view).Image);
                }
                finally
                {
                    // Clicking again switches smoothing off, so the saved setting does not carry
                    // into other tests; the check after the block confirms 0 was written.
                    Ui.Click(view, "imageDropdownMenuAntiAlias");
                }
                Assert.Equal(0, new ImageViewRegistry().ReadProfileInt("Settings", "antiAlias", 0, true));
            });
        }

        [Fact]
        public void DefaultRotationIsSavedAndTurnsFilesOpenedAfterwards()
        {
            WithDrawing(view =>
            {
                Ui.WhenShown("RotateDefaults", f =>
                {
                    // The handler runs when the defaults dialog is shown by the click below; the
                    // asserts tie the second box to CalDefault and leave C4Default at "none".
                    Ui.Get<ComboBox[]>(f, "rotationBoxes")[1].SelectedItem = "Right";
                    Ui.Get<Button>(f, "okButton").PerformClick();
                });
                try
                {
                    Ui.Click(view, "toolStripMenuDefaultRotation");
                    Assert.Equal("Right", new ImageViewRegistry().ReadProfileString("Settings", "CalDefault", true));
                    Assert.Equal("none", new ImageViewRegistry().ReadProfileString("Settings", "C4Default", true));

                    view.OpenFiles(new[] { Drawing("b") });
                    Assert.Equal(2, view.tabControl.TabCount);
                    // The new drawing opens already turned right, so the block sits where the
                    // rotate test found it after a right turn.
                    Assert.True(Black(Box(view).Image, 0.75, 0.21));
                    Assert.False(Black(Box(view).Image, 0.2, 0.25));
                }
                finally
                {
                    // The saved default is put back, or later files would open turned.
                    new ImageViewRegistry().WriteProfileString("Settings", "CalDefault", "none");
                }
            });
        }

        [Fact]
        public void TimeStampFileNameAndDisplayTextAreDrawnOnTheImage()
        {
            WithDrawing(view =>
            {
                // A 24 pixel strip across the top of the box, where the stamp and file name are
                // expected.
                Rectangle top = new Rectangle(0, 0, Box(view).Width, 24);
                Assert.Equal(0, RedPixels(Shot(view), top));
                Ui.Click(view, "imageDropdownMenuTimeStamp");
                int stamp = RedPixels(Shot(view), top);
                Assert.True(stamp > 0);
                Assert.True(Ui.Get<ToolStripMenuItem>(view, "imageDropdownMenuTimeStamp").Checked);
                Ui.Click(view, "imageDropdownMenuDisplayFileName");
                Assert.True(RedPixels(Shot(view), top) > stamp);

                Rectangle at = new Rectangle(40, 300, 200, 30);
                Assert.Equal(0, RedPixels(Shot(view), at));
                // DisplayText must return 0 and draw the text at 40, 300 in the box, inside the
                // checked rectangle.
                Assert.Equal(0, view.DisplayText(view.tabControl.SelectedTab.ToolTipText, "OVERLAY", 40, 300, "Dynamic"));
                Assert.True(RedPixels(Shot(view), at) > 0);
            });
        }

        [Fact]
        public void ReadingLineBarsTiltAndColourAreDrawnOverTheImage()
        {
            WithDrawing(view =>
            {
                int x = Box(view).Width / 2;
                Bitmap before = Shot(view);
                Ui.Click(view, "toolBoxMenuColorBars");
                Bitmap bars = Shot(view);
                // Colour bars change the row at y 40 but leave the row at y 80 as it was.
                Assert.NotEqual(before.GetPixel(x, 40), bars.GetPixel(x, 40));
                Assert.Equal(before.GetPixel(x, 80), bars.GetPixel(x, 80));
                Ui.Click(view, "toolBoxMenuColorBars");

                Ui.Click(view, "toolBoxMenuLineOnOff");
                Assert.NotEqual(before.GetPixel(x, 100), Shot(view).GetPixel(x, 100));

                Ui.WhenShown("TiltLine", f =>
                {
                    // Setting Value in code does not raise Scroll, so the dialog's scroll handler
                    // is called by hand before OK.
                    Ui.Get<TrackBar>(f, "tiltBar").Value = 30;
                    Ui.Call(f, "bar_Scroll", f, EventArgs.Empty);
                    Ui.Get<Button>(f, "okButton").PerformClick();
                });
                Ui.Click(view, "toolBoxMenuLineRotation");
                Assert.Equal(30, view.lineRotate);
                Bitmap tilted = Shot(view);
                // With a 30 degree tilt the line crosses x 2 at about y 130 rather than at the
                // untilted y 100.
                Assert.NotEqual(before.GetPixel(2, 130), tilted.GetPixel(2, 130));
                Assert.Equal(before.GetPixel(2, 100), tilted.GetPixel(2, 100));

                Ui.Get<ColorDialog>(view, "colorDialog").Color = Color.Red;
                // The colour dialog's colour is preset to red and the dialog is answered with OK,
                // so the reading line must come out red.
                Ui.WhenShown("DialogForm", f => f.DialogResult = DialogResult.OK);
                Ui.Click(view, "toolBoxMenuColorPicker");
                Color line = Shot(view).GetPixel(2, 130);
                Assert.True(line.R > line.G + 40);
            });
        }

        [Fact]
        public void ClockTicksIntoTheStatusBarAndMenusTickTheirItemsWhenOpened()
        {
            WithDrawing(view =>
            {
                ToolStripStatusLabel time = Ui.Get<ToolStripStatusLabel>(view, "toolStripStatusTime");
                time.Text = "";
                // Invokes the protected OnTick, firing the timer's Tick at once instead of waiting
                // for it.
                typeof(Timer).GetMethod("OnTick", Any).Invoke(Ui.Get<Timer>(view, "rotateTimer"), new object[] { EventArgs.Empty });
                Assert.Equal(DateTime.Now.ToShortTimeString(), time.Text);

                Ui.Click(view, "imageDropdownMenuTimeStamp");
                ToolStripMenuItem stamp = Ui.Get<ToolStripMenuItem>(view, "imageDropdownMenuTimeStamp");
                // The check is cleared by hand; opening the menu must set it again from the form's
                // state.
                stamp.Checked = false;
                ToolStripMenuItem image = Ui.Get<ToolStripMenuItem>(view, "toolStripImageDropDownMenu");
                image.ShowDropDown();
                image.HideDropDown();
                Assert.True(stamp.Checked);

                view.AutoOrient = true;
                ToolStripMenuItem auto = Ui.Get<ToolStripMenuItem>(view, "fileMenuAutoOrient");
                // Same as the stamp check: with AutoOrient on, opening the File menu must tick its
                // item again.
                auto.Checked = false;
                ToolStripMenuItem file = Ui.Get<ToolStripMenuItem>(view, "fileToolStripMenuItem");
                file.ShowDropDown();
                file.HideDropDown();
                Assert.True(auto.Checked);
            });
        }
    }
}
