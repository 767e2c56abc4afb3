/*
 * Works out a raster file's format from its header bytes and records what it finds, both as
 * display strings in infoRas and as typed fields for later use. GetFileType tries the formats on
 * one read-only stream in a fixed order: CALS text records, then the 128-byte EDMICS header, then
 * the IngrHdr1/IngrHdr2 blocks, and last a printable-text test. The first match sets type, pExt
 * and infoRas and returns. Each probe seeks to the start of the file itself, except
 * fillIngrHeader2, which relies on fillIngrHeader1 having just run. GetPPL, GetNumLines and
 * GetResolution then switch on type to pick whichever parsed field holds the value.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace Pelvobex.Imager
{
    class RasterHeader
    {
        /// <summary>
        /// The CALS header is read as 16 fixed records of 128 bytes, so readCalHeader needs at
        /// least 2048 bytes of file and treats anything shorter as not CALS.
        /// </summary>
        public const short HEADER_RECORDS = 16;
        public const short RECORD_LENGTH = 128;

        /// <summary>
        /// Holds the display strings that GetFileType and readCalHeader fill in, with numbers
        /// stored as text; GetFileType does not reset it, so fields a later probe does not touch
        /// keep earlier values.
        /// </summary>
        public rasfileinfo infoRas;

        /// <summary>
        /// Set from the CALS srcdocid record and padded with spaces to 70 characters when it is
        /// shorter than 69; a longer value is kept as read.
        /// </summary>
        public string pHollerithString;
        /// <summary>
        /// Tag for the detected format: ".cal", ".cals2", ".c4", ".cit", ".tg4" or ".txt";
        /// GetFileType clears it to empty before any probe runs.
        /// </summary>
        public string pExt;
        
        /// <summary>
        /// Filled by fillC4Header from the first 128 bytes of the file in declaration order; optr
        /// is never assigned there and stays null.
        /// </summary>
        internal struct EDMICS_HDR
        {
            public Int32 dthdr_ptr;
            public UInt16 dlines;
            public UInt16 dbytes;
            public UInt32 dptr;
            public Int16 tiles;
            public byte[] othdr_ptr; // HeaderPointer;
            public UInt16 olines;
            public UInt16 obytes;
            public byte[] optr;
            public Int16 otiles;
            public Int16 ftype;
            public byte[] qa_flag;	// checksum,qa,options, RotateTile
            public Int16 reserved1;
            public byte format;
            public byte index_space;
            public UInt16 resol;
            public byte pix_polarity;
            /// <summary>
            /// GetFileType forces the last of these 80 bytes to zero before decoding the array as
            /// ASCII into infoRas.rhollerith.
            /// </summary>
            public byte[] hollerith; // 80 byte hollerith string
            public byte[] reserved2;	// add on for the reserved 7 bytes
        }

        public EDMICS_HDR hdr = new EDMICS_HDR();

        /// <summary>
        /// Filled by fillIngrHeader1 from offset 0; when dgn and des decode one byte per character
        /// the fields add up to 512 bytes, which is where fillIngrHeader2 carries on.
        /// </summary>
        internal struct IngrHdr1
        {
            public short htc;                	/* ore block header type code 	2	*/
            public short wtf;		/* word type flag 					2	*/
            public short dtc;			/* data type code 					2 	*/
            public short utc;			/* unit type code 					2	*/
            public double xor;			/* x origin 						8	*/
            public double yor;			/* y origin 						8	*/
            public double zor;			/* z origin 						8	*/
            public double xdl;			/* x unit delta 					8	*/
            public double ydl;			/* y unit delta 					8	*/
            public double zdl;			/* z unit delta 					8	*/
            public double[] trn;		/* trans matix 4x4 					128 */
            public Int32 ppl;		/* pixels per scanline 	 				4	*/
            public Int32 nol; 		/* number of lines 4	*/
            public short drs;			/* data resolution 					2	*/
            public byte slo;			/* scan line orientation 			1	*/
            public byte scn;			/* scan mod flag 					1	*/
            /// <summary>
            /// rot and skw are read as 64-bit integers, not as floating point values.
            /// </summary>
            public Int64 rot;			/* rotation angle 					8	*/
            public Int64 skw;			/* skew angle 						8	*/
            public short dtm;			/* data mode							2	*/
            public short dgn_len;		/* number of bytes in dgn				2	*/
            public char[] dgn;			/* design file name					64	*/
            public short dbs_len;		/* number of bytes used in dbs			2	*/
            public byte[] dbs;			/* database set name					64	*/ 
            public short prn_len;		/* numbers of bytes used in prn			2	*/ 
            public byte[] prn;			/* data set partition					64	*/ 
            public short des_len;		/* number of bytes used in des			2	*/
            public string des;			/* data set description	78	*/ 
            public Int32 min;			/* minimum pixel value 4	*/
            public Int32 dum1; 		/* dummy 4	*/
            public Int32 max; 		/* maximum pixel value 4	*/
            public Int32 dum2; 		/* dummy 4	*/
            public byte[] rv2;		/* 4	*/
            public byte ver;			/* version identifier				1	*/
        }

        /// <summary>
        /// Filled by fillIngrHeader2 straight after IngrHdr1 with no seek, so its fields only line
        /// up when fillIngrHeader1 ran immediately before.
        /// </summary>
        internal struct IngrHdr2
        {

            public char gan;	/* generic array number 		1 for byte   */
            public char oft;		/* offset valid flag */
            public char vf1;		/* view attributes validity */
            public char vf2;		/* view attributes validity */
            public char vno;		/* view number */
            public char rv3;		/* reserved */
            public short ent;           	/* entities */
            public short acv;		/* active camera valid flag */
            public short aid;		/* aerial camera id */
            public short ari;		/* reference image */
            public short aiv;		/* image viewed */
            /// <summary>
            /// cfp, cte, app and apl are declared 64-bit but each is filled from a 4-byte read, so
            /// each takes four bytes of the file.
            /// </summary>
            public long cfp;		/* camera focal point */
            public short ctv;		/* color table type valid */
            public short rct;		/* raster color table type */
            public long cte;		/* color table entries */
            public long app;		/* application type & parameters	for images */
            public long apl;		/* reserved */
            public short[] rv4;		/* reserved 110	word */
            public byte[] ct; 		/* color tables 384 byte 4*/
        }

        /// <summary>
        /// Width and height parsed from a CALS rpelcnt record; GetPPL and GetNumLines return these
        /// for CALS1 and LEAD, while the IngrHdr types use hdr1 and EDMICS uses hdr.
        /// </summary>
        public Int32 ppl;
        public Int32 lines;
        public IngrHdr1 hdr1;
        public IngrHdr2 hdr2;

        /// <summary>
        /// Orientation code 0 to 7 from a CALS rorient record, or the raw slo byte of an IngrHdr1
        /// file.
        /// </summary>
        private Int32 orientation;

        public Int32 Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        /// <summary>
        /// File length taken from the file system; a length of zero stops GetFileType before the
        /// file is opened.
        /// </summary>
        public long filesize;
    
        /// <summary>
        /// Resolution from the CALS rdens record; GetResolution also returns it for TIF and WRAPG4.
        /// </summary>
        public int resolution;
        /// <summary>
        /// Set by GetFileType or readCalHeader; every getter below switches on it and returns 0 for
        /// any type it does not list.
        /// </summary>
        public RasterTypes type;

        /// <summary>
        /// Pixels per scanline for the detected type. EDMICS stores bytes per line, so the width is
        /// eight pixels per byte: a dbytes of 425 gives 3400.
        /// </summary>
        public Int32 GetPPL()
        {
            if (type == RasterTypes.CALS1)
            {
                return (ppl);
            }
            else if (type == RasterTypes.CCITT || type == RasterTypes.RLE || type == RasterTypes.TG4)
            {
                return (hdr1.ppl);
            }
            else if (type == RasterTypes.EDMICS)
            {
                return hdr.dbytes * 8;
            }
            else if (type == RasterTypes.LEAD)
            {
                return ppl;
            }
            return (0);
        }

        /// <summary>
        /// Scanline count for the detected type, taken from the same source that GetPPL uses for
        /// that type.
        /// </summary>
        internal Int32 GetNumLines()
        {
            if (type == RasterTypes.CALS1)
            {
                return (lines);
            }
            else if (type == RasterTypes.CCITT || type == RasterTypes.RLE || type == RasterTypes.TG4)
            {
                return (hdr1.nol);
            }
            else if (type == RasterTypes.EDMICS)
            {
                return hdr.dlines;
            }
            else if (type == RasterTypes.LEAD)
            {
                return lines;
            }
            return (0);
        }

        /// <summary>
        /// Unlike infoRas.rdots, which GetFileType makes positive and sets to 200 when it is zero,
        /// this returns the raw header values, so an IngrHdr drs can be negative and an EDMICS
        /// resol can be 0.
        /// </summary>
        internal Int32 GetResolution()
        {
            // For TIF, CALS1 and WRAPG4 the value is narrowed to 16 bits and then widened back to
            // Int32, so only values within the Int16 range come back unchanged.
            if (type == RasterTypes.TIF) return ((short)resolution);
            else if (type == RasterTypes.CALS1) return ((short)resolution);
            else if (type == RasterTypes.CCITT || type == RasterTypes.RLE || type == RasterTypes.TG4)
            {
                return (hdr1.drs);
            }
            else if (type == RasterTypes.WRAPG4) return ((Int16)resolution);
            else if (type == RasterTypes.EDMICS) return (hdr.resol);
            else if (type == RasterTypes.LEAD) return resolution;
            return (0);
        }

        /// <summary>
        /// Returns false when the file was recognised or is plain text. Returns true when it is
        /// empty, unrecognised or CALS type II. Always sets the file date, size and name in infoRas first, from
        /// the file system.
        /// </summary>
        internal bool GetFileType(string fileName)
        {
            // parsed is reused: in the probes it means a format matched, and in the text test it
            // means a non-text byte was seen.
            bool parsed = false;
            int i;
            FileInfo finfo = new FileInfo(fileName);
            // These infoRas fields are set before the empty-file check, so an empty file still
            // reports its date and size.
            infoRas.rmodDate = finfo.LastWriteTime.ToLongDateString() + ", " + finfo.LastWriteTime.ToShortTimeString();
            infoRas.rfileSize = finfo.Length.ToString();
            filesize = finfo.Length;
            // An empty file returns before any stream is opened, so nothing needs closing on this
            // path.
            if (filesize == 0)
            {
                return true;
            }
            finfo = null;

            // One stream serves all the probes below. Each return after this point closes br,
            // which also closes fs.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            infoRas.rfileName = fileName;
            pExt = "";

            if (!parsed)
            {
                try
                {

                    // CALS is tried first because it is recognised by text keys, not binary
                    // fields. A CALS type II file makes readCalHeader return true with pExt
                    // ".cals2": it skips the later checks and is reported as not read.
                    parsed = readCalHeader(ref fs);
                    if (parsed && pExt != ".cals2")
                    {
                        type = RasterTypes.CALS1;
                        infoRas.rfileCompression = "CCITT Group 4 (MMR)";
                        pExt = ".cal";
                        br.Close();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // A parse error inside readCalHeader, such as a non-numeric rpelcnt value,
                    // leaves parsed false, so the EDMICS and IngrHdr probes still run.
                    Console.WriteLine("GetFileType exception - " + ex.Message + ex.StackTrace);
                }
            }


            if (!parsed)
            {
                try
                {
                    // EDMICS is accepted only when ftype is 256, 0 or 1 and format is 4 or 6. Any
                    // other combination, or an exception while reading, falls through to the next
                    // probe.
                    fillC4Header(ref fs);
                    if ((hdr.ftype == 256) || (hdr.ftype == 0) || (hdr.ftype == 1))
                    {
                        if ((hdr.format == 4) || (hdr.format == 6))
                        {
                            pExt = ".c4";
                            parsed = true;
                            infoRas.rfileType = "EDMICS";
                            infoRas.rfileCompression = "CCITT Group 4 (MMR)";
                            infoRas.rorientation = "N/A";
                            infoRas.rpixels = (hdr.dbytes * 8).ToString();
                            // Also stored in ppl, although GetPPL works out the EDMICS width from
                            // hdr.dbytes again.
                            ppl = hdr.dbytes * 8;
                            infoRas.rscanlines = hdr.dlines.ToString(CultureInfo.CurrentCulture.NumberFormat);
                            infoRas.rdots = hdr.resol.ToString(CultureInfo.CurrentCulture.NumberFormat);
                            // A zero resolution is shown as 200, while hdr.resol itself stays 0.
                            if (infoRas.rdots.Equals("0"))
                            {
                                infoRas.rdots = "200";
                            }
                            hdr.hollerith[79] = 0;
                            infoRas.rhollerith = Encoding.ASCII.GetString(hdr.hollerith);
                            type = RasterTypes.EDMICS;
                            br.Close();
                            return false;
                        }
                    }
                }
                catch
                {
                }
            }

            if (!parsed)
            {
                try
                {
                    // Both IngrHdr blocks are read before the type code is checked. A file too
                    // short for either block throws into the empty catch and goes on to the text
                    // test.
                    fillIngrHeader1(ref fs);
                    fillIngrHeader2(ref fs);
                    // Only data type codes 24 and 65 are accepted; any other value leaves the
                    // switch with parsed still false.
                    switch (hdr1.dtc)
                    {
                        case 24:
                            type = RasterTypes.CCITT;
                            parsed = true;
                            pExt = ".cit";
                            infoRas.rfileType = "CCITT";
                            infoRas.rfileCompression = "CCITT Group 4 (MMR)";
                            infoRas.rorientation = hdr1.slo.ToString();
                            // A negative drs is shown as its absolute value: -300 becomes "300".
                            if (hdr1.drs < 0)
                            {
                                infoRas.rdots = (-1 * hdr1.drs).ToString();
                            }
                            else
                            {
                                infoRas.rdots = hdr1.drs.ToString();
                            }
                            if (infoRas.rdots.Equals("0"))
                            {
                                infoRas.rdots = "200";
                            }
                            infoRas.rpixels = hdr1.ppl.ToString();
                            infoRas.rscanlines = hdr1.nol.ToString();
                            orientation = hdr1.slo;
                            // slo values 0, 4 and 2 get a label and any other value is shown as
                            // its number; orientation keeps the raw slo in each case.
                            if (hdr1.slo == 0)
                            {
                                infoRas.rorientation = "Upper Left Vertical";
                            }
                            else if (hdr1.slo == 4)
                            {
                                infoRas.rorientation = "Lower Left Horizontal";
                            }
                            else if (hdr1.slo == 2)
                            {
                                infoRas.rorientation = "Lower Left Vertical";
                            }
                            else
                            {
                                infoRas.rorientation = hdr1.slo.ToString();
                            }
                            br.Close();
                            return (false);
                        case 65:
                            // Handled like code 24 except for the type, the tag and a hollerith of
                            // "N/A".
                            type = RasterTypes.TG4;
                            pExt = ".tg4";
                            parsed = true;
                            infoRas.rfileType = "TG4";
                            infoRas.rfileCompression = "CCITT Group 4 (MMR)";
                            infoRas.rpixels = hdr1.ppl.ToString();
                            infoRas.rscanlines = hdr1.nol.ToString();
                            if (hdr1.drs < 0)
                            {
                                infoRas.rdots = (-1 * hdr1.drs).ToString();
                            }
                            else
                            {
                                infoRas.rdots = hdr1.drs.ToString();
                            }
                            if (infoRas.rdots.Equals("0"))
                            {
                                infoRas.rdots = "200";
                            }
                            if (hdr1.slo == 0)
                            {
                                infoRas.rorientation = "Upper Left Vertical";
                            }
                            else if (hdr1.slo == 4)
                            {
                                infoRas.rorientation = "Lower Left Horizontal";
                            }
                            else if (hdr1.slo == 2)
                            {
                                infoRas.rorientation = "Lower Left Vertical";
                            }
                            else
                            {
                                infoRas.rorientation = hdr1.slo.ToString();
                            }
                            orientation = hdr1.slo;
                            infoRas.rhollerith = "N/A";
                            br.Close();
                            return (false);

                    }
                }
                catch { }
            }


            if (!parsed)
            {
                // Checks up to the first 256 bytes. Any byte below 9 or above 126, such as a zero
                // byte, marks the file as binary; a file whose checked bytes all lie in 9..126 is
                // tagged ".txt".
                byte[] szBuffer = new byte[256];
                fs.Seek(0, SeekOrigin.Begin);
                int nBytes = fs.Read(szBuffer, 0, 256);
                for (i = 0; i < nBytes; i++)
                {
                    int c = szBuffer[i];
                    if ((c < 9) || (c > 126))
                    {
                        parsed = true;
                        break;
                    }
                }
                if (!parsed)
                {
                    pExt = ".txt";
                    br.Close();
                    return false;
                }
            }
            // Reached for binary files that no probe matched and for CALS type II, and both are
            // reported as true.
            br.Close();
            return true;
        }

        /// <summary>
        /// Reads on from where fillIngrHeader1 stopped. With one byte per character it takes 640
        /// bytes: 6 characters, 7 shorts, 4 four-byte values, 110 shorts and 384 table bytes.
        /// </summary>
        internal void fillIngrHeader2(ref FileStream fs)
        {
            BinaryReader br = new BinaryReader(fs);
            hdr2 = new IngrHdr2();
            hdr2.gan = br.ReadChar();
            hdr2.oft = br.ReadChar();
            hdr2.vf1 = br.ReadChar();
            hdr2.vf2 = br.ReadChar();
            hdr2.vno = br.ReadChar();
            hdr2.rv3 = br.ReadChar();
            hdr2.ent = br.ReadInt16();
            hdr2.acv = br.ReadInt16();
            hdr2.aid = br.ReadInt16();
            hdr2.ari = br.ReadInt16();
            hdr2.aiv = br.ReadInt16();
            hdr2.cfp = br.ReadInt32();
            hdr2.ctv = br.ReadInt16();
            hdr2.rct = br.ReadInt16();
            hdr2.cte = br.ReadInt32();
            hdr2.app = br.ReadInt32();
            hdr2.apl = br.ReadInt32();
            hdr2.rv4 = new short[110];
            for (int i = 0; i < 110; i++)
            {
                hdr2.rv4[i] = br.ReadInt16();
            }
            hdr2.ct = new byte[384];
            // br.Read returns early at end of file without throwing, and the unread part of ct
            // stays zero.
            br.Read(hdr2.ct, 0, 384);


        }


        /// <summary>
        /// Seeks to 0 itself, so it can follow any other probe. It must run before fillIngrHeader2
        /// and fillTileDir, which rely on its stream position and its wtf value.
        /// </summary>
        internal void fillIngrHeader1(ref FileStream fs)
        {
            BinaryReader br = new BinaryReader(fs);
            hdr1 = new IngrHdr1();
            fs.Seek(0, SeekOrigin.Begin);

            hdr1.htc = br.ReadInt16();
            hdr1.wtf = br.ReadInt16();
            hdr1.dtc = br.ReadInt16();
            hdr1.utc = br.ReadInt16();
            hdr1.xor = br.ReadDouble();
            hdr1.yor = br.ReadDouble();
            hdr1.zor = br.ReadDouble();
            hdr1.xdl = br.ReadDouble();
            hdr1.ydl = br.ReadDouble();
            hdr1.zdl = br.ReadDouble();
            hdr1.trn = new double[16];
            for (int i = 0; i < 16; i++)
            {
                hdr1.trn[i] = br.ReadDouble();
            }
            hdr1.ppl = br.ReadInt32();
            hdr1.nol = br.ReadInt32();
            hdr1.drs = br.ReadInt16();
            hdr1.slo = br.ReadByte();
            hdr1.scn = br.ReadByte();
            hdr1.rot = br.ReadInt64();
            hdr1.skw = br.ReadInt64();
            hdr1.dtm = br.ReadInt16();
            hdr1.dgn_len = br.ReadInt16();
            hdr1.dgn = new char[64];
            // Character reads decode from the stream, so dgn and des take exactly 64 and 78 bytes
            // only when each character is one byte.
            br.Read(hdr1.dgn, 0, 64);
            hdr1.dbs_len = br.ReadInt16();
            hdr1.dbs = new byte[64];
            br.Read(hdr1.dbs, 0, 64);
            hdr1.prn_len = br.ReadInt16();
            hdr1.prn = new byte[64];
            br.Read(hdr1.prn, 0, 64);
            hdr1.des_len = br.ReadInt16();
            // des is always read as 78 characters whatever des_len says, and the whole buffer
            // becomes the string.
            char[] szBuf = new char[78];
            br.Read(szBuf, 0, 78);
            hdr1.des = new string(szBuf);
            hdr1.min = br.ReadInt32();
            hdr1.dum1 = br.ReadInt32();
            hdr1.max = br.ReadInt32();
            hdr1.dum2 = br.ReadInt32();
            // Three reserved bytes and then the version byte end the 512-byte block.
            hdr1.rv2 = new byte[3];
            br.Read(hdr1.rv2, 0, 3);
            hdr1.ver = br.ReadByte();
        }

        /// <summary>
        /// Needs hdr1 to be filled first, because the directory starts at wtf times 2 plus 4 bytes:
        /// a wtf of 510 puts it at offset 1024. It always returns true, and a file that ends too
        /// soon makes a read throw instead.
        /// </summary>
        internal bool fillTileDir(ref FileStream fs, ref TILE_DIR tileDir)
        {
            BinaryReader br = new BinaryReader(fs);
            const int skip = 4;
            fs.Seek(hdr1.wtf * 2 + skip, SeekOrigin.Begin);
            tileDir.app_type = br.ReadInt16();
            tileDir.sub_type = br.ReadInt16();
            tileDir.wtf = br.ReadInt32();
            tileDir.ver = br.ReadInt16();
            tileDir.id = br.ReadInt16();
            tileDir.resv1 = br.ReadInt32();
            tileDir.prop = br.ReadInt16();
            tileDir.dtc = br.ReadInt16();
            tileDir.rsv = new char[100];
            br.Read(tileDir.rsv, 0, 100);
            tileDir.tsize = br.ReadInt32();
            tileDir.resv2 = br.ReadInt32();
            return (true);
        }

        /// <summary>
        /// Reads 128 bytes from offset 0 in the order of EDMICS_HDR. The array reads return short
        /// without throwing, while the integer reads throw at end of file.
        /// </summary>
        internal void fillC4Header(ref FileStream fs)
        {
            BinaryReader br = new BinaryReader(fs);
            fs.Seek(0, SeekOrigin.Begin);
            hdr.dthdr_ptr = (int)br.ReadUInt32();
            hdr.dlines = br.ReadUInt16();
            hdr.dbytes = br.ReadUInt16();
            hdr.dptr = br.ReadUInt32();
            hdr.tiles = (Int16)br.ReadUInt16();
            hdr.othdr_ptr = new byte[4];
            br.Read(hdr.othdr_ptr, 0, 4);
            hdr.olines = br.ReadUInt16();
            hdr.obytes = br.ReadUInt16();
            // The six bytes at offsets 22 to 27 are read into this buffer and dropped, so ftype is
            // read from offset 28.
            byte[] raw = new Byte[8];
            br.Read(raw, 0, 6);
            hdr.ftype = (Int16)br.ReadUInt16();
            hdr.qa_flag = new byte[4];
            br.Read(hdr.qa_flag, 0, 4);
            hdr.reserved1 = br.ReadInt16();
            hdr.format = br.ReadByte();
            hdr.index_space = br.ReadByte();
            hdr.resol = br.ReadUInt16();
            hdr.pix_polarity = br.ReadByte();
            hdr.hollerith = new byte[80];
            br.Read(hdr.hollerith, 0, 80);
            hdr.reserved2 = new byte[7];
            br.Read(hdr.reserved2, 0, 7);
        }


        /// <summary>
        /// Returns true for an rtype or dtype value of 1 and for type II, which gets the tag
        /// ".cals2". Returns false for a file under 2048 bytes, an unknown rorient angle or no type
        /// record. Other keys fill ppl, lines, orientation, resolution and the hollerith as they
        /// are met, in any record order, until a return ends the scan.
        /// </summary>
        internal bool readCalHeader(ref FileStream fs)
        {
            byte[] szBuffer = new byte[RECORD_LENGTH * HEADER_RECORDS];

            fs.Seek(0, SeekOrigin.Begin);

            int nBytes = fs.Read(szBuffer, 0, RECORD_LENGTH * HEADER_RECORDS);

            if (nBytes < RECORD_LENGTH * HEADER_RECORDS)
            {
                return (false);
            }

            string szsrcdocid = "srcdocid:";
            string szrpelcnt = "rpelcnt:";
            string szrorient = "rorient:";
            string szrdens = "rdens";
            string szrtype = "rtype:";
            string szdtype = "dtype:";

            for (int i = 0; i < HEADER_RECORDS; i++)
            {
                // Each 128-byte record becomes one line, and keys are matched only as a prefix at
                // the start of that line.
                string szLine = Raster.convertToString(szBuffer, RECORD_LENGTH, i * RECORD_LENGTH);

                int nsep = 0;

                nsep = szLine.IndexOf(":", System.StringComparison.Ordinal);

                // Records without a colon are skipped. Each value starts two characters past the
                // colon, which skips the colon and one separating character.
                if (nsep != -1)
                {
                    if (String.Compare(szLine, 0, szrpelcnt, 0, 8, System.StringComparison.Ordinal) == 0)
                    {
                        string pszSub = szLine.Substring(nsep + 2);
                        nsep = pszSub.IndexOf(",", System.StringComparison.Ordinal);
                        if (nsep != -1)
                        {
                            string val = pszSub.Substring(0, nsep);
                            ppl = Int32.Parse(val, CultureInfo.CurrentCulture.NumberFormat);
                            infoRas.rpixels = ppl.ToString();

                            val = pszSub.Substring(nsep + 1);
                            lines = Int32.Parse(val, CultureInfo.CurrentCulture.NumberFormat);
                            infoRas.rscanlines = lines.ToString();
                        }
                    }
                    else if (String.Compare(szLine, 0, szrorient, 0, 8, System.StringComparison.Ordinal) == 0)
                    {
                        string pszSub = szLine.Substring(nsep + 2);
                        nsep = pszSub.IndexOf(",", System.StringComparison.Ordinal);
                        if (nsep != -1)
                        {
                            // The first number picks the group (0, 90, 180 or 270) and the second,
                            // 90 or 270, picks the variant: "rorient: 270,90" gives orientation 0.
                            // Any other second number leaves orientation and its label unchanged.
                            Int32 horzOrVert = Int32.Parse(pszSub.Substring(0, nsep), CultureInfo.CurrentCulture.NumberFormat);
                            Int32 revOrNot = Int32.Parse(pszSub.Substring(nsep + 1), CultureInfo.CurrentCulture.NumberFormat);
                            switch (horzOrVert)
                            {
                                    // Horizontal
                                case 0:
                                    switch (revOrNot)
                                    {
                                        case 90:
                                            infoRas.rorientation = "Lower Left - Horizontal";
                                            orientation = 6;
                                            break;
                                        case 270:
                                            infoRas.rorientation = "Upper Left - Horizontal";
                                            orientation = 4;
                                            break;
                                    }
                                    break;
                                    // Vertical
                                case 90:
                                    switch (revOrNot)
                                    {
                                        case 90:
                                            infoRas.rorientation = "Lower Right - Vertical";
                                            orientation = 3;
                                            break;
                                        case 270:
                                            infoRas.rorientation = "Lower Left - Vertical";
                                            orientation = 2;
                                            break;
                                    }
                                    break;
                                    // Horizontal
                                case 180:
                                    switch (revOrNot)
                                    {
                                        case 90:
                                            infoRas.rorientation = "Upper Right - Horizontal";
                                            orientation = 5;
                                            break;
                                        case 270:
                                            infoRas.rorientation = "Lower Right - Horizontal";
                                            orientation = 7;
                                            break;
                                    }
                                    break;
                                    // Vertical
                                case 270:
                                    switch (revOrNot)
                                    {
                                        case 90:
                                            infoRas.rorientation = "Upper Left - Vertical";
                                            orientation = 0;
                                            break;
                                        case 270:
                                            infoRas.rorientation = "Upper Right - Vertical";
                                            orientation = 1;
                                            break;
                                    }
                                    break;
                                // Any other first angle shows a message and returns false at once,
                                // so later records, including the type record, are not read.
                                default:
                                    {
                                        MessageBox.Show("Bad orientation", "Error", MessageBoxButtons.OK);
                                        return (false);
                                    }
                            }
                        }
                    }
                    else if (String.Compare(szLine, 0, szrdens, 0, 5, System.StringComparison.Ordinal) == 0)
                    {
                        // The rdens key is matched on five characters without its colon, and
                        // everything after the separator is parsed as the resolution.
                        string pszSub = szLine.Substring(nsep + 2);
                        resolution = Int32.Parse(pszSub, CultureInfo.CurrentCulture.NumberFormat);
                        infoRas.rdots = resolution.ToString();
                    }
                        // reused this string to get the hollerith string.
                    else if (String.Compare(szLine, 0, szsrcdocid, 0, 9, System.StringComparison.Ordinal) == 0)
                    {
                        // The hollerith shown is the record text after the separator.
                        infoRas.rhollerith = szLine.Substring(nsep + 2);
                        if (pHollerithString != null)
                        {
                            pHollerithString = String.Empty;
                        }
                        pHollerithString = infoRas.rhollerith;
                        int holLength = pHollerithString.Length;

                        // Pads to 70 characters: for a 10-character value, ii runs from 9 to 68,
                        // adding 60 spaces. An empty value gets 70 spaces.
                        if (holLength < 69)
                        {
                            for (int ii = holLength - 1; ii < 69; ii++)
                            {
                                pHollerithString += " ";
                            }
                        }

                    }
                    else if (String.Compare(szLine, 0, szrtype, 0, 6, System.StringComparison.Ordinal) == 0 ||
                             String.Compare(szLine, 0, szdtype, 0, 6, System.StringComparison.Ordinal) == 0)
                    {
                        // rtype and dtype are treated alike. A value other than 1 shows a message,
                        // sets the tag ".cals2" and returns true at once, and GetFileType reports
                        // that as not read.
                        string pszSubT = szLine.Substring(nsep + 2);
                        int iVal = Int32.Parse(pszSubT, CultureInfo.CurrentCulture.NumberFormat);
                        if (iVal != 1)
                        {
                            MessageBox.Show("Cals Type II files are not currently supported", "notSupported", MessageBoxButtons.OK);
                            pExt = ".cals2";
                            return (true); // parsed
                        }
                        else
                        {
                            // Type 1 only sets the tag and the type here. The scan goes on, so
                            // records after this one still fill in size, orientation and
                            // resolution.
                            pExt = ".cal";
                            infoRas.rfileType = "CALS Raster";
                            infoRas.rfileCompression = "CCITT Group 4 (MMR)";
                            type = RasterTypes.CALS1;
                        }
                    }
                }
            }

            // pExt is ".cal" here only if a type 1 key was found in this call; GetFileType clears
            // it before the call.
            if (".cal".Equals(pExt, StringComparison.OrdinalIgnoreCase))
            {
                return (true);
            }
            return (false);
        }
    }
}
