using System.IO;

namespace Pelvobex.Imager
{
    /// <summary>
    /// A CALS type I raster: 16 header records of 128 bytes, then one Group 4 stream.
    /// </summary>
    internal class RasterCal : Raster
    {
        internal RasterCal(RasterHeader rasterHeader, string fileName) : base(rasterHeader, fileName)
        {
        }

        /// <summary>
        /// True means failure.
        /// </summary>
        internal bool readCalFile(string fileName)
        {
            using (fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return readStream(RasterHeader.HEADER_RECORDS * RasterHeader.RECORD_LENGTH);
            }
        }
    }
}
