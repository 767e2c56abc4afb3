/*
 * Builds a Raster from an image file loaded with the LEADTOOLS codecs, setting its width, height
 * and resolution. An image that is not one bit deep is kept in a RasterImageViewer. A one-bit
 * image instead has its orientation set, and each row's compressed data is copied through
 * PutNonTileRLEData before the image is disposed. A load failure shows a message box and sets
 * FormatNotSupported. Callers must check that flag, because the constructor then returns before
 * the rest of its setup.
 */
using System;
using Leadtools;
using Leadtools.Codecs;
using Leadtools.WinForms;

namespace Pelvobex.Imager
{
    class LeadRaster : Raster
    {
        RasterImageViewer leadViewer;
        bool formatNotSupported;
    
        /// <summary>
        /// Null for one-bit images, which are not kept in a viewer.
        /// </summary>
        public RasterImageViewer Viewer
        {
            get{ return leadViewer; }
            set{ leadViewer = value; }
        }

        public bool FormatNotSupported
        {
            get { return formatNotSupported; }
        }

        /// <summary>
        /// Raster image constructor
        /// </summary>
        public LeadRaster(string fileName, int bits, RasterHeader rasterheader) : base(rasterheader, fileName)
        {
            IRasterImage rasterImage = null;
           
            RasterCodecs codec = new RasterCodecs();

            try
            {
                this.Filename = fileName;

                if (bits != 1)
                {
                    leadViewer = new RasterImageViewer();
                    // The viewer holds the loaded image, and width, height and horizontal
                    // resolution are read from it.
                    leadViewer.Image = codec.Load(fileName, 0, CodecsLoadByteOrder.BgrOrGray, 1, 1);
                    this.ppl = leadViewer.Image.ImageWidth;
                    this.numberOfLines = leadViewer.Image.ImageHeight;
                    this.resolution = leadViewer.Image.XResolution;
                }
                else
                {
                    this.leadViewer = null;

                    rasterImage = codec.Load(fileName, 0, CodecsLoadByteOrder.BgrOrGray, 1, 1);
                    this.ppl = rasterImage.ImageWidth;
                    this.numberOfLines = rasterImage.ImageHeight;
                    this.resolution = rasterImage.XResolution;

                    // Orientation is set only for unrotated LeftTop (4) or LeftBottom (2) images;
                    // any other view leaves it unchanged.
                    if (rasterImage.ViewPerspective == RasterViewPerspective.LeftTop && !rasterImage.IsRotated)
                    {
                        this.orientation = 4;
                    }
                    if (rasterImage.ViewPerspective == RasterViewPerspective.LeftBottom && !rasterImage.IsRotated)
                    {
                        this.orientation = 2;
                    }
                }
            }
            catch (Exception ex)
            {
                codec = null;

                formatNotSupported = true;

                System.Windows.Forms.MessageBox.Show("This format is not supported at this time.  " + ex.Message, 
                    "Format Error", System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Hand);

                // Returning here skips the pExt setting, the resolution clamp and all row
                // conversion.
                return;
            }
            
            codec = null;

            this.rasterHeader.pExt = "lead";

            if (this.resolution < 0) this.resolution = 0;

            // allocate memory
            byte[] image = new byte[ppl];
            short[] comp = new short[ppl];
            ushort[] comp2 = new ushort[ppl];

            // get the rle image data off the lead image and store it in the raster
            int upto = 0;

            bool isBmp = false;

            // The extension check ignores case, so .BMP also takes the bottom-up path.
            if (fileName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase))
            {
                isBmp = true;
            }

            // if 1 bit image create rle
            if (bits == 1)
            {
                if (isBmp)
                {
                    // BMP rows are read from the last line to the first. upto is passed by ref and
                    // never reset here, so whatever one call does to it carries into the next.
                    for (int currentLine = this.numberOfLines - 1; currentLine >= 0; currentLine--)
                    {
                        rasterImage.GetRowCompressed(image, comp, currentLine, 1);

                        // comp[0] is taken as the count of entries to copy; for BMP files they
                        // start at comp[3], for other formats at comp[2].
                        for (int x = 0; x < comp[0]; x++)
                        {
                            comp2[x] = (ushort)comp[x + 3];
                        }
                        this.PutNonTileRLEData(ref comp2, ref upto, comp[0], currentLine);
                    }
                }
                else
                {
                    for (int currentLine = 0; currentLine < this.numberOfLines; currentLine++)
                    {
                        rasterImage.GetRowCompressed(image, comp, currentLine, 1);
                        
                        for (int x = 0; x < comp[0]; x++)
                        {
                            if (comp[x + 2] >= 0)
                            {
                                comp2[x] = (ushort)comp[x + 2];
                            }
                            else
                            {
                                // Adding 0x10000 to a negative short gives its unsigned 16-bit
                                // value, so -2 becomes 65534.
                                comp2[x] = (ushort)(0x10000 + comp[x + 2]);
                            }
                        }
                        this.PutNonTileRLEData(ref comp2, ref upto, comp[0], currentLine);
                    }
                }

                // The loaded image is released once every row has been copied, and the forced
                // collection then reclaims the row buffers dropped just above.
                rasterImage.Dispose();

                rasterImage = null;
                image = null;
                comp = null;
                comp2 = null;

                GC.Collect();
            }

        }
    }
}
