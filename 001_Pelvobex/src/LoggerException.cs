using System;
using System.Security;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pelvobex.Properties;

namespace Pelvobex
{
    /// <summary>
    /// <para>The LoggerException reports problems with the Logger class.</para>
    /// </summary>
    /// <threadsafety static="true" instance="true" />
    [Serializable]
    [SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" )]
    public sealed class LoggerException : Exception, ISerializable
    {
        /// <summary>
        /// <para>Initializes a new instance of the LoggerException class.</para>
        /// </summary>
        public LoggerException()
            : base(Resources.DefaultLoggerExceptionMsg)
        {
            _logFile = LogFile;
        }

        /// <summary>
        /// <para>Initializes a new instance of the LoggerException class.</para>
        /// </summary>
        /// <param name="message">A message indicating the nature of the error
        /// encountered.</param>
        public LoggerException( string message )
            : base(message)
        { }

        /// <summary>
        /// <para>Initializes a new instance of the LoggerException class.</para>
        /// </summary>
        /// <param name="message">A message indicating the nature of the error
        /// encountered.</param>
        /// <param name="innerException">The wrapped exception.</param>
        public LoggerException( string message, Exception innerException )
            : base(message, innerException)
        { }

        /// <summary>
        /// <para>Initializes a new instance of the LoggerException class.</para>
        /// </summary>
        /// <param name="logFile">The log file.</param>
        /// <param name="message">A message indicating the nature of the error
        /// encountered.</param>
        public LoggerException( string logFile, string message )
            : base(message)
        { _logFile = logFile; }

        /// <summary>
        /// <para>Initializes a new instance of the LoggerException class.</para>
        /// </summary>
        /// <param name="logFile">The log file.</param>
        /// <param name="message">A message indicating the nature of the error
        /// encountered.</param>
        /// <param name="innerException">The wrapped exception.</param>
        public LoggerException( string logFile, string message, Exception innerException )
            : base(message, innerException)
        { _logFile = logFile; }

        /// <summary>
        /// <para>Initializes a new instance of the LoggerException class.</para>
        /// </summary>
        /// <param name="info">Serialized info.</param>
        /// <param name="context">The context for the stream.</param>
        private LoggerException( SerializationInfo info,
            StreamingContext context )
            : base(info, context)
        {
            // Info can be null here, so the log file is only restored when info is present.
            if (info != null)
                _logFile = info.GetString("LogFile");
        }

        /// <summary>
        /// <para>Gets the file attempting to write to.</para>
        /// </summary>
        public string LogFile { get { return _logFile; } }

        #region ISerializable implementation

        /// <summary>
        /// <para>Returns all of the variables of the object.</para>
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">Contains information about the source
        /// and destination of a serialized stream.</param>
        [SecurityCritical]
        void ISerializable.GetObjectData( SerializationInfo info,
            StreamingContext context )
        {
            if (null != info)
            {
                // The log file is stored under the name "LogFile", which the serialization
                // constructor reads back.
                info.AddValue("LogFile", _logFile);
            }

            // The base data is added after the log file, so the message and inner exception are
            // serialized as well.
            base.GetObjectData(info, context);
        }

        #endregion ISerializable implementation

        /// <summary>
        /// The field starts as an empty string, so LogFile is never null unless it is set to null.
        /// </summary>
        string _logFile = string.Empty;
    }
}
