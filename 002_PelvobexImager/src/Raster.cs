using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using BitMiracle.LibTiff.Classic;

namespace Pelvobex.Imager
{
    /// <summary>
    /// One 1-bit image held as run lengths per line (white, black, white, ... from white; a line
    /// sums to ppl), with its view state. The readers decode the CCITT Group 4 data of C4, CIT and
    /// TG4 files through LibTiff.NET; scaleRleData draws a view. The data is never rotated, only
    /// the drawn bitmap.
    /// </summary>
    internal class Raster : IDisposable
    {
        internal struct WindowSizeInfo
        {
            // visible part of the data, in data pixels
            public int width;
            public int height;
            // data pixels per screen pixel of the last zoomed and the last fitted view
            public double fileScale;
            public double trueFitScale;
        }

        internal struct ZoomState
        {
            public Point Point;
            public int displayScale;
            public double fileScale;
            public bool fit;
        }

        internal int ppl;
        internal int numberOfLines;
        internal int resolution;
        internal int orientation;
        internal int numTiles;
        internal RasterHeader rasterHeader;
        internal RasterHeader.EDMICS_HDR hdr;
        internal FileStream fs;
        internal ushort[] RLEdata;
        internal CLineInfo lineInfo;
        internal CPtrArray tileRLEdata;
        internal CTileInfo tileRLEinfo;
        internal object rasterUtil;
        internal raster_desc_s idesc;
        internal RotateState rotation = new RotateState();
        internal Point mousePoint;
        internal WindowSizeInfo windowSizeInfo;
        internal ZoomState[] lastPoint = new ZoomState[2];
        internal int currentLastPoint = 3;
        internal double fitDisplayScale;
        internal bool inZoomedImage;

        // The last view drawn: its centre in the data, its size on screen, data pixels per screen
        // pixel.
        Point viewCentre;
        Size viewSize;
        double viewScale;

        internal string Filename { get; set; }
        internal bool IsLead { get; set; }
        internal Point CurrentPoint { get; set; }
        internal double FileScale { get; set; } = 1;
        internal int DisplayScale { get; set; } = 1;
        internal double CurrentZoomLevel { get; set; }
        internal double FenceFileScale { get; set; } = 1;
        internal bool ZoomMode { get; set; }
        internal bool MouseMove { get; set; }
        internal bool ScaleBarMove { get; set; }
        internal bool FenceMode { get; set; }
        internal bool IsFit { get; private set; }
        internal bool AntiAlias { get; set; }
        internal bool FilterBlack { get; set; }
        internal bool InvertBitmap { get; set; }
        internal bool Dirty { get; set; }
        internal ImageView.ActionTypes LastActionType { get; set; }
        internal ImageView.ActionTypes CurrentActionType { get; set; }

        /// <summary>
        /// Takes size, resolution and orientation from the parsed header; the file is read later.
        /// </summary>
        internal Raster(RasterHeader rasterHeader, string fileName)
        {
            this.rasterHeader = rasterHeader;
            Filename = fileName;
            ppl = rasterHeader.GetPPL();
            numberOfLines = rasterHeader.GetNumLines();
            resolution = rasterHeader.GetResolution();
            orientation = rasterHeader.Orientation;
            hdr = rasterHeader.hdr;
            numTiles = hdr.tiles;
        }

        #region methods

        /// <summary>
        /// ASCII text of one CALS header record, without NULs.
        /// </summary>
        internal static string convertToString(byte[] buf, int length, int offset)
        {
            return Encoding.ASCII.GetString(buf, offset, length).Replace("\0", "");
        }

        /// <summary>
        /// Stores count runs of line at upto and moves upto on. Lines may come in any order; a
        /// line never stored is white.
        /// </summary>
        protected void PutNonTileRLEData(ref ushort[] runs, ref int upto, int count, int line)
        {
            if (lineInfo == null)
            {
                lineInfo = new CLineInfo();
                lineInfo.SetSize(numberOfLines);
                RLEdata = new ushort[numberOfLines * 4 + count];
            }
            if (upto + count > RLEdata.Length)
            {
                Array.Resize(ref RLEdata, Math.Max(RLEdata.Length * 2, upto + count));
            }
            Array.Copy(runs, 0, RLEdata, upto, count);
            lineInfo.Set(line, upto, count);
            upto += count;
        }

        /// <summary>
        /// C4: a tile index at dthdr_ptr, one 4-byte entry per 512 x 512 tile row by row (size in
        /// the low three bytes, any high byte means uncompressed), the tiles after it in that
        /// order. True means failure.
        /// </summary>
        internal bool readC4File()
        {
            using (fs = new FileStream(Filename, FileMode.Open, FileAccess.Read))
            {
                BinaryReader br = new BinaryReader(fs);
                int count = ((ppl + 511) / 512) * ((numberOfLines + 511) / 512);
                uint start = (uint)(hdr.dthdr_ptr + 4 * count);
                tileRLEinfo = new CTileInfo();
                tileRLEinfo.SetSize(count);
                fs.Seek(hdr.dthdr_ptr, SeekOrigin.Begin);
                for (int i = 0; i < count; i++)
                {
                    uint entry = br.ReadUInt32();
                    int size = (int)(entry & 0xFFFFFF);
                    tileRLEinfo.Add(i, start, (uint)size, size, 512, 512, (entry >> 24) == 0);
                    start += (uint)size;
                }
                return !readTiles(512, 512);
            }
        }

        /// <summary>
        /// CIT: one Group 4 stream after the header of 2 * (wtf + 2) bytes. True means failure.
        /// </summary>
        internal bool readCitFile()
        {
            using (fs = new FileStream(Filename, FileMode.Open, FileAccess.Read))
            {
                return readStream((rasterHeader.hdr1.wtf + 2) * 2);
            }
        }

        /// <summary>
        /// TG4: after the tile directory one {start, allocated, used} entry per tile row by row;
        /// start counts from the directory, and a tile with nothing used is white. True means
        /// failure.
        /// </summary>
        internal bool readTg4File()
        {
            using (fs = new FileStream(Filename, FileMode.Open, FileAccess.Read))
            {
                TILE_DIR tileDir = new TILE_DIR();
                rasterHeader.fillTileDir(ref fs, ref tileDir);
                int tsize = tileDir.tsize;
                int dir = rasterHeader.hdr1.wtf * 2 + 4;
                numTiles = ((ppl + tsize - 1) / tsize) * ((numberOfLines + tsize - 1) / tsize);
                tileRLEinfo = new CTileInfo();
                tileRLEinfo.SetSize(numTiles);
                fs.Seek(dir + 128, SeekOrigin.Begin);
                BinaryReader br = new BinaryReader(fs);
                for (int i = 0; i < numTiles; i++)
                {
                    uint start = br.ReadUInt32() + (uint)dir;
                    uint alloc = br.ReadUInt32();
                    tileRLEinfo.Add(i, start, alloc, br.ReadInt32(), tsize, tsize, true);
                }
                return !readTiles(tsize, tsize);
            }
        }

        /// <summary>
        /// Reads the open file from start to its end as one Group 4 stream of the whole image.
        /// True means failure.
        /// </summary>
        protected bool readStream(int start)
        {
            int length = (int)fs.Length - start;
            tileRLEinfo = new CTileInfo();
            tileRLEinfo.SetSize(1);
            tileRLEinfo.Add(0, (uint)start, (uint)length, length, ppl, numberOfLines, true);
            return !readTiles(ppl, numberOfLines);
        }

        /// <summary>
        /// Decodes the tiles listed in tileRLEinfo, width by height each, row by row across the
        /// image, and stores the runs of each line.
        /// </summary>
        bool readTiles(int width, int height)
        {
            int stride = (ppl + 7) / 8;
            byte[] band = new byte[stride * height];
            ushort[] runs = new ushort[ppl + 1];
            int upto = 0;
            int tile = 0;
            for (int top = 0; top < numberOfLines; top += height)
            {
                int rows = Math.Min(height, numberOfLines - top);
                Array.Clear(band, 0, band.Length);
                for (int left = 0; left < ppl; left += width, tile++)
                {
                    if (tileRLEinfo.GetUsed(tile) == 0)
                    {
                        continue;
                    }
                    byte[] data = new byte[tileRLEinfo.GetUsed(tile)];
                    fs.Seek(tileRLEinfo.GetStart(tile), SeekOrigin.Begin);
                    fs.Read(data, 0, data.Length);
                    if (!decode(data, width, height, tileRLEinfo.comp[tile], band, stride, left / 8, rows))
                    {
                        return false;
                    }
                }
                for (int y = 0; y < rows; y++)
                {
                    putRow(band, y * stride, runs, ref upto, top + y);
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps one Group 4 (or uncompressed) strip in a TIFF in memory so that LibTiff.NET
        /// decodes it, and copies its first rows into band from byte column x on. 1 is black.
        /// </summary>
        static bool decode(byte[] data, int width, int height, bool g4, byte[] band, int stride, int x, int rows)
        {
            MemoryStream ms = new MemoryStream();
            using (Tiff tif = Tiff.ClientOpen("strip", "w", ms, new TiffStream()))
            {
                tif.SetField(TiffTag.IMAGEWIDTH, width);
                tif.SetField(TiffTag.IMAGELENGTH, height);
                tif.SetField(TiffTag.BITSPERSAMPLE, 1);
                tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tif.SetField(TiffTag.ROWSPERSTRIP, height);
                tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                tif.SetField(TiffTag.COMPRESSION, g4 ? Compression.CCITTFAX4 : Compression.NONE);
                tif.WriteRawStrip(0, data, data.Length);
            }
            using (Tiff tif = Tiff.ClientOpen("strip", "r", new MemoryStream(ms.ToArray()), new TiffStream()))
            {
                byte[] line = new byte[(width + 7) / 8];
                int n = Math.Min(line.Length, stride - x);
                for (int y = 0; y < rows; y++)
                {
                    if (!tif.ReadScanline(line, y))
                    {
                        return false;
                    }
                    Buffer.BlockCopy(line, 0, band, y * stride + x, n);
                }
            }
            return true;
        }

        /// <summary>
        /// Stores the packed row at offset (1 black, high bit first) as runs of line.
        /// </summary>
        void putRow(byte[] row, int offset, ushort[] runs, ref int upto, int line)
        {
            int count = 0;
            int start = 0;
            int x = 0;
            bool black = false;
            while (x < ppl)
            {
                int b = row[offset + (x >> 3)];
                // whole bytes of the current colour are skipped
                if ((x & 7) == 0 && x + 8 <= ppl && b == (black ? 0xFF : 0))
                {
                    x += 8;
                    continue;
                }
                if (((b & (0x80 >> (x & 7))) != 0) != black)
                {
                    runs[count++] = (ushort)(x - start);
                    start = x;
                    black = !black;
                }
                x++;
            }
            runs[count++] = (ushort)(x - start);
            PutNonTileRLEData(ref runs, ref upto, count, line);
        }

        /// <summary>
        /// Draws the whole image fitted to width x height (fit), or a width x height view round
        /// CurrentPoint at FileScale (FenceFileScale in fence mode) and DisplayScale. With
        /// MouseMove false the view is first centred on mousePoint, a point of the last bitmap.
        /// </summary>
        internal Bitmap scaleRleData(int width, int height, bool fit)
        {
            // data pixels per output pixel, and the part of the data shown
            double scale;
            Rectangle view;
            int boxWidth = rotation.getWidth(width, height);
            int boxHeight = rotation.getHeight(width, height);
            if (fit)
            {
                scale = Math.Max((double)ppl / boxWidth, (double)numberOfLines / boxHeight);
                view = new Rectangle(0, 0, ppl, numberOfLines);
                fitDisplayScale = scale;
                windowSizeInfo.trueFitScale = scale;
                CurrentZoomLevel = scale;
                IsFit = true;
            }
            else
            {
                scale = (FenceMode ? FenceFileScale : FileScale) / DisplayScale;
                if (!MouseMove && viewScale > 0)
                {
                    // The rotation maps screen axes to data axes as it does for the scroll bars.
                    Raster raster = this;
                    CurrentPoint = viewCentre;
                    Point bars = rotation.SetScrollBarsToCurrentPoint(ref raster);
                    rotation.SetCurrentPointToScrollBars(ref raster, new Point(
                        bars.Y + (int)((mousePoint.X - viewSize.Width / 2) * viewScale),
                        bars.X + (int)((mousePoint.Y - viewSize.Height / 2) * viewScale)));
                }
                int w = Math.Max(1, Math.Min(ppl, (int)(boxWidth * scale)));
                int h = Math.Max(1, Math.Min(numberOfLines, (int)(boxHeight * scale)));
                view = new Rectangle(Math.Max(0, Math.Min(CurrentPoint.X - w / 2, ppl - w)),
                    Math.Max(0, Math.Min(CurrentPoint.Y - h / 2, numberOfLines - h)), w, h);
                CurrentPoint = new Point(view.X + w / 2, view.Y + h / 2);
                windowSizeInfo.width = w;
                windowSizeInfo.height = h;
                windowSizeInfo.fileScale = scale * DisplayScale;
                IsFit = false;
            }
            if (fit || !MouseMove)
            {
                currentLastPoint = currentLastPoint == 0 ? 1 : 0;
                lastPoint[currentLastPoint].Point = CurrentPoint;
                lastPoint[currentLastPoint].displayScale = DisplayScale;
                lastPoint[currentLastPoint].fileScale = scale * DisplayScale;
                lastPoint[currentLastPoint].fit = fit;
            }

            int bw = Math.Max(1, (int)(view.Width / scale));
            int bh = Math.Max(1, (int)(view.Height / scale));
            byte[] image;
            if (AntiAlias && scale > 1)
            {
                image = Highres4x4.filter4x4(render(view, scale / 4, bw * 4, bh * 4), bw * 4, bh, bw);
                image = Filter3x3.filter3x3(ref image, bh, bw, FilterBlack);
            }
            else
            {
                image = render(view, scale, bw, bh);
            }

            int[] pixels = new int[bw * bh];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = unchecked((int)0xFF000000) | (InvertBitmap ? image[i] : 255 - image[i]) * 0x10101;
            }
            Bitmap bmp = new Bitmap(bw, bh, PixelFormat.Format32bppRgb);
            BitmapData bits = bmp.LockBits(new Rectangle(0, 0, bw, bh), ImageLockMode.WriteOnly, bmp.PixelFormat);
            Marshal.Copy(pixels, 0, bits.Scan0, pixels.Length);
            bmp.UnlockBits(bits);
            rotation.setImageRotation(ref bmp);

            viewCentre = new Point(view.X + view.Width / 2, view.Y + view.Height / 2);
            viewSize = bmp.Size;
            viewScale = scale;
            return bmp;
        }

        /// <summary>
        /// Draws view at scale data pixels per output pixel into bw x bh bytes, 254 black on 0
        /// white. An output pixel is black when any data pixel under it is, so thin lines stay.
        /// </summary>
        byte[] render(Rectangle view, double scale, int bw, int bh)
        {
            byte[] image = new byte[bw * bh];
            for (int oy = 0; oy < bh; oy++)
            {
                int first = view.Y + (int)(oy * scale);
                int last = Math.Max(first + 1, Math.Min(view.Bottom, view.Y + (int)((oy + 1) * scale)));
                for (int y = first; y < last; y++)
                {
                    int pos = (int)lineInfo.GetPosition(y);
                    int count = (int)lineInfo.GetLineSize(y);
                    int x = 0;
                    for (int i = 0; i < count && x < view.Right; i++)
                    {
                        int run = RLEdata[pos + i];
                        if ((i & 1) == 1 && run > 0 && x + run > view.X)
                        {
                            int from = Math.Max(0, (int)((x - view.X) / scale));
                            int to = Math.Min(bw, (int)Math.Ceiling((x + run - view.X) / scale));
                            for (int ox = from; ox < to; ox++)
                            {
                                image[oy * bw + ox] = 254;
                            }
                        }
                        x += run;
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Closes the input file. The runs stay, so disposing a raster still shown is harmless.
        /// </summary>
        public void Dispose()
        {
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        #endregion methods
    }
}
