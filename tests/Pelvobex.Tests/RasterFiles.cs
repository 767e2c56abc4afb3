/*
 * Builds small raster test files from a 1-bit picture in which true means black. WriteCal and
 * WriteCit write a header and then the whole picture as one Group 4 strip from G4. WriteC4 and
 * WriteTg4 first split the picture into square tiles with Tiles, then write a size index or
 * directory followed by the tile data. WriteCit and WriteTg4 share the 1024-byte header from
 * WriteIngr. G4 encodes through an in-memory TIFF and returns only the raw strip bytes.
 */
using System;
using System.IO;
using System.Text;
using BitMiracle.LibTiff.Classic;

namespace Pelvobex.Tests
{
    /// <summary>
    /// Writes small CALS, C4, CIT and TG4 files, as RasterHeader reads them, from a 1-bit picture
    /// (image[y, x], true = black). LibTiff.NET makes the Group 4 data.
    /// </summary>
    static class RasterFiles
    {
        public static void WriteCal(string path, bool[,] image)
        {
            int height = image.GetLength(0), width = image.GetLength(1);
            // Each record goes at the start of its own 128-byte slot, and the rest of the slot
            // stays zero. rpelcnt gives width then height, so an 8 x 8 picture writes "rpelcnt:
            // 8,8".
            string[] records = { "srcdocid: TEST", "rtype: 1", "rorient: 0,270", "rpelcnt: " + width + "," + height, "rdens: 200" };
            byte[] header = new byte[16 * 128];
            for (int i = 0; i < records.Length; i++)
            {
                Encoding.ASCII.GetBytes(records[i]).CopyTo(header, i * 128);
            }
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                bw.Write(header);
                // The Group 4 data follows the 2048-byte header directly and covers the whole
                // picture.
                bw.Write(G4(image, 0, 0, width, height));
            }
        }

        /// <summary>
        /// 128-byte header, the tile index (one size per 512 x 512 tile, 0 = white), the tiles.
        /// </summary>
        public static void WriteC4(string path, bool[,] image)
        {
            int height = image.GetLength(0), width = image.GetLength(1);
            byte[][] tiles = Tiles(image, 512);
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                bw.Write(128u);                       // dthdr_ptr: the index follows the header
                bw.Write((ushort)height);
                // Bytes per row, rounded up: a width of 10 pixels gives 2.
                bw.Write((ushort)((width + 7) / 8));
                bw.Write(0u);
                // The tile count: a 600 x 600 picture gives 2 x 2 = 4 tiles of 512.
                bw.Write((short)tiles.Length);
                bw.Write(new byte[14]);
                bw.Write((short)0);                   // ftype
                bw.Write(new byte[6]);
                bw.Write((byte)4);                    // format
                bw.Write((byte)0);
                bw.Write((ushort)200);                // resol
                // This padding brings the header to exactly 128 bytes, so the index starts where
                // dthdr_ptr says.
                bw.Write(new byte[88]);
                // Sizes follow the same row-major order as the tile data below; an all-white tile
                // writes size 0 and no data.
                foreach (byte[] tile in tiles)
                {
                    bw.Write((uint)tile.Length);
                }
                foreach (byte[] tile in tiles)
                {
                    bw.Write(tile);
                }
            }
        }

        public static void WriteCit(string path, bool[,] image)
        {
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                WriteIngr(bw, 24, image);
                bw.Write(G4(image, 0, 0, image.GetLength(1), image.GetLength(0)));
            }
        }

        /// <summary>
        /// Intergraph header, tile directory with 256 x 256 tiles, one {start, allocated, used}
        /// entry per tile (start from the directory, used 0 = white), the tiles.
        /// </summary>
        public static void WriteTg4(string path, bool[,] image)
        {
            byte[][] tiles = Tiles(image, 256);
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                WriteIngr(bw, 65, image);
                // With tsize and the zero after it, these 120 bytes make up the 128-byte tile
                // directory packet.
                bw.Write(new byte[120]);
                bw.Write(256);                        // tsize
                bw.Write(0);
                // Offsets count from the start of the directory, which is the 128-byte packet plus
                // 12 bytes per entry: with 4 tiles, the first tile starts at 176. An empty tile
                // leaves start unchanged, so the next tile gets the same offset.
                uint start = (uint)(128 + 12 * tiles.Length);
                foreach (byte[] tile in tiles)
                {
                    bw.Write(start);
                    bw.Write((uint)tile.Length);
                    bw.Write(tile.Length);
                    start += (uint)tile.Length;
                }
                foreach (byte[] tile in tiles)
                {
                    bw.Write(tile);
                }
            }
        }

        /// <summary>
        /// A 1024-byte Intergraph header (wtf 510): data type, size, 200 dpi, orientation 4.
        /// </summary>
        static void WriteIngr(BinaryWriter bw, short dtc, bool[,] image)
        {
            bw.Write((short)0x0908);
            bw.Write((short)510);
            bw.Write(dtc);
            bw.Write((short)0);
            // After the first 8 bytes, these zeros place the width at offset 184, the height at
            // 188, the resolution at 192 and the orientation at 194.
            bw.Write(new byte[176]);
            bw.Write(image.GetLength(1));
            bw.Write(image.GetLength(0));
            bw.Write((short)200);
            bw.Write((byte)4);
            // Pads from byte 195 up to the full 1024 bytes.
            bw.Write(new byte[1024 - 195]);
        }

        /// <summary>
        /// Group 4 data of each size x size tile, row by row; an all-white tile is empty.
        /// </summary>
        static byte[][] Tiles(bool[,] image, int size)
        {
            // Tile counts are rounded up: a 600-pixel width with size 512 gives 2 tiles across,
            // and the second covers only 88 real columns.
            int across = (image.GetLength(1) + size - 1) / size, down = (image.GetLength(0) + size - 1) / size;
            byte[][] tiles = new byte[across * down][];
            for (int i = 0; i < tiles.Length; i++)
            {
                // Tiles run row by row: with 2 across, tile 3 has left 512 and top 512.
                int left = i % across * size, top = i / across * size;
                bool black = false;
                for (int y = top; y < Math.Min(top + size, image.GetLength(0)); y++)
                {
                    for (int x = left; x < Math.Min(left + size, image.GetLength(1)); x++)
                    {
                        black |= image[y, x];
                    }
                }
                // A tile holding any black is encoded at its full size even at the picture's edge;
                // G4 fills the part beyond the picture with white.
                tiles[i] = black ? G4(image, left, top, size, size) : new byte[0];
            }
            return tiles;
        }

        /// <summary>
        /// The width x height window of image at left, top (white outside) as one Group 4 strip.
        /// </summary>
        static byte[] G4(bool[,] image, int left, int top, int width, int height)
        {
            MemoryStream ms = new MemoryStream();
            using (Tiff tif = Tiff.ClientOpen("g4", "w", ms, new TiffStream()))
            {
                tif.SetField(TiffTag.IMAGEWIDTH, width);
                tif.SetField(TiffTag.IMAGELENGTH, height);
                tif.SetField(TiffTag.BITSPERSAMPLE, 1);
                tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tif.SetField(TiffTag.ROWSPERSTRIP, height);
                // MINISWHITE makes a set bit black, which matches true = black in the picture.
                tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                tif.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                byte[] line = new byte[(width + 7) / 8];
                for (int y = 0; y < height; y++)
                {
                    Array.Clear(line, 0, line.Length);
                    for (int x = 0; x < width; x++)
                    {
                        if (top + y < image.GetLength(0) && left + x < image.GetLength(1) && image[top + y, left + x])
                        {
                            // Bits are packed most significant first: x = 3 sets 0x10 in byte 0.
                            line[x / 8] |= (byte)(0x80 >> (x % 8));
                        }
                    }
                    tif.WriteScanline(line, y);
                }
            }
            // The writing Tiff is closed before this point so that the strip is written out.
            // Reading it back with ReadRawStrip gives only the compressed Group 4 bytes, without
            // the TIFF header and directory.
            using (Tiff tif = Tiff.ClientOpen("g4", "r", new MemoryStream(ms.ToArray()), new TiffStream()))
            {
                byte[] data = new byte[tif.RawStripSize(0)];
                tif.ReadRawStrip(0, data, 0, data.Length);
                return data;
            }
        }
    }
}
