using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Pelvobex.Collections.Generic;

namespace Pelvobex.DfisIO
{
    /// <summary>
    /// Represents a record that failed to meet all criteria to be loaded during
    /// a data export operation.
    /// </summary>
    public sealed class ErrorRecord
    {
        // fields
        private int _line;
        private bool _loaded;
        private string _message;
        private string _record;

        /// <overloads>
        /// Initializes an instance of the <see cref="ErrorRecord"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes an instance of the <see cref="ErrorRecord"/> class.
        /// </summary>
        /// <param name="message">
        /// Message associated with this record.
        /// </param>
        /// <param name="record">
        /// The record that contained the reported error.
        /// </param>
        /// <param name="line">
        /// The line number of the <paramref name="record"/>.
        /// </param>
        public ErrorRecord(string message, string record, int line)
            : this(message, record, line, false) { }

        /// <summary>
        /// Initializes an instance of the <see cref="ErrorRecord"/> class.
        /// </summary>
        /// <param name="message">
        /// Message associated with this record.
        /// </param>
        /// <param name="record">
        /// The record that contained the reported error.
        /// </param>
        /// <param name="line">
        /// The line number of the <paramref name="record"/>.
        /// </param>
        /// <param name="loaded">
        /// A value indicating whether or not the data was loaded.
        /// </param>
        public ErrorRecord(string message, string record, int line,
            bool loaded)
        {
            _message = message;
            _record = record;
            _line = line;
            _loaded = loaded;
        }

        //*********************************************************************
        //
        // Public Instance Properties
        //
        //*********************************************************************

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage
        {
            get { return _message; }
            // The setters store empty instead of null, but the constructor stores whatever it is
            // given, so ErrorMessage and Record can still return null.
            set { if (value == null) _message = string.Empty; else _message = value; }
        }

        /// <summary>
        /// Gets the line number where this record is in the input file.
        /// </summary>
        public int LineNumber
        {
            get { return _line; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the record was
        /// loaded despite the errors.
        /// </summary>
        public bool Loaded
        {
            get { return _loaded; }
            set { _loaded = value; }
        }

        /// <summary>
        /// Gets or sets the record that contains the error.
        /// </summary>
        public string Record
        {
            get { return _record; }
            set { if (value == null) _record = string.Empty; else _record = value; }
        }

        //*********************************************************************
        //
        // Public Instance Methods
        //
        //*********************************************************************

        /// <summary>
        /// Returns the message associated with the record as a string
        /// representation of the object.
        /// </summary>
        /// <returns>
        /// A string representation of the object.
        /// </returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Invalid Record:");
            builder.AppendLine("\tRecord: {0}", _record);
            builder.AppendLine("\tLine Number: {0}", _line);
            builder.AppendLine("\tDescription: {0}", _message);
            builder.AppendLine("\tLoaded: {0}", _loaded.ToString());
            return builder.ToString();
        }
    }

    /// <summary>
    /// Represents a collection of <see cref="ErrorRecord"/> objects.
    /// </summary>
    public sealed class ErrorRecordsCollection : Collection<ErrorRecord>
    {
        #region Fields

        // fields
        private string _file;

        #endregion

        /// <overloads>
        /// Initializes an instance of the <see cref="ErrorRecordsCollection"/>
        /// class.
        /// </overloads>
        /// <summary>
        /// Initializes an instance of the <see cref="ErrorRecordsCollection"/>
        /// class.
        /// </summary>
        public ErrorRecordsCollection() : base() { }

        /// <summary>
        /// Initializes an instance of the <see cref="ErrorRecordsCollection"/>
        /// class that wraps the specified list.
        /// </summary>
        /// <param name="list">
        /// The list wrapped by the new collection.
        /// </param>
        public ErrorRecordsCollection(IList<ErrorRecord> list) : base(list) { }

        /// <summary>
        /// Initializes an instance of the <see cref="ErrorRecordsCollection"/>
        /// class.
        /// </summary>
        /// <param name="file">
        /// The error file.
        /// </param>
        public ErrorRecordsCollection(string file)
        {
            _file = file;
        }

        #region Public Instance Properties

        /// <summary>
        /// Gets or sets the error file.
        /// </summary>
        public string File
        {
            // Returns empty instead of null, while ToString and WriteToFile use the raw field.
            get { return _file == null ? string.Empty : _file; }
            set { _file = value; }
        }

        /// <summary>
        /// Gets a count of record that were loaded despite containing errors.
        /// </summary>
        public int RecordsLoaded
        {
            get
            {
                int count = 0;
                // last starts at 0, and record line numbers start at 1 because DlfIO increments
                // before recording.
                int last = 0;
                foreach (ErrorRecord item in this)
                {
                    if (item.Loaded && (item.LineNumber != last))
                    {
                        count++;
                        last = item.LineNumber;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Gets a count of record that were not loaded because of
        /// errors.
        /// </summary>
        public int RecordsOmitted
        {
            get
            {
                int count = 0;
                int last = 0;
                foreach (ErrorRecord item in this)
                {
                    if (!item.Loaded && (item.LineNumber != last))
                    {
                        count++;
                        last = item.LineNumber;
                    }
                }
                return count;
            }
        }

        #endregion

        /// <summary>
        /// Returns the collection formatted for a description of the
        /// source error file and <see cref="ErrorRecord"/> recorded in the
        /// collection.
        /// </summary>
        /// <returns>
        /// The collection formatted for a description of the
        /// source error file and <see cref="ErrorRecord"/> recorded in the
        /// collection.
        /// </returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(500);
            builder.AppendLines(2, "File: {0}", _file);
            foreach (ErrorRecord record in this)
            {
                builder.AppendLine(record.ToString());
            }
            return builder.ToString();
        }

        /// <overloads>
        /// Writes the collection to a text file.
        /// </overloads>
        /// <summary>
        /// Writes the collection to a text file, prompting for the file name.
        /// </summary>
        /// <remarks>
        /// Called to ask the user for a text file to write the collection
        /// to.
        /// </remarks>
        public void WriteToFile()
        {
            // Nothing is written when the user cancels the dialog.
            string file = PromptForFile();
            if (file != null) WriteToFile(file);
        }

        /// <summary>
        /// Writes the collection to a text file.
        /// </summary>
        /// <param name="file">
        /// File to be written to.
        /// </param>
        public void WriteToFile(string file)
        {
            // An existing file at this path is overwritten, not appended to.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(file))
            {
                sw.WriteLine("File: " + _file);
                sw.WriteLine();
                foreach (ErrorRecord item in this)
                {
                    sw.WriteLine(item.ToString());
                }
            }
        }

        // builds a default file name
        private static string GetDefaultFileName()
        {
            // Places the default file in the temp folder under a timestamped "Errors" name.
            return System.IO.Path.Combine(
                System.IO.Path.GetTempPath(),
                Time.AppendTimestamp("Errors") + ".txt");
        }

        // asks the user for the text file to write to
        private static string PromptForFile()
        {
            ThreadSafeSaveFileDialog tsd = new ThreadSafeSaveFileDialog();
            tsd.SaveDialog.Filter = "Text File (*.txt)|*.txt";
            tsd.SaveDialog.InitialDirectory = System.IO.Path.GetTempPath();
            // The default name is a full path inside the temp folder set as InitialDirectory.
            tsd.SaveDialog.FileName = GetDefaultFileName();

            // ask the user for a file to write to
            if (System.Windows.Forms.DialogResult.OK == tsd.ShowDialog())
                return tsd.SaveDialog.FileName;
            else return null;
        }
    }
}
