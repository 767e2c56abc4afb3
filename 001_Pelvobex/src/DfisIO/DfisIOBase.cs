namespace Pelvobex.DfisIO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Text;

    /// <summary>Provides a base class for reading and writing DFIS files.</summary>
    public abstract class DfisIOBase
        : IDfisErrorInfo, IDisposable
    {
        #region [ Member Declarations ]

        // These characters are always the same, so we'll make
        // them constants to avoid any unnecessary overhead
        // incurred retrieving simple values.
        protected const byte CarriageReturn = 0x0d; // (&)H00D: 0x0D = vbCr = Chr(13)
        protected const byte LineFeed = 0x0a;  // (&)H00A: 0x0A = vbLf = Chr(10)
        protected const byte Pipe = 0x7c;

        // Member declaration used by the Properties region.
        private ErrorRecordsCollection _errors;

        private EventHandler<RecordReadEventArgs> _recordRead;

        #endregion

        #region [ Event Declarations ]

        /// <summary>Indicates that a record has been read from the file.</summary>
        public event EventHandler<RecordReadEventArgs> RecordRead
        {
            add
            {
                // Combine and Remove return a new delegate, so handlers added earlier stay intact.
                // Removing a handler that was never added leaves the list unchanged.
                _recordRead = (EventHandler<RecordReadEventArgs>)System.Delegate.Combine(_recordRead, value);
            }
            remove
            {
                _recordRead = (EventHandler<RecordReadEventArgs>)System.Delegate.Remove(_recordRead, value);
            }
        }

        #endregion

        #region [ Constructors ]

        /// <summary>Initializes an instance of the DfisIOBase class.</summary>
        protected DfisIOBase() 
            : base()
        {
            
        }

        /// <summary>Initializes an instance of the DfisIOBase class.</summary>
        /// <param name="fieldsCount">The number of fields per file's record.</param>
        protected DfisIOBase(int fieldsCount)
            : this()
        {
            FieldsCount = fieldsCount;
        }
        
        /// <summary>Initializes an instance of the DfisIOBase class.</summary>
        /// <param name="file">The fully qualified file name.</param>
        /// <param name="forWrite">If True then the file is opened in write mode; otherwise the file is opened in read mode.</param>
        /// <param name="append">Only valid if True is passed for the forWrite argument.  If True then the file contents are not cleared; otherwise the file contents are cleared.</param>
        protected DfisIOBase(string file, bool forWrite, bool append)
            : this()
        {
            Open(file, forWrite, append);
        }

        /// <summary>Initializes an instance of the DfisIOBase class.</summary>
        /// <param name="file">The fully qualified file name.</param>
        /// <param name="fieldsCount">The number of fields per file's record.</param>
        /// <param name="forWrite">If True then the file is opened in write mode; otherwise the file is opened in read mode.</param>
        /// <param name="append">Only valid if True is passed for the forWrite argument.  If True then the file contents are not cleared; otherwise the file contents are cleared.</param>
        protected DfisIOBase(string file, int fieldsCount, bool forWrite, bool append)
            : this(file, forWrite, append)
        {
            // The base constructor has already opened the file before the field count is set.
            FieldsCount = fieldsCount;
        }
        
        #endregion

        #region [ Properties ]

        /// <summary>Access to the IDfisErrorInfo member.</summary>
        public ErrorRecordsCollection Errors
        {
            get
            {
                // The collection is created on first access and takes the file name at that
                // moment. Reading Errors before Open binds it to an empty name.
                if (_errors == null)
                    _errors = new ErrorRecordsCollection(FileName);
                return _errors;
            }
        }

        /// <summary>Indicates whether the file is positioned at its end or not.</summary>
        public bool Eof
        {
            // This compares position and length on every call, and ReadLine calls it once per
            // byte.
            get { return (IOStream.Position >= IOStream.Length); }
        }

        private int _fieldsCount;
        /// <summary>Gets or sets the number of fields per file's record.</summary>
        public int FieldsCount
        {
            get { return _fieldsCount; }
            set { _fieldsCount = value; }
        }

        /// <summary>Gets the fully qualified file name.</summary>
        public string FileName
        {
            get
            {
                // Before Open this returns an empty string instead of throwing.
                if (IOStream == null)
                    return string.Empty;
                else
                    return IOStream.Name;
            }
        }

        private int _lineNumber;
        /// <summary>Gets the current line number.</summary>
        public virtual int LineNumber
        {
            get { return _lineNumber; }
            protected set { _lineNumber = value; }
        }

        private FileStream _ioStream;
        /// <summary>Provides access to the System.IO.FileStream object to use for File Input/Output.</summary>
        protected FileStream IOStream
        {
            get { return _ioStream; }
            private set { _ioStream = value; }
        }

        private bool _padForMissingFields;
        /// <summary>Gets or sets whether to pad after reading or before writing records that are missing trailing fields with empty fields (strings).</summary>
        public bool PadForMissingFields
        {
            get { return _padForMissingFields; }
            set { _padForMissingFields = value; }
        }
        
        /// <summary>Gets the current percentage that has been read from the underlying file.</summary>
        public virtual int PercentageRead
        {
            // Ceiling rounds up, so any progress shows at least 1. For example, position 151 of
            // 1000 gives 15.1, reported as 16. An empty file is read through at once: 100.
            get { return (IOStream.Length == 0) ? 100 : checked((int)Math.Ceiling(((double)IOStream.Position/(double)IOStream.Length)*100)); }
        }

        private bool _requires57FieldMinimum;
        /// <summary>Gets or sets whether at least 57 fields are to be enforced as the minimum number of fields per record.</summary>
        [DefaultValue(true)]
        public bool Requires57FieldMinimum
        {
            get { return _requires57FieldMinimum; }
            set { _requires57FieldMinimum = value; }
        }

        #endregion

        #region [ Methods ]

        /// <summary>Closes the file that is being read from.</summary>
        public void Close()
        {
            // Close and Dispose are interchangeable.
            Dispose();
        }

        /// <summary>Opens the specified file.</summary>
        /// <param name="file">The fully qualified file name.</param>
        protected void Open(string file)
        {
            Open(file, false, false);
        }

        /// <summary>Opens the specified file.</summary>
        /// <param name="file">The fully qualified file name.</param>
        /// <param name="forWrite">If True then the file is opened in write mode; otherwise the file is opened in read mode.</param>
        /// <param name="append">Only valid if True is passed for the forWrite argument.  If True then the file contents are not cleared; otherwise the file contents are cleared.</param>
        protected void Open(string file, bool forWrite, bool append)
        {
            // File.OpenRead lets other readers share the file. FileMode.Append is only accepted
            // with FileAccess.Write. FileMode.Create truncates an existing file.
            if (forWrite == false)
                IOStream = File.OpenRead(file);
            else
                if (append == true)
                    IOStream = new FileStream(file, FileMode.Append, FileAccess.Write);
                else
                    IOStream = new FileStream(file, FileMode.Create);
        }

        protected virtual string ReadLine()
        {
            List<byte> bytes = new List<byte>();
            byte currentByte;

            while (Eof == false)
            {
                // The Eof check before each read keeps ReadByte from returning -1, which this
                // checked cast would reject with an OverflowException.
                currentByte = checked((byte)IOStream.ReadByte());
                // A line feed ends the line and is not kept. A last line without one is still
                // returned once the end of the file is reached. At the end of the file an empty
                // string is returned.
                if (currentByte == LineFeed)
                    break;
                // Ignore (&)H000D: 0x0D = vbCr = Chr(13)
                if (currentByte != CarriageReturn)
                    bytes.Add(currentByte);
            }

            // Bytes are decoded only once the whole line is collected, so a multi-byte UTF-8
            // character is never split. Trim also strips leading and trailing whitespace from the
            // first and last fields.
            return Encoding.UTF8.GetString(bytes.ToArray()).Trim();
        }

        /// <summary>Called when a record has been read and fires the RecordRead event.</summary>
        protected virtual void OnRecordRead(string[] fields)
        {
            // A null delegate means no handler is attached, so no event arguments are built.
            if (_recordRead != null)
                _recordRead(this, new RecordReadEventArgs(fields));
        }

        /// <summary>Writes the specified line followed by a line terminator.</summary>
        /// <param name="line">The line to be written.</param>
        protected virtual void WriteLine(string line)
        {
            // On Windows Environment.NewLine is CRLF, which ReadLine accepts because it drops the
            // carriage return.
            string buffer = line + Environment.NewLine;
            // GetBytes never emits the preamble, so no byte order mark is written on any line,
            // even with true passed here.
            byte[] bytes = new UTF8Encoding(true).GetBytes(buffer);
            IOStream.Write(bytes, 0, bytes.Length);
        }

        #endregion

        #region IDisposable Pattern

        /// <summary>Disposes the resources held by the DfisIOBase class.</summary>
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent this object from being Finalized 
            // since we have successfully called Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>Disposes the resources held by the DfisIOBase class.</summary>
        /// <param name="disposing">Pass True if called from the Dispose method; otherwise False.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the managed stream is released. With no finalizer, a call with false does
            // nothing.
            if (disposing == true)
            {
                // Explicit client call to free up managed objects.
                if (IOStream != null)
                    IOStream.Close();
            }
        }
        
        #endregion
    }
}
