namespace Pelvobex.Imager
{
    /// <summary>
    /// The raster formats RasterHeader tells apart. UNKNOWN is 0, the value of a new header.
    /// </summary>
    internal enum RasterTypes
    {
        UNKNOWN = 0,
        CALS1,
        CCITT,
        RLE,
        TG4,
        EDMICS,
        TIF,
        WRAPG4,
        LEAD
    }

    /// <summary>
    /// The display strings of a raster file shown by File Info.
    /// </summary>
    internal struct rasfileinfo
    {
        public string rfileName;
        public string rfileType;
        public string rfileCompression;
        public string rfileSize;
        public string rmodDate;
        public string rpixels;
        public string rscanlines;
        public string rdots;
        public string rorientation;
        public string rhollerith;
        public long fileSize;
    }

    /// <summary>
    /// The Tag of a text tab, which marks it apart from the raster tabs.
    /// </summary>
    internal struct txtfileinfo
    {
        public string tfileName;
        public string tfileSize;
        public string tmodDate;
    }

    /// <summary>
    /// The 128-byte tile directory packet of a TG4 file, in the order RasterHeader.fillTileDir
    /// reads it.
    /// </summary>
    internal struct TILE_DIR
    {
        public short app_type;
        public short sub_type;
        public int wtf;
        public short ver;
        public short id;
        public int resv1;
        public short prop;
        public short dtc;
        public char[] rsv;
        public int tsize;
        public int resv2;
    }

    /// <summary>
    /// Decoder descriptor of a raster; nothing is kept in it.
    /// </summary>
    internal struct raster_desc_s
    {
    }
}
