using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Pelvobex.DfisIO
{
    /// <summary>
    /// Represents an application's tool for the reading and writing of
    /// DFIS DH index (DHML) based files.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase")]
    public sealed class DhIO : DfisIOBase, IDfisIO
    {
        //*********************************************************************
        //
        // Private Instance Fields
        //
        //*********************************************************************
        private string _basePath;
        /// <summary>
        /// Maps between one-based DFIS NT field numbers and DH text names; Read uses it in one
        /// direction and Write in the other.
        /// </summary>
        private FieldDefInfo _info;
        private string _imageFile;

        //*********************************************************************
        //
        // Initialization Methods
        //
        //*********************************************************************

        /// <summary>
        /// Constructs an instance of the <see cref="DhIO"/> class.
        /// </summary>
        /// <param name="basePath">
        /// Application's base directory to build relative paths.
        /// </param>
        /// <param name="fieldInfo">
        /// The DFIS index (DHML) field information.
        /// </param>
        public DhIO(string basePath, FieldDefInfo fieldInfo)
        {
            PelvobexBase.ValidateString("basePath", basePath);

            if (fieldInfo == null) throw new ArgumentNullException("fieldInfo");

            // basePath is the root for relative image paths on read and the output root for target
            // DH files on write.
            _basePath = basePath;
            _info = fieldInfo;
            NoFiles = new NoFilesCollection();
            FieldsCount = fieldInfo.Count;
        }

        /// <summary>
        /// Constructs an instance of the <see cref="DhIO"/> class.
        /// </summary>
        /// <remarks>
        /// Forces the file to be opened for reading or writing during
        /// construction. You must always specify <see langword="true"/>
        /// for <paramref name="forWrite"/> if the file being opened for
        /// writing does not already exist.
        /// </remarks>
        /// <param name="file">
        /// The name of the file being opened.
        /// </param>
        /// <param name="basePath">
        /// Application's base directory to build relative paths.
        /// </param>
        /// <param name="fieldInfo">
        /// The DFIS index (DHML) field information.
        /// </param>
        /// <param name="forWrite">
        /// Indicates how to open the file. Pass <see langword="true"/>
        /// to have the file opened for writing and <see langword="false"/>
        /// to have it opened for reading.
        /// </param>
        public DhIO(string file, string basePath, FieldDefInfo fieldInfo,
            bool forWrite)
            : base(file, forWrite, false)
        {
            PelvobexBase.ValidateString("file", file);
            PelvobexBase.ValidateString("basePath", basePath);
            if (fieldInfo == null) throw new ArgumentNullException("fieldInfo");

            _basePath = basePath;
            _info = fieldInfo;
            NoFiles = new NoFilesCollection();
            FieldsCount = fieldInfo.Count;
        }

        /// <summary>
        /// Constructs an instance of the <see cref="DhIO"/> class.
        /// </summary>
        /// <param name="basePath">
        /// Application's base directory to build relative paths.
        /// </param>
        /// <param name="fieldInfo">
        /// The DFIS index (DHML) field information.
        /// </param>
        /// <param name="noFiles">
        /// Record of image file types normally not written to DfisNT index.
        /// </param>
        public DhIO(string basePath, FieldDefInfo fieldInfo,
            NoFilesCollection noFiles)
            : this(basePath, fieldInfo)
        {
            PelvobexBase.ValidateString("basePath", basePath);
            if (fieldInfo == null) throw new ArgumentNullException("fieldInfo");
            if (noFiles == null) throw new ArgumentNullException("noFiles");

            _basePath = basePath;
            _info = fieldInfo;
            NoFiles = noFiles;
            FieldsCount = fieldInfo.Count;
        }

        //*********************************************************************
        //
        // Public Instance Properties
        //
        //*********************************************************************

        /// <summary>
        /// Gets or sets the name of the image file associated with the
        /// DFIS index (DHML) file.
        /// </summary>
        /// <value>
        /// The name of the image file associated with the DFIS index
        /// (DHML) file.
        /// </value>
        public string ImageFile
        {
            // Never returns null, so Write can test Length directly; a null assignment is stored
            // as empty.
            get { return (_imageFile == null) ? string.Empty : _imageFile; }
            set { _imageFile = (value == null) ? string.Empty : value; }
        }

        /// <summary>
        /// Gets or sets the record of image file types normally not
        /// written to DfisNT index.
        /// </summary>
        /// <value>
        /// The record of image file types normally not written to DfisNT
        /// index.
        /// </value>
        public NoFilesCollection NoFiles { get; private set; }

        //*********************************************************************
        //
        // Public Instance Methods
        //
        //*********************************************************************

        /// <summary>
        /// Reads the next record from Index DH file, converts it into a
        /// record with DFIS NT index fileds, and returns the resulting
        /// fields as thier string representation
        /// </summary>
        /// <returns>
        /// The string array containing the DFIS NT fields.
        /// </returns>
        public string[] Read()
        {
            // Every slot starts empty, so fields that are absent from the file are returned as
            // empty strings, never null.
            string[] fields = new string[this.FieldsCount];
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = string.Empty;
            }

            // The image is located once per DH file, because every name:value line in the file
            // belongs to the same record and the same image.
            string imagefile = GetImageFile(this.IOStream.Name);

            // One DH file holds one record, so the whole file is read and each line fills one
            // field.
            while (!this.Eof)
            {
                string[] data = ReadValues();

                // must have at least two element
                if ((data == null) || (data.Length < 2)) continue;

                // determine index
                int index = _info.GetIndexFromDHText(data[0]);

                // place field value into array
                fields[index - 1]
                    = AdjustFieldValue(index, imagefile, data[1], _basePath);
            }

            // handle event
            this.OnRecordRead(fields);

            // done
            return fields;
        }

        /// <summary>
        /// Writes the fields onto the output file.
        /// </summary>
        /// <param name="fields">
        /// The string array that contains the DFIS NT fields.
        /// </param>
        /// <param name="start">
        /// The start of the fields in the array.
        /// </param>
        /// <param name="outfile">
        /// The name of the file written to, normally the same as the
        /// file just opened, without the path. This path is returned be
        /// reference.
        /// </param>
        public void Write(string[] fields, int start, ref string outFile)
        {
            #region Validation Code

            if (null == fields) throw new ArgumentNullException("fields");
            // start is 0 or 1; a value of 1 means one leading element comes before the fields and
            // shifts every position by one.
            if ((start < 0) || (start > 1))
            {
                throw new ArgumentOutOfRangeException("start");
            }
            if ((start + FieldsCount) > fields.Length)
            {
                throw new IndexDataException(
                    Properties.Resources.ErrorFileCreationFields);
            }

            // The file-type field is at position 12 when start is 0 and position 13 when start is
            // 1, so the same field is read after the offset.
            int typeIndex = (start == 0) ? 12 : 13;
            if (fields[typeIndex].Length == 0)
            {
                throw new FileTypeException(fields[typeIndex]);
            }
            int fileType = PelvobexBase.ToInt32(fields[typeIndex]);

            // Accepted file types are 0 through 99999.
            if ((fileType < 0) || (fileType > PelvobexBase.MaxFileType))
            {
                throw new FileTypeException(
                    FileTypeExceptionType.OutOfRange,
                    fileType);
            }

            // decide if we write an indication of the image file type
            bool writeImage = !NoFiles.Contains(fileType);

            // must have an image file for types that reference an image and
            // are to be written
            if ((ImageFile.Length == 0) && writeImage)
            {
                throw new FileNotFoundException(
                    PelvobexBase.Format(
                        Properties.Resources.FmtNoImageFileMsg,
                        fileType));
            }
            #endregion

            // generate the target file path
            outFile = GetTargetDHFile(fields, start, _basePath);

            // The stream is closed even if the image copy or a line write throws.
            try
            {
                // open the target Index-DH file
                Open(outFile, true, false);

                // ensure directory exists
                Directory.CreateDirectory(Path.GetDirectoryName(
                    this.IOStream.Name));

                // copy the image file to the new file's location
                bool copied = false;
                if (writeImage)
                {
                    string newImageFile = Path.Combine(
                        Path.GetDirectoryName(outFile),
                        Path.GetFileName(ImageFile));

                    // When the image already sits in the target directory it is not copied onto
                    // itself, and copied stays false. An existing image with the same name in the
                    // target directory is overwritten.
                    if (!object.Equals(ImageFile, newImageFile))
                    {
                        copied = true;
                        File.Copy(ImageFile, newImageFile, true);
                    }
                }

                // build the three fields
                int max = this.FieldsCount + start;
                // i walks the array from start, while j is the one-based DH field number used to
                // look up the name. With start 1, fields[1] is written as field 1.
                for (int i = start, j = 1; i < max; i++, j++)
                {
                    string value = string.Empty;
                    // Field 22 is the image path. When the DH file sits in the current directory,
                    // or the image was just copied beside it, the path is written as "." so it
                    // resolves relative to the DH file. Otherwise the record's own path is written
                    // unchanged.
                    if (j == 22)
                    {
                        // field 22, the image path, is special
                        string dir
                            = Directory.GetCurrentDirectory();

                        if (dir.EqualsString(
                            Path.GetDirectoryName(outFile), true)
                            || copied)
                            value = PelvobexBase.Format(
                                Properties.Resources.FmtDHTextFormatMsg,
                                _info.GetDHText(j),
                                @".");
                        else
                            value = PelvobexBase.Format(
                                Properties.Resources.FmtDHTextFormatMsg,
                                _info.GetDHText(j),
                                fields[i]);
                    }
                    else
                    {
                        // all other DFIS NT fields can be written directly
                        value = PelvobexBase.Format(
                            Properties.Resources.FmtDHTextFormatMsg,
                            _info.GetDHText(j),
                            fields[i]);
                    }

                    // Each field goes on its own name:value line, which Read parses back one line
                    // at a time.
                    WriteLine(value);  // DH index is line oriented.
                }
            }
            finally
            {
                if (IOStream != null) IOStream.Close();
            }
        }

        //*********************************************************************
        //
        // Private Instance Methods
        //
        //*********************************************************************

        // read the next name:value pair from the file and return the
        // data as a pair of strings
        private string[] ReadValues()
        {
            string data = base.ReadLine();
            string[] fields = null;

            // Empty lines return null, which Read skips.
            if (data.Length > 0)
            {
                int i = data.IndexOf(':');
                // i > 1 requires a name of at least two characters before the colon; a colon at
                // position 0 or 1 makes the line yield null. The value is split at the first colon
                // only, so "Path: C:\x" gives "Path" and "C:\x".
                if (i > 1)
                {
                    fields = new string[2];
                    fields[0] = data.Substring(0, i).Trim();
                    fields[1] = data.Substring(i + 1).Trim();
                }
            }

            return fields;
        }

        //*********************************************************************
        //
        // Private Class Methods
        //
        //*********************************************************************

        // handles special DH values and ensures they have default values
        // in the case when no data exists. Converts absolute paths to parent-
        // directory-relative paths.
        private static string AdjustFieldValue(
            int index, string imageFile, string value, string masterDir)
        {
            string s = string.Empty;
            switch (index)
            {
                // Field 20 defaults to the image name without its extension, so "scan01.tif" gives
                // "scan01".
                case 20:
                    s = (value.Length > 0) ? value
                        : ((imageFile.Length > 0)
                        ? Path.GetFileNameWithoutExtension(imageFile)
                        : string.Empty);
                    break;
                // Field 21 defaults to the image file's extension, taken through
                // FileAssist.GetExtension.
                case 21:
                    s = (value.Length > 0)
                        ? value
                        : ((imageFile.Length > 0) ?
                            FileAssist.GetExtension(imageFile, true)
                            : string.Empty);
                    break;
                // Field 22 defaults to the image's directory. It is relative to masterDir when one
                // is given, and the full directory when masterDir is empty.
                case 22:
                    if (value.Length > 0) s = value;
                    else if (imageFile.Length == 0) s = string.Empty;
                    else
                    {
                        if (masterDir.Length == 0)
                            s = Path.GetDirectoryName(imageFile);
                        else
                            s = FileAssist.GetRelativePath(
                                masterDir,
                                Path.GetDirectoryName(imageFile));
                    }
                    break;
                default:
                    s = value;
                    break;

            }
            return s;
        }

        // builds the image file path based on the name of the opened DH file
        private static string GetImageFile(string file)
        {
            string dir = Path.GetDirectoryName(file);
            // Looks for a file with the same base name and any extension in the DH file's
            // directory, so "a.dh" gives the pattern "a.*". The first match that is not the DH
            // file itself is used. The order returned by Directory.GetFiles is not fixed, so with
            // several candidates any one may win. Returns empty when there is no match.
            string pattern = Path.ChangeExtension(Path.GetFileName(file), ".*");
            string[] files = Directory.GetFiles(dir, pattern);
            for (int i = 0; i < files.Length; i++)
            {
                if (!file.EqualsString(files[i], true))
                    return files[i];
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the output directory.
        /// </summary>
        /// <param name="fields">
        /// The array of fields to dissect.
        /// </param>
        /// <param name="start">
        /// Start of the real fields in the array.
        /// </param>
        /// <param name="outputDir">
        /// The base path that images are to be written to.
        /// </param>
        /// <returns>
        /// The built DH file.
        /// </returns>
        public static string GetTargetDHFile(string[] fields, int start,
            string outputDir)
        {
            #region Validation Code
            if (null == fields) throw new ArgumentNullException("fields");
            // Any array with at least 57 entries is accepted here, whatever start is.
            if (fields.Length < 57) throw new ArgumentOutOfRangeException(
                "fields");
            if ((start < 0) || (start > 1)) throw new ArgumentOutOfRangeException
                ("start");
            PelvobexBase.ValidateDirectory("outputDir", outputDir);
            #endregion

            // With start 0, fields[21] is field 22 (the image path) and fields[19] is field 20
            // (the image name). This is the same one-based numbering used by AdjustFieldValue and
            // by Write's field 22.
            string path = fields[21 + start];
            string file = fields[19 + start];
            string targetDir = string.Empty;

            // Absolute paths and a lone "." both resolve to outputDir itself. A record's path can
            // therefore only place the DH file at or below the output directory.
            if (FileAssist.IsAbsolutePath(path)
                || (path.Length == 1 && path.StartsWith(".")))
                targetDir = outputDir;
            else
            {
                if (!path.StartsWith(".")) targetDir
                    = FileAssist.AppendPath(outputDir, path);
                else
                {
                    // For a dotted path, everything before the first separator is dropped and the
                    // rest goes under outputDir: ".\sub\x" becomes "\sub\x" appended to outputDir.
                    // A dotted path with no separator resolves to outputDir.
                    int i = path.IndexOf(Path.DirectorySeparatorChar);
                    if (i == -1)
                        targetDir = outputDir;
                    else
                        targetDir = FileAssist.AppendPath(outputDir,
                            path.Remove(0, i));
                }
            }

            // the record's directory must resolve to a location beneath the
            // output directory
            if (!IsWithinDirectory(outputDir, targetDir)) targetDir = outputDir;

            if (!Directory.Exists(targetDir)) Directory.CreateDirectory(targetDir);

            string targetDHFile = null;
            // A record with no image name gets the fixed name NoImage.dh. Either name is then
            // passed through GetUniqueFileName.
            if (file.Length > 0)
                targetDHFile
                    = FileAssist.BuildFullPathName(targetDir, file, "dh");
            else
                targetDHFile = Path.Combine(targetDir, "NoImage.dh");

            // The image name in field 20 may itself carry directory parts. If the built file would
            // land outside targetDir, only its bare file name is kept under targetDir.
            if (!IsWithinDirectory(targetDir, Path.GetDirectoryName(targetDHFile)))
                targetDHFile = Path.Combine(targetDir,
                    Path.GetFileName(targetDHFile));

            return FileAssist.GetUniqueFileName(targetDHFile);
        }

        // determines whether the path resolves to the directory or a
        // location beneath it
        private static bool IsWithinDirectory(string directory, string path)
        {
            char[] separators = new char[] {
                Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // Both paths are made absolute and given exactly one trailing separator before
            // comparing. Without that, "C:\out" would match "C:\output", and a path equal to the
            // directory would not count as inside it. The comparison ignores case, as Windows
            // paths do.
            string root = Path.GetFullPath(directory).TrimEnd(separators)
                + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path).TrimEnd(separators)
                + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
