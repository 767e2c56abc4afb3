// Stands in for LEADTOOLS' Leadtools.Codecs (RasterCodecs, CodecsImageInfo, CodecsLoadByteOrder).
// TIFF goes through BitMiracle.LibTiff.NET (1-bit rows kept at 1 bpp, e.g. CCITT Group 4);
// BMP, GIF, JPEG and PNG go through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace Leadtools.Codecs
{
    /// <summary>
    /// Only BgrOrGray is defined here, whereas LEADTOOLS' CodecsLoadByteOrder also has Rgb, Bgr,
    /// Gray and others. Load below ignores this value anyway.
    /// </summary>
    public enum CodecsLoadByteOrder { BgrOrGray }

    public class CodecsImageInfo
    {
        public int BitsPerPixel { get; internal set; }
        public RasterImageFormat Format { get; internal set; }
        public string Compression { get; internal set; }
        public long SizeDisk { get; internal set; }
        public RasterViewPerspective ViewPerspective { get; internal set; }
        public int XResolution { get; internal set; }
    }

    public class RasterCodecs
    {
        /// <summary>Reads the file's header; throws when no codec reads it.</summary>
        public CodecsImageInfo GetInformation(string fileName, bool totalPages)
        {
            // totalPages is not used and this CodecsImageInfo has no page count, unlike LEADTOOLS,
            // whose image info carries TotalPages.
            CodecsImageInfo info = new CodecsImageInfo();
            info.SizeDisk = new FileInfo(fileName).Length;
            byte[] head = new byte[65536];
            using (FileStream fs = File.OpenRead(fileName))
            {
                Array.Resize(ref head, fs.Read(head, 0, head.Length));
            }
            if (IsTiff(head))
            {
                using (Tiff tif = OpenTiff(fileName, 1))
                {
                    Compression compression = (Compression)tif.GetFieldDefaulted(TiffTag.COMPRESSION)[0].ToInt();
                    FieldValue[] subSampling = tif.GetFieldDefaulted(TiffTag.YCBCRSUBSAMPLING);
                    FieldValue[] t4 = tif.GetField(TiffTag.T4OPTIONS);
                    info.BitsPerPixel = TiffBits(tif);
                    info.Compression = compression.ToString();
                    info.ViewPerspective = (RasterViewPerspective)tif.GetFieldDefaulted(TiffTag.ORIENTATION)[0].ToInt();
                    info.XResolution = TiffResolution(tif);
                    info.Format = compression == BitMiracle.LibTiff.Classic.Compression.CCITTFAX3 && (t4 == null || (t4[0].ToInt() & 1) == 0) ? RasterImageFormat.CcittGroup31Dim
                        : compression == BitMiracle.LibTiff.Classic.Compression.JPEG && subSampling[0].ToInt() == 2 && subSampling[1].ToInt() == 1 ? RasterImageFormat.TifJpeg422
                        : RasterImageFormat.Tif;
                }
                return info;
            }
            using (FileStream fs = File.OpenRead(fileName))
            {
                using (Image image = Image.FromStream(fs, false, false))
                {
                    info.BitsPerPixel = Image.GetPixelFormatSize(image.PixelFormat);
                    info.ViewPerspective = RasterViewPerspective.TopLeft;
                    info.XResolution = (int)Math.Round(image.HorizontalResolution);
                    if (image.RawFormat.Equals(ImageFormat.Bmp))
                    {
                        info.Format = RasterImageFormat.Bmp;
                        info.Compression = head[30] == 1 ? "RLE8" : head[30] == 2 ? "RLE4" : "None";
                    }
                    else if (image.RawFormat.Equals(ImageFormat.Jpeg))
                    {
                        info.Format = IsExif422(head) ? RasterImageFormat.ExifJpeg422 : RasterImageFormat.Jpeg;
                        info.Compression = "JPEG";
                    }
                    else if (image.RawFormat.Equals(ImageFormat.Png))
                    {
                        info.Format = RasterImageFormat.Png;
                        info.Compression = "Deflate";
                    }
                    else if (image.RawFormat.Equals(ImageFormat.Gif))
                    {
                        info.Format = RasterImageFormat.Gif;
                        info.Compression = "LZW";
                    }
                    else
                    {
                        throw new NotSupportedException("No codec for " + fileName);
                    }
                }
            }
            return info;
        }

        /// <summary>Decodes page firstPage (1-based) at its own depth: 1 bpp stays 1 bpp, all else becomes 32-bit BGRA.</summary>
        public IRasterImage Load(string fileName, int bitsPerPixel, CodecsLoadByteOrder order, int firstPage, int lastPage)
        {
            // bitsPerPixel, order and lastPage are not used here. LEADTOOLS converts to a nonzero
            // bitsPerPixel, keeps the source depth for 0, and loads every page from firstPage to
            // lastPage.
            byte[] head = new byte[4];
            using (FileStream fs = File.OpenRead(fileName))
            {
                fs.Read(head, 0, 4);
            }
            if (IsTiff(head))
            {
                using (Tiff tif = OpenTiff(fileName, firstPage))
                {
                    return LoadTiff(tif);
                }
            }
            // Read from memory so that the file is not held open; a 1-bit bitmap is kept as it is
            // (libgdiplus' Clone garbles the last byte of a row).
            Bitmap source = new Bitmap(new MemoryStream(File.ReadAllBytes(fileName)));
            Bitmap bitmap = source;
            int xResolution = (int)Math.Round(source.HorizontalResolution);
            bool isBmp = source.RawFormat.Equals(ImageFormat.Bmp);
            if (source.PixelFormat != PixelFormat.Format1bppIndexed)
            {
                bitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(source, new Rectangle(Point.Empty, source.Size));
                }
                source.Dispose();
            }
            return new RasterImage(bitmap, xResolution, RasterViewPerspective.TopLeft, isBmp);
        }

        static RasterImage LoadTiff(Tiff tif)
        {
            int width = tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
            int height = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
            Bitmap bitmap;
            if (TiffBits(tif) == 1)
            {
                bitmap = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
                ColorPalette palette = bitmap.Palette;
                bool minIsBlack = tif.GetFieldDefaulted(TiffTag.PHOTOMETRIC)[0].ToInt() == (int)Photometric.MINISBLACK;
                palette.Entries[0] = minIsBlack ? Color.Black : Color.White;
                palette.Entries[1] = minIsBlack ? Color.White : Color.Black;
                bitmap.Palette = palette;
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
                byte[] line = new byte[tif.ScanlineSize()];
                for (int y = 0; y < height; y++)
                {
                    if (!tif.ReadScanline(line, y))
                    {
                        bitmap.UnlockBits(data);
                        bitmap.Dispose();
                        throw new InvalidDataException("Cannot decode row " + y);
                    }
                    Marshal.Copy(line, 0, data.Scan0 + y * data.Stride, (width + 7) / 8);
                }
                bitmap.UnlockBits(data);
            }
            else
            {
                int[] rgba = new int[width * height];
                if (!tif.ReadRGBAImageOriented(width, height, rgba, Orientation.TOPLEFT))
                {
                    throw new InvalidDataException("Cannot decode the image");
                }
                // LibTiff packs R in the low byte; a 32bppArgb pixel has B there.
                for (int i = 0; i < rgba.Length; i++)
                {
                    int v = rgba[i];
                    rgba[i] = (int)(v & 0xFF00FF00) | (v & 0xFF) << 16 | (v >> 16) & 0xFF;
                }
                bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                Marshal.Copy(rgba, 0, data.Scan0, rgba.Length);
                bitmap.UnlockBits(data);
            }
            RasterViewPerspective perspective = TiffBits(tif) == 1
                ? (RasterViewPerspective)tif.GetFieldDefaulted(TiffTag.ORIENTATION)[0].ToInt() : RasterViewPerspective.TopLeft;
            return new RasterImage(bitmap, TiffResolution(tif), perspective, false);
        }

        static Tiff OpenTiff(string fileName, int page)
        {
            Tiff tif = Tiff.Open(fileName, "r");
            if (tif == null || !tif.SetDirectory((short)(page - 1)))
            {
                throw new InvalidDataException("Cannot read the TIFF file " + fileName);
            }
            return tif;
        }

        static bool IsTiff(byte[] head)
        {
            return head.Length >= 4 && (head[0] == 'I' && head[1] == 'I' && head[2] == 42 && head[3] == 0
                || head[0] == 'M' && head[1] == 'M' && head[2] == 0 && head[3] == 42);
        }

        static int TiffBits(Tiff tif)
        {
            return tif.GetFieldDefaulted(TiffTag.BITSPERSAMPLE)[0].ToInt() * tif.GetFieldDefaulted(TiffTag.SAMPLESPERPIXEL)[0].ToInt();
        }

        static int TiffResolution(Tiff tif)
        {
            FieldValue[] resolution = tif.GetField(TiffTag.XRESOLUTION);
            return resolution == null ? 0 : (int)Math.Round(resolution[0].ToFloat());
        }

        /// <summary>A JPEG with an Exif block whose first component is sampled 2x1 (4:2:2).</summary>
        static bool IsExif422(byte[] head)
        {
            bool exif = false;
            for (int i = 2; i + 11 < head.Length && head[i] == 0xFF; i += 2 + (head[i + 2] << 8 | head[i + 3]))
            {
                if (head[i + 1] == 0xE1 && head[i + 4] == 'E' && head[i + 5] == 'x') exif = true;
                if (head[i + 1] >= 0xC0 && head[i + 1] <= 0xC2) return exif && head[i + 11] == 0x21;
            }
            return false;
        }
    }
}
