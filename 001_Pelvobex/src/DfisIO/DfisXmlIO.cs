using System;
using System.Text;
using System.Xml;
using System.Data;
using Pelvobex.Properties;

namespace Pelvobex.DfisIO
{
    /// <summary>
    /// Reads and writes XML format DFIS files .
    /// </summary>
    public sealed class DfisXmlIO : DfisIOBase, IDfisIO
    {
        private string[] _attributeNames;
        private FieldDefInfo _fieldDefinitionData;
        private XmlTextWriter _writer;
        private XmlTextReader _reader;

        /// <summary>
        /// Initializes an instance of this class for reading.
        /// </summary>
        /// <param name="file">The file to read from.</param>
        /// <param name="fieldInfo">Defines the fields read from the file.</param>
        public DfisXmlIO(string file, FieldDefInfo fieldInfo)
            : this(file, fieldInfo, false)
        {
        }

        /// <summary>
        /// Initializes an instance of this class.
        /// </summary>
        /// <param name="file">The file to read from or write to.</param>
        /// <param name="fieldInfo">Defines the fields read from or written to the file.</param>
        /// <param name="forWrite">A flag indicating whether to write to a file.</param>
        public DfisXmlIO(string file, FieldDefInfo fieldInfo, bool forWrite)
        {
            PelvobexBase.ValidateString("file", file);
            if (null == fieldInfo) throw new ArgumentNullException("fieldInfo");

            // FieldsCount and the definition must be set before Open and CreateWriter, because the
            // writer builds its attribute names from the definition.
            FieldsCount = fieldInfo.Count;
            FieldDefinitionData = fieldInfo;
            Open(file, forWrite, false);
            // Only one of the reader or writer is created, so calling Read on a write instance, or
            // Write on a read instance, fails.
            if (forWrite)
                CreateWriter();
            else
                CreateReader();
        }

        #region Private Properties

        private FieldDefInfo FieldDefinitionData
        {
            get
            {
                return _fieldDefinitionData;
            }
            set
            {
                _fieldDefinitionData = value;
            }
        }

        private XmlTextWriter Writer
        {
            get
            {
                return _writer;
            }
            set
            {
                _writer = value;
            }
        }

        private XmlTextReader Reader
        {
            get
            {
                return _reader;
            }
            set
            {
                _reader = value;
            }
        }
        #endregion 

        #region IDfisIO Members

        #region Write() methods

        /// <summary>
        /// Writes a set of fields to the output file.
        /// </summary>
        /// <param name="data">A <see cref="DataTable"/> instance with configured columns.</param>
        /// <param name="outfile">
        /// The file to write to. If null, the output is sent to the file
        /// specified when this instance was constructed.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="data"/> is null.</exception>
        /// <remarks>
        /// The number of fields in each row must be at least
        /// the number of interesting fields.
        /// </remarks>
        public void Write(DataTable data, ref string outfile)
        {
            Write(data, 0, ref outfile);
        }

        /// <summary>
        /// Writes a set of fields to the output file.
        /// </summary>
        /// <param name="data">A <see cref="DataTable"/> instance with configured columns.</param>
        /// <param name="start">
        /// The index within the fields of each row to start reading fields.
        /// This is useful if the row is something like record ID followed by fields.
        /// </param>
        /// <param name="outfile">
        /// The file to write to. If null, the output is sent to the file
        /// specified when this instance was constructed.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="data"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="start"/> is less than zero.
        /// </exception>
        /// <exception cref="IndexDataException">
        /// There are not enough fields for interesting information at <paramref name="start"/>.
        /// </exception>
        public void Write(DataTable data, int start, ref string outfile)
        {
            if (null == data) throw new ArgumentNullException("data");

            foreach (DataRow row in data.Rows)
                Write(row, start, ref outfile);
        }

        /// <summary>
        /// Writes a set of fields to the output file.
        /// </summary>
        /// <param name="row">A <see cref="DataRow"/> instance.</param>
        /// <param name="outfile">
        /// The file to write to. If null, the output is sent to the file
        /// specified when this instance was constructed.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="row"/> is null.</exception>
        /// <remarks>
        /// The total length of the list of fields within <paramref name="row"/> must be
        /// at least the number of interesting fields.
        /// </remarks>
        public void Write(DataRow row, ref string outfile)
        {
            Write(row, 0, ref outfile);
        }

        /// <summary>
        /// Writes a set of fields to the output file.
        /// </summary>
        /// <param name="row">A <see cref="DataRow"/> instance.</param>
        /// <param name="outfile">
        /// The file to write to. If null, the output is sent to the file
        /// specified when this instance was constructed.
        /// </param>
        /// <param name="start">
        /// The index within the fields of <paramref name="row"/> to start writing fields.
        /// This is useful if there are columns before the needed columns, like record ID.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="row"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="start"/> is less than zero.
        /// </exception>
        /// <exception cref="IndexDataException">
        /// There are not enough fields for interesting information at <paramref name="start"/>.
        /// </exception>
        public void Write(DataRow row, int start, ref string outfile)
        {
            if (row == null) throw new ArgumentNullException("row");

            // Convert.ToString turns each column value into text, with DBNull becoming an empty
            // string, so the string overload sees one entry per column.
            Write(Array.ConvertAll<object, string>(row.ItemArray, Convert.ToString), start, ref outfile);
        }

        /// <summary>
        /// Writes a set of fields to the output file.
        /// </summary>
        /// <param name="fields">
        /// An array of fields. All the fields in this array are copied to the output
        /// file and the caller is responsible for ensuring the first field is the
        /// record's unique identifier.
        /// </param>
        /// <param name="outfile">
        /// The file to write to. If null, the output is sent to the file
        /// specified when this instance was constructed.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="fields"/> is null.</exception>
        /// <remarks>
        /// The total length of <paramref name="fields"/> must be at least the number
        /// of interesting fields.
        /// </remarks>
        public void Write(string[] fields, ref string outfile)
        {
            Write(fields, 0, ref outfile);
        }

        /// <summary>
        /// Writes a set of fields to the output file.
        /// </summary>
        /// <param name="fields">
        /// An array of fields. All the fields in this array are copied to the output
        /// file and the caller is responsible for ensuring the first field is the
        /// record's unique identifier.
        /// </param>
        /// <param name="start">
        /// The index within <paramref name="fields"/> to start reading fields.
        /// This is useful if the string is something like record ID followed by fields.
        /// </param>
        /// <param name="outFile">
        /// The file to write to. If null, the output is sent to the file
        /// specified when this instance was constructed.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="fields"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="start"/> is less than zero or greater than one.
        /// </exception>
        /// <exception cref="IndexDataException">
        /// There are not enough fields for interesting information at <paramref name="start"/>.
        /// </exception>
        public void Write(string[] fields, int start, ref string outFile)
        {
            if (null == fields) throw new ArgumentNullException("fields");
            // The offset is limited to 0 or 1, meaning at most one leading column such as a record
            // ID is skipped.
            if (0 > start || 1 < start) throw new ArgumentOutOfRangeException("start");
            // The array must hold FieldsCount values after start. For example, 5 fields with start
            // 1 needs at least 6 entries. Extra entries past that are ignored.
            if (start + FieldsCount > fields.Length)
                throw new IndexDataException(Resources.ErrorFileCreationFields);

            // Only an instance made for writing has a writer.
            if (null == Writer) throw new InvalidOperationException();

            int last = FieldsCount + start;
            Writer.WriteStartElement(Resources.DfisXmlRecordTag);
            // i walks the input from start, and j walks the attribute names from 0, so
            // fields[start] is written under the first field name.
            for (int i = start, j = 0; i < last; i++, j++)
                Writer.WriteAttributeString(_attributeNames[j], fields[i]);
            Writer.WriteEndElement();
        }
        #endregion 

        #region Read() overloads

        /// <summary>
        /// Reads the records from the file, raising the record read
        /// notification for each record found.
        /// </summary>
        /// <returns>The fields of the last record read.</returns>
        public string[] Read()
        {
            // One array is reused for every record, so handlers of the record read notification
            // must copy it if they keep it. It is cleared for each record, so attributes a later
            // record leaves out come back null.
            string[] record = new string[FieldDefinitionData.Count];
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.Element &&
                    Reader.Name == "Document" &&
                    Reader.HasAttributes)
                {
                    Array.Clear(record, 0, record.Length);
                    while (Reader.MoveToNextAttribute())
                    {
                        // The ID attribute is skipped, and each other attribute is placed by the
                        // 1-based index the definition gives for its name.
                        if (Reader.Name == "ID")
                            continue;
                        int idx = FieldDefinitionData.GetIndex(Reader.Name);
                        // GetIndex returns a 1-based position, so the slot is one lower.
                        record[idx - 1] = Reader.Value;
                    }

                    // Raised once per Document element with attributes, and only after all of its
                    // attributes have been read.
                    OnRecordRead(record);
                }
            }
            // One call reads the whole stream to the end, so the array returned holds the last
            // record.
            return record;
        }

        /// <summary>
        /// Reads all records from the unloader file and
        /// throws them away. This is intended to be used
        /// for determining the number of records in a file
        /// or moving beyond them.
        /// </summary>
        public void ReadAll()
        {
            // Read already uses up the whole stream, so this loop runs once unless Eof reports
            // otherwise.
            while (!Eof)
                Read();
        }
        #endregion 

        #endregion 

        #region Clean up

        /// <summary>
        /// Releases the unmanaged resources used by the entity and optionally releases the
        /// managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (null != Reader) 
                        Reader.Close();
                    if (null != Writer)
                    {
                        // The writer is flushed before it is closed so that buffered elements
                        // reach the stream.
                        Writer.Flush();
                        Writer.Close();
                    }
                }
            }
            finally
            {
                // Runs even if closing the reader or writer throws, so the base class still
                // releases its own resources.
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Miscellaneous methods

        private void CreateReader()
        {
            Reader = new XmlTextReader(IOStream);
            // With no resolver, external DTDs and entities are not fetched while reading.
            Reader.XmlResolver = null;
            // Whitespace nodes are dropped, so the read loop sees only elements and attributes.
            Reader.WhitespaceHandling = WhitespaceHandling.None;
        }

        private void CreateWriter()
        {
            Writer = new XmlTextWriter(IOStream, Encoding.UTF8);
            Writer.Formatting = Formatting.Indented;
            // The root Documents element is opened here and gets closed when the writer is closed
            // on dispose.
            Writer.WriteStartDocument(true);
            Writer.WriteStartElement("Documents");

            _attributeNames = new string[FieldDefinitionData.Count];
            for (int i = 0; i < FieldDefinitionData.Count; i++)
                _attributeNames[i] = FieldDefinitionData.GetName(i + 1, "Field_" + i);
        }
        #endregion
    }
}
