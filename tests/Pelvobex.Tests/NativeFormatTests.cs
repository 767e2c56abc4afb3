/*
 * Writes made-up 1-bit drawings in the native raster formats to temporary files, opens them in an
 * ImageView on the UI thread, and compares the decoded pixels with the source. Picture builds the
 * source as a height-by-width bool array, with true meaning black. Write picks the RasterFiles
 * writer from the extension, and Differences counts the mismatching pixels of a decoded bitmap, so
 * each round trip expects zero. Open makes any message box during loading fail the test. Other
 * tests cover orientation, drag and drop, the file-information form and text files.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Pelvobex.Imager;
using Xunit;

namespace Pelvobex.Tests
{
    // Opening the native 1-bit formats, their file information and text files.
    public class NativeFormatTests
    {
        /// <summary>
        /// Write strips "plot", so a .calplot file is written by WriteCal under its own extension.
        /// </summary>
        [Theory]
        [InlineData("cal")]
        [InlineData("c4")]
        [InlineData("cit")]
        [InlineData("tg4")]
        [InlineData("calplot")]
        public void OpensADrawingInATabWithItsPixels(string ext)
        {
            // A portrait drawing, 600 wide and 704 high.
            bool[,] image = Picture(600, 704);
            string path = Write(ext, image);
            Ui.Run(() =>
            {
                ImageView view = Open(path);
                // Opening selects the new tab. Its Tag holds the Raster, and its single PictureBox
                // holds the shown image.
                TabPage tab = view.tabControl.SelectedTab;
                Image shown = tab.Controls.OfType<PictureBox>().Single().Image;
                Raster raster = (Raster)tab.Tag;
                // fitted to the box, the shape kept
                Assert.Equal(600.0 / 704, (double)shown.Width / shown.Height, 1);
                // Scaled at its native 600x704 with true, the raster must match the source pixel
                // for pixel.
                Assert.Equal(0, Differences(image, raster.scaleRleData(600, 704, true)));
                view.Close();
            });
        }

        [Fact]
        public void OpensADrawingTurnedAsItsOrientationOrShapeAsks()
        {
            // A landscape drawing, 704 wide and 600 high.
            bool[,] image = Picture(704, 600);
            string cal = Write("cal", image), c4 = Write("c4", image);
            // "rorient: 90,270" is code 2, turned 270 degrees; a wide C4 of few tiles is turned left
            byte[] bytes = File.ReadAllBytes(cal);
            // The text overwrites the header from byte 256, the start of the third 128-byte block.
            Encoding.ASCII.GetBytes("rorient: 90,270").CopyTo(bytes, 2 * 128);
            File.WriteAllBytes(cal, bytes);
            // Rotate270FlipNone: the top right corner comes to the top left
            bool[,] turned = new bool[704, 600];
            for (int y = 0; y < 704; y++)
                for (int x = 0; x < 600; x++)
                    turned[y, x] = image[x, 703 - y];
            Ui.Run(() =>
            {
                ImageView view = Open(cal, c4);
                foreach (TabPage tab in view.tabControl.TabPages)
                {
                    Raster raster = (Raster)tab.Tag;
                    // Both files must display at 270 degrees, show taller than wide, and scale
                    // back to the turned picture.
                    Assert.Equal(RotateState.RotationAngles.TwoSeventy, raster.rotation.DisplayRotation);
                    Image shown = tab.Controls.OfType<PictureBox>().Single().Image;
                    Assert.True(shown.Height > shown.Width);
                    Assert.Equal(0, Differences(turned, raster.scaleRleData(600, 704, true)));
                }
                Assert.Equal(2, view.tabControl.TabCount);
                view.Close();
            });
        }

        [Fact]
        public void DroppedDrawingOpensInATab()
        {
            string path = Write("tg4", Picture(600, 704));
            Ui.Run(() =>
            {
                ImageView view = Ui.Open();
                // The private drop handler is called directly with a FileDrop holding one path.
                // The new tab's Raster must carry that file name.
                Ui.Call(view, "tabControl_DragDrop", view.tabControl,
                    new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
                Assert.Equal(path, ((Raster)view.tabControl.SelectedTab.Tag).Filename);
                view.Close();
            });
        }

        [Fact]
        public void FileInfoShowsWhatTheHeaderHolds()
        {
            string path = Write("cal", Picture(600, 704));
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(path);
                string[] shown = null;
                // When the info form shows, its seven labels are read and the form is closed, so
                // the click below returns.
                Ui.WhenShown("ImageFileInfo", f =>
                {
                    shown = new[] { "FileInfoFileName", "fileInfoFileType", "fileInfoPixelsPerScanline", "fileInfoScanlines", "fileInfoDpi", "fileInfoOrientation", "fileInfoHollerith" }
                        .Select(name => Ui.Get<Label>(f, name).Text).ToArray();
                    f.Close();
                });
                Ui.Click(view, "fileMenuFileInfo");
                // Expected for the CAL that WriteCal produced: its path, the type name, 600 pixels
                // per line, 704 lines, 200 dpi, the orientation text and the header text.
                Assert.Equal(new[] { path, "CALS Raster", "600", "704", "200", "Upper Left - Horizontal", "TEST" }, shown);
                view.Close();
            });
        }

        [Fact]
        public void TextFileOpensInATextTabAndCopies()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, "first line\nsecond line\n");
            Ui.Run(() =>
            {
                ImageView view = Ui.Open(path);
                TabPage tab = view.tabControl.SelectedTab;
                RichTextBox box = tab.Controls.OfType<RichTextBox>().Single();
                Assert.Equal(path, ((txtfileinfo)tab.Tag).tfileName);
                // StartsWith leaves room for anything the box adds after the file's text.
                Assert.StartsWith("first line\nsecond line", box.Text);
                // The clipboard is preset so that the check shows the copy command replaced it.
                Clipboard.SetText("nothing");
                box.SelectAll();
                Ui.Click(view, "copyToolStripMenuItem");
                Assert.StartsWith("first line\nsecond line", Clipboard.GetText());
                // a drawing opened again after the text tab comes back to its own tab
                string drawing = Write("cal", Picture(600, 704));
                view.OpenFiles(new[] { drawing });
                view.OpenFiles(new[] { drawing });
                // Opening the same drawing twice after the text file leaves two tabs: the text tab
                // and one for the drawing.
                Assert.Equal(2, view.tabControl.TabCount);
                view.Close();
            });
        }

        // OpenFiles on a shown ImageView; a message box (a failed read) fails the test.
        static ImageView Open(params string[] files)
        {
            string message = null;
            // Any message box is closed and its title kept, so a load error fails the Assert.Null
            // below instead of blocking the loop.
            Ui.WhenShown("MessageBoxForm", f => { message = f.Text; f.Close(); });
            ImageView view = Ui.Open();
            view.OpenFiles(files);
            Assert.Null(message);
            return view;
        }

        // A box, a bar and a diagonal; the tiles away from them stay white.
        static bool[,] Picture(int width, int height)
        {
            bool[,] image = new bool[height, width];
            for (int y = 0; y < height; y++)
            {
                // Diagonal: x = y*(width-1)/(height-1) runs from the top left corner to the bottom
                // right; for 600x704, row 703 gives x = 703*599/703 = 599.
                image[y, y * (width - 1) / (height - 1)] = true;
                // The box covers rows 30 to 89 and columns 40 to 159. The bar is columns 520 to
                // 522 below the middle row, so width must be over 522.
                for (int x = 0; x < width; x++)
                    image[y, x] |= (y >= 30 && y < 90 && x >= 40 && x < 160) || (y > height / 2 && x >= 520 && x < 523);
            }
            return image;
        }

        static string Write(string ext, bool[,] image)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + ext);
            switch (ext.Replace("plot", ""))
            {
                case "cal": RasterFiles.WriteCal(path, image); break;
                case "c4": RasterFiles.WriteC4(path, image); break;
                case "cit": RasterFiles.WriteCit(path, image); break;
                default: RasterFiles.WriteTg4(path, image); break;
            }
            return path;
        }

        // Pixels of bmp (dark = black) that differ from image.
        static int Differences(bool[,] image, Bitmap bmp)
        {
            // The bitmap must have the array's width and height.
            Assert.Equal(new Size(image.GetLength(1), image.GetLength(0)), bmp.Size);
            // Locking as 32bpp ARGB makes each pixel one int with blue in the low byte. A blue
            // value under 128 counts as black.
            BitmapData bits = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] pixels = new int[bmp.Width * bmp.Height];
            // A single copy of width*height ints relies on a stride of width*4, which 32bpp rows
            // have without padding.
            Marshal.Copy(bits.Scan0, pixels, 0, pixels.Length);
            bmp.UnlockBits(bits);
            int differences = 0;
            for (int i = 0; i < pixels.Length; i++)
                if (((pixels[i] & 0xFF) < 128) != image[i / bmp.Width, i % bmp.Width])
                    differences++;
            return differences;
        }
    }
}
