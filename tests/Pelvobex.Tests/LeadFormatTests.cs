/*
 * Writes test images on the fly, opens them in ImageView through the Ui helper and checks what is
 * drawn and what is said. The images are 1-bit G4 TIFF and BMP, colour PNG, BMP, JPEG and TIFF,
 * and three files that cannot be read. Colour pictures are red in their top-left quarter and 1-bit
 * ones black there, so Quarter shows where each rotate or flip has moved that corner. Boxes starts
 * a timer that records and closes every message box, so a test can assert on exactly what was
 * said. WithSetting puts a registry value in place for one test and deletes it afterwards, even
 * when the test fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BitMiracle.LibTiff.Classic;
using Leadtools.WinForms;
using Microsoft.Win32;
using Pelvobex.Imager;
using Xunit;

namespace Pelvobex.Tests
{
    // TIFF, BMP, JPEG and PNG files open through the LEADTOOLS stand-in: 1-bit ones as drawings,
    // the others in viewer tabs with their own commands.
    public class LeadFormatTests
    {
        /// <summary>
        /// The CurrentUser settings key ImageView reads; WithSetting writes its values here.
        /// </summary>
        const string SettingsKey = @"software\US Army PELVOBEX PMO\Imageview\Settings";
        /// <summary>
        /// One folder shared by every test in the class, made once when the class is first used.
        /// </summary>
        static readonly string Dir = Ui.NewDir();

        [Fact]
        public void OneBitTiffAndBmpAreDrawnAsDrawingsTheTiffTurnedByTifDefault()
        {
            string tif = Path.Combine(Dir, "g4.tif"), bmp = Path.Combine(Dir, "bw.bmp");
            using (Bitmap picture = OneBit(64, 48))
            {
                picture.Save(bmp, ImageFormat.Bmp);
                WriteG4(tif, picture);
            }
            // TifDefault is "Right" only while this body runs.
            WithSetting("TifDefault", "Right", () => Ui.Run(() =>
            {
                List<string> said = Boxes();
                // Tab 0 holds the TIFF and tab 1 the BMP, in the order the files are passed.
                ImageView view = Ui.Open(tif, bmp);
                // Black top-left quarter: turned right it lies top-right; the BMP is not turned.
                Bitmap shown = (Bitmap)ImageView.GetPictureBox(view.tabControl.TabPages[0]).Image;
                Assert.Equal("TR", Black(shown));
                Assert.Equal("TL", Black((Bitmap)ImageView.GetPictureBox(view.tabControl.TabPages[1]).Image));
                // The BMP's first row is read too.
                Assert.True(((Raster)view.tabControl.TabPages[1].Tag).scaleRleData(64, 48, true).GetPixel(0, 0).R < 100);
                // No message box was shown while either file opened.
                Assert.Empty(said);
                view.Close();
            }));
        }

        [Fact]
        public void ColourImagesOpenInViewerTabsAntiAliasedWhenOn()
        {
            // The same 64-pixel picture is saved in each of the four formats.
            string[] files = new[] { "png", "bmp", "jpg", "tif" }.Select(e => Colour(e)).ToArray();
            WithSetting("antiAlias", 1, () => Ui.Run(() =>
            {
                List<string> said = Boxes();
                ImageView view = Ui.Open(files);
                foreach (TabPage tab in view.tabControl.TabPages)
                {
                    // Single throws unless each tab holds exactly one viewer.
                    RasterImageViewer viewer = tab.Controls.OfType<RasterImageViewer>().Single();
                    Assert.Equal("TL", Red(viewer));
                    // the last red column before the green one is smoothed
                    Assert.InRange(Pixel(viewer, 31, 16).R, 60, 200);
                }
                Assert.Empty(said);
                view.Close();
            }));
        }

        [Fact]
        public void ViewerTabsRotateFlipInvertAndAntiAlias()
        {
            string png = Colour("png");
            Ui.Run(() =>
            {
                List<string> said = Boxes();
                ImageView view = Ui.Open(png);
                RasterImageViewer viewer = view.tabControl.TabPages[0].Controls.OfType<RasterImageViewer>().Single();
                // Traced on the red top-left quarter: rotating right moves it to TR, rotating left
                // brings it back to TL, a horizontal flip sends it to TR and a vertical flip to
                // BR.
                Click(view, "toolStripButtonRotateRight");
                Assert.Equal("TR", Red(viewer));
                Click(view, "toolStripButtonRotateLeft");
                Assert.Equal("TL", Red(viewer));
                Click(view, "toolStripButtonFlipHorizontal");
                Assert.Equal("TR", Red(viewer));
                Click(view, "toolStripButtonFlipVertical");
                Assert.Equal("BR", Red(viewer));
                Click(view, "toolStripInvertButton");
                // Invert turns red (255,0,0) at the bottom-right sample into (0,255,255), and
                // green (0,128,0) at the top-left sample into (255,127,255).
                Assert.Equal(Color.FromArgb(0, 255, 255), Pixel(viewer, 48, 48));
                Assert.Equal(Color.FromArgb(255, 127, 255), Pixel(viewer, 16, 16));
                Click(view, "toolStripButtonAntiAlias");
                // Column 31 at row 48 borders the inverted red half, which now starts at column
                // 32; smoothing pulls its R from 255 into 60..200.
                Assert.InRange(Pixel(viewer, 31, 48).R, 60, 200);
                // turned off, the file is read again
                Click(view, "toolStripButtonAntiAlias");
                // The file is read again, so the turns, flips and inversion are gone and red is
                // back in the top-left quarter.
                Assert.Equal("TL", Red(viewer));
                Assert.Empty(said);
                view.Close();
            });
        }

        [Fact]
        public void ViewerTabsZoomByClickAndScrollByWheel()
        {
            // At 1200 pixels the picture is larger than the client, so the viewer has scroll bars
            // and the wheel test below can scroll.
            string png = Colour("png", 1200);
            Ui.Run(() =>
            {
                List<string> said = Boxes();
                ImageView view = Ui.Open(png);
                RasterImageViewer viewer = view.tabControl.TabPages[0].Controls.OfType<RasterImageViewer>().Single();
                // A click with no zoom mode only gives the viewer the focus; the size mode is left
                // at Normal.
                Mouse(viewer, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Assert.Equal(RasterViewerSizeMode.Normal, viewer.SizeMode);
                float scale = viewer.ScaleFactor;
                Point middle = Middle(viewer);
                Click(view, "toolStripButtonZoomIn");
                // After ZoomIn a click scales by 1.2 and keeps the middle of the image within 2
                // pixels of where it was.
                Mouse(viewer, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Assert.Equal(scale * 1.2f, viewer.ScaleFactor, 3);
                Assert.InRange(Middle(viewer).X, middle.X - 2, middle.X + 2);
                // Deselect Command ends the zoom mode
                Click(view, "imageContextToolStripDeselect");
                Assert.False(Ui.Get<ToolStripButton>(view, "toolStripButtonZoomIn").Checked);
                // the wheel goes to the control with the focus: the clicked viewer scrolls
                int y = viewer.AutoScrollPosition.Y;
                Control focused = view;
                // Follows the ActiveControl chain down to the innermost focused control, the one
                // that should receive the wheel.
                while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
                    focused = ((ContainerControl)focused).ActiveControl;
                // A delta of -120 is one notch of the wheel turned towards the user.
                Mouse(focused, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
                Assert.True(viewer.AutoScrollPosition.Y < y);
                Assert.Empty(said);
                view.Close();
            });
        }

        [Fact]
        public void AFileNoCodecReadsOpensNoTabAndSaysSo()
        {
            string junk = Path.Combine(Dir, "junk.img"), nocodec = Path.Combine(Dir, "nocodec.tif");
            // A fixed byte pattern with no image header, expected to give the "does not look like
            // a raster file" message.
            File.WriteAllBytes(junk, Enumerable.Range(0, 5000).Select(i => (byte)(i * 7919 >> 3)).ToArray());
            // An 8x8 grey TIFF with 8 bits per sample, written uncompressed and then patched
            // below.
            using (Tiff t = Tiff.Open(nocodec, "w"))
            {
                t.SetField(TiffTag.IMAGEWIDTH, 8);
                t.SetField(TiffTag.IMAGELENGTH, 8);
                t.SetField(TiffTag.BITSPERSAMPLE, 8);
                t.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                t.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                t.WriteEncodedStrip(0, new byte[64], 64);
            }
            // Entries are searched for from offset 8 in steps of 2: bytes 3,1 are tag 259 low byte
            // first, followed by type 3 and count 1; bytes 8 and 9 of the entry hold the value,
            // with 34712 written low byte first.
            byte[] b = File.ReadAllBytes(nocodec);
            // Compression tag (259, type short) set to 34712, a scheme no codec here decodes.
            for (int i = 8; i + 10 < b.Length; i += 2)
                if (b[i] == 3 && b[i + 1] == 1 && b[i + 2] == 3 && b[i + 4] == 1) { b[i + 8] = 0x98; b[i + 9] = 0x87; break; }
            File.WriteAllBytes(nocodec, b);
            // A CALS header of type 2 ("rtype: 2"), a type this program does not read.
            string type2 = Path.Combine(Dir, "type2.cal");
            RasterFiles.WriteCal(type2, new bool[8, 8]);
            b = File.ReadAllBytes(type2);
            // Relies on WriteCal putting the rtype digit 7 bytes into the second 128-byte header
            // record.
            b[128 + 7] = (byte)'2';
            File.WriteAllBytes(type2, b);
            Ui.Run(() =>
            {
                List<string> said = Boxes();
                ImageView view = Ui.Open();
                // OpenFiles is called on the open window, and the five messages must come in file
                // order: one for the junk file and two each for the other files.
                view.OpenFiles(new[] { junk, nocodec, type2 });
                // None of the three files opened a tab.
                Assert.Equal(0, view.tabControl.TabCount);
                Assert.StartsWith("This does not look like a raster file!", said[0]);
                Assert.StartsWith("This format is not supported at this time.", said[1]);
                Assert.Equal("Error in reading " + nocodec, said[2]);
                Assert.Equal("Cals Type II files are not currently supported", said[3]);
                Assert.Equal("Error opening " + type2, said[4]);
                view.Close();
            });
        }

        // Closes each message box as it shows (e.g. inside OpenFiles) and keeps what it said.
        static List<string> Boxes()
        {
            var said = new List<string>();
            // Ticking every 100 ms, the timer also runs inside the modal loop of a message box, so
            // boxes shown during OpenFiles get closed.
            var timer = new Timer { Interval = 100 };
            System.Threading.Thread test = System.Threading.Thread.CurrentThread;
            timer.Tick += (s, e) =>
            {
                // Mono has one message queue: a later test's thread may tick this timer.
                if (System.Threading.Thread.CurrentThread != test) { timer.Stop(); return; }
                // Message boxes are found by the type name MessageBoxForm; ToList takes a copy
                // first because Close changes OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                {
                    // The text is read from the box's msgbox_text member through Ui.Get.
                    said.Add(Ui.Get<string>(box, "msgbox_text"));
                    box.Close();
                }
            };
            timer.Start();
            return said;
        }

        static void WithSetting(string name, object value, Action body)
        {
            // CreateSubKey opens the key if it already exists.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                key.SetValue(name, value);
            try { body(); }
            finally
            {
                // The false argument keeps DeleteValue from throwing when the value is already
                // gone.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                    key.DeleteValue(name, false);
            }
        }

        static void Click(ImageView view, string button)
        {
            Ui.Click(view, button);
            // A condition that never holds makes Pump run for the whole 50 ms, so the events the
            // click queued get handled.
            Ui.Pump(() => false, 50);
        }

        static void Mouse(Control control, string handler, MouseEventArgs e)
        {
            // The protected handler is looked up on Control; Invoke dispatches virtually, so the
            // viewer's override runs.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        static Point Middle(RasterImageViewer viewer)
        {
            // The middle of the image in client coordinates; the zoom test checks that it stays
            // put.
            Rectangle r = viewer.PhysicalViewRectangle;
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        // A size x size picture, red in its top-left quarter and green elsewhere, saved as ext.
        static string Colour(string ext, int size = 64)
        {
            // The size is part of the name, so the 64- and 1200-pixel pictures do not overwrite
            // each other.
            string path = Path.Combine(Dir, "colour" + size + "." + ext);
            using (Bitmap b = new Bitmap(size, size))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.FromArgb(0, 128, 0));
                g.FillRectangle(Brushes.Red, 0, 0, size / 2, size / 2);
                // Any extension other than png, bmp or jpg is saved as TIFF.
                b.Save(path, ext == "png" ? ImageFormat.Png : ext == "bmp" ? ImageFormat.Bmp : ext == "jpg" ? ImageFormat.Jpeg : ImageFormat.Tiff);
            }
            return path;
        }

        // A 1-bit picture, black in its top-left quarter.
        static Bitmap OneBit(int width, int height)
        {
            Bitmap b = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
            BitmapData data = b.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, b.PixelFormat);
            // Rows are addressed by Stride, which can be wider than width/8; bits left at 0 use
            // the palette's first entry.
            byte[] bits = new byte[data.Stride * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    if (x >= width / 2 || y >= height / 2) bits[y * data.Stride + x / 8] |= (byte)(0x80 >> x % 8);
            System.Runtime.InteropServices.Marshal.Copy(bits, 0, data.Scan0, bits.Length);
            b.UnlockBits(data);
            return b;
        }

        static void WriteG4(string path, Bitmap picture)
        {
            using (Tiff t = Tiff.Open(path, "w"))
            {
                t.SetField(TiffTag.IMAGEWIDTH, picture.Width);
                t.SetField(TiffTag.IMAGELENGTH, picture.Height);
                t.SetField(TiffTag.BITSPERSAMPLE, 1);
                t.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                // The whole image is written as one strip.
                t.SetField(TiffTag.ROWSPERSTRIP, picture.Height);
                // With MINISWHITE a set bit is black, so bits are set exactly where the source
                // pixel is black (R == 0).
                t.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                t.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                // One row is packed 8 pixels to a byte and rounded up: 64 pixels take 8 bytes.
                byte[] line = new byte[(picture.Width + 7) / 8];
                for (int y = 0; y < picture.Height; y++)
                {
                    Array.Clear(line, 0, line.Length);
                    for (int x = 0; x < picture.Width; x++)
                        if (picture.GetPixel(x, y).R == 0) line[x / 8] |= (byte)(0x80 >> x % 8);
                    t.WriteScanline(line, y);
                }
            }
        }

        static Color Pixel(RasterImageViewer viewer, int x, int y)
        {
            // Each call converts the whole image and disposes the copy after reading one pixel.
            using (Bitmap b = (Bitmap)viewer.Image.ConvertToGdiPlusImage())
                return b.GetPixel(x, y);
        }

        // The quarter (TL, TR, BL, BR) whose middle is red in the viewer's image.
        static string Red(RasterImageViewer viewer)
        {
            // Sampled in image pixels, not screen pixels, so scroll and zoom do not matter.
            int w = viewer.Image.Width, h = viewer.Image.Height;
            return Quarter(w, h, (x, y) => { Color c = Pixel(viewer, x, y); return c.R > 200 && c.G < 100; });
        }

        // The quarter whose middle is black in a drawing as shown.
        static string Black(Bitmap shown)
        {
            return Quarter(shown.Width, shown.Height, (x, y) => shown.GetPixel(x, y).R < 100);
        }

        /// <summary>
        /// Samples the middle of each quarter, for example x = 16 or 48 in a 64-wide image, and
        /// joins the names of all hits in TL, TR, BL, BR order: "TL" means only that quarter
        /// matched, "" means none did.
        /// </summary>
        static string Quarter(int w, int h, Func<int, int, bool> hit)
        {
            string found = "";
            foreach (string q in new[] { "TL", "TR", "BL", "BR" })
                if (hit(q[1] == 'L' ? w / 4 : 3 * w / 4, q[0] == 'T' ? h / 4 : 3 * h / 4)) found += q;
            return found;
        }
    }
}
