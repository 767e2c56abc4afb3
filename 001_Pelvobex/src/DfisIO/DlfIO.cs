using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pelvobex.DfisIO
{
	/// <summary>
    /// Represents an application's tool for the reading and writing of
    /// Delimited Load Files.
	/// </summary>
    public sealed class DlfIO : DfisIOBase, IDfisIO
	{
        ///<summary>
        /// Marks the beginning of a line of comments.
        ///</summary>
        const byte Comment = (byte)'#';

        ///<summary>
        /// String representation of character that marks the 
        /// beginning of a line of comments.
        ///</summary>
        const char CommentPrefix = '#';

        //*********************************************************************
		//
		// Private Instance Fields
		//
		//*********************************************************************
        private bool _ignoreComment;

        //*********************************************************************
        //
        // Initialization Methods
        //
        //*********************************************************************

        /// <summary>
        /// Constructs an instance of the <see cref="DlfIO"/> class.
        /// </summary>
        /// <remarks>
        /// Opens the file for read access by default.
        /// </remarks>
        /// <param name="file">
        /// The name of the file being opened.
        /// </param>
        /// <param name="fieldsCount">
        /// The count of individual fields per record.
        /// </param>
        public DlfIO(string file, int fieldsCount)
            : base(file, fieldsCount, false, false)
        {
        }

        /// <summary>
        /// Constructs an instance of the <see cref="DlfIO"/> class.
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
        /// <param name="fieldsCount">
        /// The count of individual fields per record.
        /// </param>
        /// <param name="forWrite">
        /// Indicates how to open the file. Pass <see langword="true"/>
        /// to have the file opened for writing and <see langword="false"/>
        /// to have it opened for reading.
        /// </param>
        public DlfIO(string file, int fieldsCount, bool forWrite)
            : base(file, fieldsCount, forWrite, false)
        {
        }

        /// <summary>
        /// Constructs an instance of the <see cref="DlfIO"/> class.
        /// </summary>
        /// <remarks>
        /// Allows the user to append onto an existing file instead of
        /// overwriting the file.
        /// </remarks>
        /// <param name="file">
        /// The name of the file being opened.
        /// </param>
        /// <param name="fieldsCount">
        /// The count of individual fields per record.
        /// </param>
        /// <param name="forWrite">
        /// Indicates how to open the file. Pass <see langword="true"/>
        /// to have the file opened for writing and <see langword="false"/>
        /// to have it opened for reading.
        /// </param>
        /// <param name="append">
        /// Indicates whether or not to append to the file if
        /// <paramref name="forWrite"/> is <see langword="true"/>.
        /// </param>
        public DlfIO(string file, int fieldsCount, bool forWrite, bool append)
            : base(file, fieldsCount, forWrite, append)
        {
        }

        #region Public Instance Properties

        /// <summary>
        /// Gets or sets a value that indicates whether or not to ignore lines
        /// marked as a comment using the pound sign (<b>#</b>) as a 1st
        /// character in a line.
        /// </summary>
        public bool IgnoreCommentLines
        {
            get { return _ignoreComment; }
            set { _ignoreComment = value; }
        }

        #endregion

        /// <summary>
        /// Writes the fields onto the output file.
        /// </summary>
        /// <param name="list">
        /// The <see cref="DataTable"/> object that contains the 
        /// fields to write.
        /// </param>
        /// <param name="outfile">
        /// The name of the file written to, normally the same as the file just
        /// opened, without the path. This path is returned be reference.
        /// </param>
        public void Write(DataTable data, ref string outfile)
        {
            // Writes every row of the table, starting at field 0.
            Write(data, 0, ref outfile);
        }

        /// <summary>
        /// Writes the fields onto the output file.
        /// </summary>
        /// <param name="list">
        /// The <see cref="DataTable"/> object that contains the 
        /// fields to write.
        /// </param>
        /// <param name="start">
		/// The start of the fields in the array.
		/// </param>
        /// <param name="outfile">
        /// The name of the file written to, normally the same as the
        /// file just opened, without the path. This path is returned be
        /// reference.
        /// </param>
        public void Write(DataTable data, int start, ref string outFile)
        {
            if (data == null) throw new ArgumentNullException("data");
            // Rows are written in table order, one line each, through the string-array overload
            // with the same start.
            foreach (DataRow row in data.Rows)
            {
                Write(row, start, ref outFile);
            }
        }

        /// <summary>
        /// Writes the fields onto the output file.
        /// </summary>
        /// <param name="row">
        /// The <see cref="DataRow"/> object that contains the 
        /// fields to write.
        /// </param>
        /// <param name="outfile">
        /// The name of the file written to, normally the same as the file just
        /// opened, without the path. This path is returned be reference.
        /// </param>
        public void Write(DataRow row, ref string outFile)
        {
            Write(row, 0, ref outFile);
        }

        /// <param name="row">
        /// The <see cref="DataRow"/> object that contains the 
        /// fields to write.
        /// </param>
        /// <param name="start">
		/// The start of the fields in the array.
		/// </param>
        /// <param name="outfile">
        /// The name of the file written to, normally the same as the
        /// file just opened, without the path. This path is returned be
        /// reference.
        /// </param>
        public void Write(DataRow row, int start, ref string outFile)
        {
            if (row == null) throw new ArgumentNullException("row");
            // Convert.ToString turns DBNull cells into empty strings, so null database values are
            // written as empty fields.
            Write(Array.ConvertAll(row.ItemArray, item => Convert.ToString(item)),
                start, ref outFile);
        }

        /// <summary>
        /// Writes the fields onto the output file.
        /// </summary>
        /// <param name="fields">
        /// The string array that contains the DFIS NT fields.
        /// </param>
        /// <param name="outfile">
        /// The name of the file written to.
        /// </param>
        public void Write(string[] fields, ref string outfile)
        {
            Write(fields, 0, ref outfile);
        }

        /// <summary>
        /// Writes the fields onto the output file.
        /// </summary>
        /// <param name="fields">
        /// The string array that contains the DFIS NT fields.
        /// </param>
        /// <param name="start">
        /// The index into <paramref name="fields"/> to start writing data.
        /// </param>
        /// <param name="outfile">
        /// The name of the file written to.
        /// </param>
        public void Write(string[] fields, int start, ref string outFile)
        {
            #region Validation Code

            if (fields == null) throw new ArgumentNullException("fields");

            if ((start < 0) || (start > 1))
            {
                throw new ArgumentOutOfRangeException("start");
            }
            if ((start + FieldsCount) > fields.Length)
            {
                throw new IndexDataException(
                    Properties.Resources.ErrorFileCreationFields);
            }

            // With IgnoreCommentLines set, a record whose first field starts with '#' is dropped
            // silently instead of being written.
            if (this.IgnoreCommentLines && fields[start].StartsWith(CommentPrefix)) return;

            #endregion

            StringBuilder builder = new StringBuilder();
            int max = this.FieldsCount + start;
            for(int i = start; i < max; i++)
            {
                // Every field, including the last, is followed by '|', so {"a","b"} is written as
                // "a|b|".
                builder.AppendFormat("{0}|", fields[i]);
            }
            WriteLine(builder.ToString());
        }

        /// <summary>
        /// Reads the next record from the file.
        /// </summary>
        /// <returns>
        /// The array of fields read from the file.
        /// </returns>
        public string[] Read()
        {
            // get next record
            string[] fields = null;
            // Lines rejected by ReadLine are skipped, having gone to Errors, until a valid record
            // is found. Returns null at end of file when none remains. RecordRead fires only for
            // valid records.
            while (!Eof)
            {
                fields = this.ReadLine();
                if (fields != null)
                {
                    // let host know we read a record
                    OnRecordRead(fields);
                    break;
                }
            }
            return fields;
        }

        /// <summary>
        /// Read all records.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Can be used instead of looping, will read the entire contents of
        /// the file.
        /// </para>
        /// <para>
        /// Must associate the <see cref="DfisIOBase.RecordRead"/> event to get
        /// to the data.
        /// </para>
        /// </remarks>
        public void ReadAll()
        {
            while (!Eof) Read();
        }

        // read the next valid line from the file ignoring any comment lines
        private string[] ReadLine()
        {
            string s = null;
            string error = null;

            do
            {
                // Past the end of the file there is no line: s is null and the read ends.
                s = Eof ? null : base.ReadLine();
                // Every physical line is counted, including skipped comment lines, so ErrorRecord
                // line numbers match positions in the file.
                this.LineNumber++;

                // go read again if this is a comment line
            } while (this.IgnoreCommentLines && s.StartsWith(CommentPrefix));

            string[] fields = null;
            if (s != null)
            {
                // trim leading & trailing white space
                s = s.Trim();

                // trim trailing '|'
                if (s.EndsWith('|')) s = s.Substring(0, s.Length - 1);

                // split and validate fields
                fields = s.Split('|');

                // trim leading & trailing white space from each field
                for (int i = 0; i < fields.Length; i++)
                {
                    fields[i] = fields[i].Trim();
                }

                // The 57-field minimum is checked before any padding, so padding never rescues a
                // record that falls short of it.
                if ((this.Requires57FieldMinimum) && (fields.Length < 57)) 
                {
                    error = PelvobexBase.Format(
                        "Record contains {0} fields a minimum of 57 fields are required.",
                        fields.Length);

                    // The stored record text is the trimmed line without its trailing '|'. The
                    // line is recorded and skipped rather than thrown.
                    Errors.Add(new ErrorRecord(error, s, this.LineNumber));
                    fields = null;
                }
                else if (fields.Length < FieldsCount)
                {
                    // Short records are either padded with empty fields up to FieldsCount or
                    // rejected. Records with more than FieldsCount fields pass through unchanged.
                    if (this.PadForMissingFields)
                    {
                        // insert empty field(s)
                        List<string> list = new List<string>(fields);
                        for (int i = fields.Length; i < FieldsCount; i++)
                        {
                            list.Add(string.Empty);
                        }
                        fields = list.ToArray();
                    }
                    else
                    {
                        error = PelvobexBase.Format(
                            "The record contains {0} fields, but {1} fields were expected.",
                            fields.Length,
                            FieldsCount);

                        Errors.Add(new ErrorRecord(error, s, this.LineNumber));
                        fields = null;
                    }
                }
            }

            return fields;
        }
	}
}
