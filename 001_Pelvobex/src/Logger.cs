#region Using Directives

using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Security;
using Pelvobex.Properties;

#endregion

namespace Pelvobex
{
    #region Class Logger

    /// <summary>
    /// Implements a general-purpose XML logging framework. Use Logger.CreateLogger to create
    /// an instance.
    /// </summary>
    public class Logger : IDisposable
    {
        #region Internal Type: Action

        //
        // Actions that can occur at the file system.
        //
        private enum Action
        {
            Copy = 0,
            Create = 1,
            Move = 2
        }

        #endregion

        #region Data

        //
        // Info object about old log file, used to preserve original properties when the file is
        // moved elsewhere.
        //
        private FileInfo _info;

        //
        // The current minimum level of message output.
        //
        private LogLevel _level = LogLevel.Info;

        //
        // Path of the log file.
        //
        private string _logFileName;

        //
        // Root tag of the output log file.
        //
        private string _rootTag = string.Empty;

        //
        // Flag being set to true, if the object has been disposed.
        //
        private bool _disposed;

        //
        // Stream on which we write our log messages.
        //
        private XmlTextWriter _writer;

        #endregion

        #region Construction

        /// <overloads>Initializes a new Log class.</overloads>
        /// <summary>
        /// Initializes a new Log class.
        /// </summary>
        /// <param name="logFile">Path of the log file.</param>
        protected Logger(string logFile)
        {
            // CreateWriter creates the folder, writes the XML declaration and flushes, so the file
            // is already on disk before the root element is written.
            _writer = CreateWriter(logFile);
            _logFileName = logFile;
        }

        /// <summary>
        /// Initializes a new Log class.
        /// </summary>
        /// <param name="logFile">Path of the log file.</param>
        /// <param name="rootTag">Node name of the root folder.</param>
        /// <param name="version">Version of the tool currently running.</param>
        /// <param name="level">Minimum logging level written to the file.</param>
        protected Logger(string logFile, string rootTag, string version, LogLevel level) : this(
            logFile)
        {
            _level = level;
            _rootTag = rootTag;

            // The root element is opened here and stays open for the life of the log. Every
            // message nests inside it, and Close ends it through WriteEndDocument. Only this
            // constructor writes a root, so the one-argument constructor leaves a file holding
            // just the XML declaration.
            _writer.WriteStartElement(_rootTag);
            _writer.WriteAttributeString("version", version);
            _writer.WriteAttributeString("timestamp", Time.DateStamp);
            _writer.Flush();
        }

        /// <summary>
        /// Finalizer to flush and cleanup the log writer.
        /// </summary>
        ~Logger()
        {
            // Runs only if Dispose was never called, because Dispose suppresses finalization.
            Dispose(false);
        }

        #endregion

        #region Properties

        /// <value>Get/Set the reported logging level.</value>
        public LogLevel Level
        {
            get { return (_level); }
            set { _level = value; }
        }

        /// <value>Returns the path of the current log file used.</value>
        public string LogFile
        {
            get { return (_logFileName); }
        }

        /// <value>Returns the current XmlWriter instance.</value>
        protected XmlWriter Writer
        {
            get { return (_writer); }
        }

        #endregion

        #region Virtual Methods

        /// <overloads>Writes a well-formed XML fragment to a log file.</overloads>
        /// <summary>
        /// Writes a well-formed XML fragment to the given writer. Nothing is written if the
        /// fragment is null or empty, or if the writer is null.
        /// </summary>
        /// <param name="xml">Well-formed XML fragment.</param>
        /// <param name="writer">Writer receiving the fragment.</param>
        protected virtual void AppendXml(string xml, XmlWriter writer)
        {
            if (string.IsNullOrEmpty(xml)) return;

            // After Dispose the writer field is null, so the public AppendXml then writes nothing
            // and raises no error.
            if (writer == null) return;

            //
            // Create an XML "fragment" containing all the tags in xml. Read that fragment and
            // insert its tags inside the tag identified by the current tag location in the
            // log file.
            //
            string xmlFragment = PelvobexBase.Format("<{0}>{1}</{0}>", Resources.TempRootTag, xml);

            lock (this)
            {
                // Note: Although "Disposed" may already be true, we still have to attempt to
                //		write on the underlying XmlWriter. This way, XmlExceptions will be
                //		thrown appropriately.
                using (StringReader stringReader = new StringReader(xmlFragment))
                {
                    XmlTextReader xmlReader = new XmlTextReader(stringReader);
                    // No external DTDs or entities are fetched while parsing the fragment.
                    xmlReader.XmlResolver = null;

                    // Only Element, EndElement and Text nodes are copied. Comments, CDATA,
                    // whitespace and processing instructions in the fragment are dropped. Because
                    // the wrapper is skipped by name, a fragment element with the same name as
                    // Resources.TempRootTag is skipped too.
                    while (xmlReader.Read())
                    {
                        // Read root tag invented above.
                        if (xmlReader.LocalName.Equals(Resources.TempRootTag)) continue;

                        //
                        // NodeType: Element
                        //
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            writer.WriteStartElement(xmlReader.LocalName);
                            writer.WriteAttributes(xmlReader, false);
                            // An empty element such as <a/> yields no EndElement node, so it is
                            // closed right away or later nodes would nest inside it.
                            if (xmlReader.IsEmptyElement) writer.WriteEndElement();
                        }

                            //
                            // NodeType: EndElement
                            //
                        else if (xmlReader.NodeType == XmlNodeType.EndElement)
                            writer.WriteEndElement();

                            //
                            // NodeType: Text
                            //
                        else if (xmlReader.NodeType == XmlNodeType.Text) writer.WriteString
                            (xmlReader.Value);
                    }

                    writer.Flush();
                }
            }
        }

        #endregion

        #region Protected Non-Virtual Methods

        /// <summary>
        /// Creates a new XML writer for the log file.
        /// </summary>
        /// <param name="outputFile">Path of logfile to create (passed by logger classes).</param>
        protected static XmlTextWriter CreateWriter(string outputFile)
        {
            // Create the output directory if it doesn't exist already.
            Directory.CreateDirectory(Path.GetDirectoryName(outputFile));

            // Create a new log file for writing
            XmlTextWriter writer = new XmlTextWriter(outputFile, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;

            // Tell out that this new file is an XML document, i.e.: <?xml version="1.0">
            writer.WriteStartDocument();
            writer.Flush();
            return (writer);
        }

        /// <summary>
        /// A subclass should call this method inside all public methods that do output, to raise a
        /// LoggerException if the stream is closed.
        /// </summary>
        protected void IsOk()
        {
            // _writer is null only after Dispose, so this detects a disposed logger, not one that
            // was merely closed with Close.
            if (_writer == null) throw new LoggerException(_logFileName,
                "The log file has been closed.");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when the log file has been moved to another location.
        /// </summary>
        /// <param name="sourceFile">The source file to move.</param>
        private void ImportFromFile(string sourceFile)
        {
            XmlTextReader sourceReader = null;

            try
            {
                sourceReader = new XmlTextReader(sourceFile);
                sourceReader.XmlResolver = null;
                // Indentation whitespace in the old file is dropped. The new writer indents on its
                // own.
                sourceReader.WhitespaceHandling = WhitespaceHandling.None;

                // Copies node by node until the move marker. The marker was the last thing written
                // to the old file, so every earlier entry is carried over and the marker itself is
                // not. Root end tags are never copied, so the root stays open in the new file for
                // later messages and for Close.
                while (sourceReader.Read())
                {
                    if (sourceReader.NodeType == XmlNodeType.Element)
                    {
                        if (sourceReader.LocalName.Equals(Resources.MoveMarkerTag)) break;

                        _writer.WriteStartElement(sourceReader.LocalName);
                        _writer.WriteAttributes(sourceReader, false);
                        // Same empty-element rule as in AppendXml: without this, every following
                        // entry would nest inside the empty element.
                        if (sourceReader.IsEmptyElement) _writer.WriteEndElement();
                    }
                    else if (sourceReader.NodeType == XmlNodeType.Text) _writer.WriteString
                        (sourceReader.Value);
                    else if (sourceReader.NodeType == XmlNodeType.EndElement)
                        if (!sourceReader.LocalName.Equals(_rootTag)) _writer.WriteEndElement();
                }

                _writer.Flush();
            }
            finally
            {
                if (sourceReader != null) sourceReader.Close();
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Generates a new log file name based on the time stamp and program name.
        /// </summary>
        /// <param name="applicationName">The program name that will be part of the log file
        /// name (prefix).</param>
        /// <param name="logDir">The directory where the file should be created.</param>
        /// <returns>String representing the name of the log file (used by derived classes).
        /// </returns>
        /// <remarks>The name of the file is formatted like "&lt;applicationName&gt;
        /// _&lt;timestamp&gt;.log", for example "PelvobexAdmin_20080601.log".</remarks>
        protected static string CreateFileName(string applicationName, string logDir)
        {
            string programLogFile = PelvobexBase.Format("{0}_{1}.log", applicationName, Time.GetDateStampFromDate
                (DateTime.Now, true));
            return (Path.Combine(logDir, programLogFile));
        }

        private static void CheckAccess(string outputFile, Action action)
        {
            // Create log dirs if never used before.
            string outputDirName = Path.GetDirectoryName(outputFile);

            string message;
            try
            {
                if (!Directory.Exists(outputDirName)) Directory.CreateDirectory(outputDirName);

                // Be certain we have write access to the directory.
                string fileNameTest = Path.Combine(outputDirName, "tryit-now.tmp");
                // Write access is proved by actually creating and deleting a file rather than by
                // inspecting folder permissions.
                StreamWriter writer = new StreamWriter(fileNameTest);
                writer.Close();
                File.Delete(fileNameTest);
            }
            catch (SystemException e)
            {
                // Only permission failures become a LoggerException with a readable message. Any
                // other SystemException is rethrown unchanged below, keeping its stack trace.
                if (e is UnauthorizedAccessException || e is SecurityException)
                {
                    message = string.Empty;
                    // Gives the action in lower case, such as "create" or "move", for the message
                    // text.
                    string actionString = PelvobexBase.ToLower(action.ToString());
                    if (action == Action.Create)
                        message = PelvobexBase.Format
                            (Resources.FmtUnablePerms, actionString, outputFile, Environment.NewLine
                            );
                    else
                        message = PelvobexBase.Format
                            (Resources.FmtUnablePerms, actionString, outputFile, outputDirName,
                            Environment.NewLine);

                    throw new LoggerException(message, e);
                }

                throw;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Append a well-formed XML fragment to the log file. Fragment is placed at current tag
        /// position. Nothing is written if the fragment is null or empty.
        /// </summary>
        /// <param name="xml">Well-formed XML fragment.</param>
        public virtual void AppendXml(string xml)
        {
            AppendXml(xml, _writer);
        }

        /// <summary>
        /// Finalize and close current XML file.
        /// </summary>
        /// <exception cref="System.Xml.XmlException">thrown if XML document can't be closed properly
        /// </exception>
        public void Close()
        {
            lock (this)
            {
                try
                {
                    // An already closed writer is not finished again, so a repeated Close does not
                    // write a second end of document.
                    if (_writer.WriteState != WriteState.Closed)
                    {
                        _writer.WriteEndDocument();
                        _writer.Flush();
                        _writer.Close();
                    }

                    // If the log file has been moved earlier (by calling MoveLog), the underlying
                    // writer supporting the logger will be invalidated. In that case, we manually
                    // have to add the </log> tag.
                }
                catch (ObjectDisposedException)
                {
                    // Appends the root end tag as plain text. The blank line first keeps it off
                    // the end of the last existing line.
                    TextWriter sw = File.AppendText(_logFileName);
                    sw.WriteLine();
                    sw.WriteLine("</" + _rootTag + ">");
                    sw.Close();
                }

                // Preserve original creation date of log file.
                if (_info != null)
                {
                    // Applies only after a move. The new file takes the creation time recorded
                    // before the move, so it shows when logging began rather than when the file
                    // was moved.
                    FileInfo info = new FileInfo(_logFileName);
                    info.CreationTimeUtc = _info.CreationTimeUtc;
                    info.CreationTime = _info.CreationTime;
                }
            }
        }

        /// <summary>
        /// Write a log message with the formed "Message" tag to the log file.
        /// </summary>
        /// <param name="level">Reported logging level for this message.</param>
        /// <param name="text">Text of message.</param>
        public virtual void LogMessage(LogLevel level, string text)
        {
            // Null or empty text is dropped whatever the level.
            if (string.IsNullOrEmpty(text)) return;

            // A message is written only when its level's value is at most the current Level.
            if (level <= _level)
            {
                // AppendXml, Close and MoveLogFile lock the same object, so elements written from
                // different threads don't interleave.
                lock (this)
                {
                    _writer.WriteStartElement("Message");
                    _writer.WriteAttributeString("type", level.ToString());
                    _writer.WriteString(text);
                    _writer.WriteEndElement();
                    _writer.Flush();
                }
            }
        }

        /// <summary>
        /// Moves the current log file to another location, i.e. network drive.
        /// </summary>
        /// <param name="fileName">New location of log file.</param>
        /// <exception cref="System.Xml.XmlException">thrown if XML write error occurs</exception>
        /// <exception cref="System.IO.IOException">Insufficient access to fileName or old log file.
        /// </exception>
        /// <exception cref="ArgumentException">fileName empty.</exception>
        public virtual void MoveLogFile(string fileName)
        {
            PelvobexBase.ValidateFileName("FileName", fileName);

            //
            // Record original file and stat information.
            //
            string sourceFile = _logFileName;
            // Captured before the move so that Close can later copy the original creation time
            // onto the new file.
            _info = new FileInfo(_logFileName);

            lock (this)
            {
                // The access check runs before the marker is written or the writer closed, so a
                // refused target leaves the current log and writer untouched.
                CheckAccess(fileName, Action.Move);

                // Mark the end point of the original file.
                _writer.WriteElementString(Resources.MoveMarkerTag, string.Empty);

                // Finalize old file.
                _writer.Close();

                // Reroute output stream to new file.
                _logFileName = fileName;
                // The new file gets only the XML declaration here. ImportFromFile then copies the
                // old root element and every entry before the move marker, so earlier history
                // comes first and new messages follow it inside the same root.
                _writer = CreateWriter(fileName);

                // Copy marked old data to new file.
                ImportFromFile(sourceFile);
            }

            //
            // Remove the old log file.
            //
            File.Delete(sourceFile);

            //
            // Remove folder if it's now empty.
            //
            string dir = Path.GetDirectoryName(sourceFile);
            // The old folder is removed only when it holds neither files nor subfolders.
            if (Directory.GetFiles(dir).Length == 0 && Directory.GetDirectories(dir).Length == 0)
            {
                Directory.Delete(dir);
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Creates a new Logger instance.
        /// </summary>
        /// <param name="applicationName">The program name that will be included in the log file name (i.e. PelvobexAdmin).</param>
        /// <param name="version">The file version of the assembly.</param>
        /// <param name="logDir">The destination folder of the log file.</param>
        /// <param name="level">The minimum level of the messages that can be logged to the file.</param>
        /// <returns>
        /// An instance of Logger.
        /// </returns>
        public static Logger CreateLogger(string applicationName, string version, string logDir, LogLevel level)
        {
            PelvobexBase.ValidateString("applicationName", applicationName);
            PelvobexBase.ValidateString("Version", version);
            PelvobexBase.ValidateString("logDir", logDir);

            if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir);

            string logFileLocation = Logger.CreateFileName(applicationName, logDir);

            // An unwritable folder fails here with a LoggerException before the log file itself is
            // opened.
            CheckAccess(logFileLocation, Action.Create);

            // applicationName also becomes the root element name, so it must be a valid XML
            // element name.
            return (new Logger(logFileLocation, applicationName, version, level));
        }

        /// <summary>
        /// Creates a new Logger instance.
        /// </summary>
        /// <param name="applicationName">The program name that will be included in the log file name (i.e. PelvobexAdmin).</param>
        /// <param name="version">The file version of the assembly.</param>
        /// <param name="logDir">The destination folder of the log file.</param>
        /// <returns>Logger created with Info logging level</returns>
        /// <remarks>Use the overloaded method for setting logging levels</remarks>
        public static Logger CreateLogger(string applicationName, string version, string logDir)
        {
            return (CreateLogger(applicationName, version, logDir, LogLevel.Info));
        }

        /// <summary>
        /// Converts a logging level string to a LogLevel enum value.
        /// </summary>
        /// <param name="name">String with a valid logging level name.</param>
        /// <returns>
        /// Corresponding logging enum value; LogLevel.Info: string cannot
        /// be converted.
        /// </returns>
        /// <remarks>If the name is not a member of LogLevel, the LogLevel.Info value is returned.</remarks>
        public static LogLevel ToLogLevel(string name)
        {
            try
            {
                // Matching ignores case. A null or blank name throws ArgumentException or its
                // subtype ArgumentNullException, and both are caught, so either yields Info.
                // A number that names no level, such as "7", also yields Info.
                LogLevel level = (LogLevel) Enum.Parse(typeof (LogLevel), name, true);
                return Enum.IsDefined(typeof (LogLevel), level) ? level : LogLevel.Info;
            }
            catch (ArgumentException)
            {
                return LogLevel.Info;
            }
        }

        #endregion

        #region IDisposable Methods

        /// <summary>
        /// Flushes the XmlWriter and closes the underlying file.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // Take this object off the finalization queue and prevent finalization code for
            // this object from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes and releases XmlWriter.
        /// </summary>
        /// <param name="disposing">Prevent destructor from finalizing open streams.</param>
        /// <remarks>
        /// Implements Dispose pattern with the two functions double dispose and undisposed.
        /// Pattern, as per reference, is implemented to handle both GC and deterministic finalization.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            //
            // double dispose
            //
            if (!_disposed)
            {
                //
                // undisposed
                //
                if (_writer != null)
                {
                    // Exception may be thrown here if the XmlWriter has already been released,
                    // as the finalizer (above) may run in an asynchronous manner.
                    try
                    {
                        _writer.Close();
                    }
                    catch (ObjectDisposedException)
                    {
                    }

                    // Invalidate writer, so it can't be accessed any more.
                    _writer = null;
                }

                // From here on a repeated Dispose call does nothing.
                _disposed = true;
            }
        }

        #endregion
    }

    #endregion
}
