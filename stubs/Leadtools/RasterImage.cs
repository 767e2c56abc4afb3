// Stands in for LEADTOOLS' Leadtools namespace (IRasterImage, RasterImage, RasterColor and the
// enums ImageView uses). The pixels live in a System.Drawing Bitmap: 1-bit images as
// Format1bppIndexed, all others as Format32bppArgb.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Leadtools
{
    public enum RasterImageFormat { Bmp, Gif, Jpeg, Png, Tif, CcittGroup31Dim, TifJpeg422, ExifJpeg422 }

    /// <summary>Where the first stored row and column lie; the values of the TIFF Orientation tag.</summary>
    public enum RasterViewPerspective { TopLeft = 1, TopRight, BottomRight, BottomLeft, LeftTop, RightTop, RightBottom, LeftBottom }

    public struct RasterColor
    {
        internal Color Color { get; private set; }

        public static RasterColor FromGdiPlusColor(Color color)
        {
            return new RasterColor { Color = color };
        }
    }

    public interface IRasterImage : IDisposable
    {
        int ImageWidth { get; }
        int ImageHeight { get; }
        int Width { get; }
        int Height { get; }
        int XResolution { get; }
        RasterViewPerspective ViewPerspective { get; }
        bool IsRotated { get; }
        void GetRowCompressed(byte[] workBuffer, short[] runBuffer, int row, int lines);
        Image ConvertToGdiPlusImage();
    }

    class RasterImage : IRasterImage
    {
        Bitmap bitmap;
        readonly int xResolution;
        readonly RasterViewPerspective viewPerspective;
        readonly bool isBmp;
        byte[] rowBits;
        int rowStride;

        internal event EventHandler Changed;

        internal RasterImage(Bitmap bitmap, int xResolution, RasterViewPerspective viewPerspective, bool isBmp)
        {
            this.bitmap = bitmap;
            this.xResolution = xResolution;
            this.viewPerspective = viewPerspective;
            this.isBmp = isBmp;
        }

        internal Bitmap Bitmap
        {
            get { return bitmap; }
        }

        public int ImageWidth { get { return bitmap.Width; } }
        public int ImageHeight { get { return bitmap.Height; } }
        public int Width { get { return bitmap.Width; } }
        public int Height { get { return bitmap.Height; } }
        public int XResolution { get { return xResolution; } }
        public RasterViewPerspective ViewPerspective { get { return viewPerspective; } }

        /// <summary>True once a RotateCommand has turned the image.</summary>
        public bool IsRotated { get; private set; }

        /// <summary>
        /// Run lengths of 1-bit rows in the layout ImageView reads: per row runBuffer[0] is the
        /// number of runs, then a header of zeros (one word, two for BMP files), then the runs,
        /// alternating white and black and starting with white (a row starting black begins with
        /// a 0 run). Runs above 32767 come out negative; ImageView widens them to ushort.
        /// workBuffer receives the row's packed bits.
        /// </summary>
        public void GetRowCompressed(byte[] workBuffer, short[] runBuffer, int row, int lines)
        {
            int width = bitmap.Width;
            int header = isBmp ? 3 : 2;
            int black = bitmap.Palette.Entries[1].GetBrightness() < 0.5f ? 1 : 0;
            int k = 0;
            // The bits are copied out once: libgdiplus copies the whole image for each lock and
            // hands back stale bits for a one-row lock at row 0.
            if (rowBits == null)
            {
                BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);
                rowStride = data.Stride;
                rowBits = new byte[rowStride * bitmap.Height];
                Marshal.Copy(data.Scan0, rowBits, 0, rowBits.Length);
                bitmap.UnlockBits(data);
            }
            for (int line = row; line < row + lines; line++)
            {
                Buffer.BlockCopy(rowBits, line * rowStride, workBuffer, 0, (width + 7) / 8);
                int start = k;
                Array.Clear(runBuffer, k, header);
                k += header;
                bool inBlack = false;
                int length = 0;
                for (int x = 0; x < width; x++)
                {
                    bool isBlack = ((workBuffer[x >> 3] >> (7 - (x & 7))) & 1) == black;
                    if (isBlack != inBlack)
                    {
                        runBuffer[k++] = (short)length;
                        length = 0;
                        inBlack = isBlack;
                    }
                    length++;
                }
                runBuffer[k++] = (short)length;
                runBuffer[start] = (short)(k - start - header);
            }
        }

        public Image ConvertToGdiPlusImage()
        {
            return new Bitmap(bitmap);
        }

        public void Dispose()
        {
            bitmap.Dispose();
        }

        internal void Rotate(RotateFlipType type)
        {
            bitmap.RotateFlip(type);
            IsRotated = true;
            OnChanged();
        }

        /// <summary>Hands the BGRA bytes (and the stride) of a 32-bit image to change, then stores them back.</summary>
        internal void ChangePixels(Action<byte[], int> change)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[data.Stride * bitmap.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            change(pixels, data.Stride);
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            bitmap.UnlockBits(data);
            OnChanged();
        }

        void OnChanged()
        {
            rowBits = null;
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }
}
