using System;
using System.Diagnostics.CodeAnalysis;

namespace Pelvobex
{
    /// <summary>
    /// <para>Provides data for the <see cref="Logger.LogMessage"/> event.</para>
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public sealed class LogMessageEventArgs : EventArgs
    {
        /// <summary>
        /// <para><see cref="LogMessageEventArgs" /> constructor.</para>
        /// </summary>
        /// <param name="type">Type of the log message.</param>
        /// <param name="text">The text to be logged.</param>
        public LogMessageEventArgs( LogLevel type, string text )
        {
            _LogLevel = type;
            _text = text;
        }

        /// <summary>
        /// <para>Gets or sets the log message type <see cref="LogLevel"/>.</para>
        /// </summary>
        public LogLevel MessageLevel
        {
            get { return _LogLevel; }
            set { _LogLevel = value; }
        }
        /// <summary>
        /// <para>Gets or sets what will be written in the log when 
        /// the <see cref="LogMessage"/> event occurs. The log text.</para>
        /// </summary>
        public string Message
        {
            get { return _text; }
            // A null message is stored as an empty string, so Message never returns null.
            set { _text = value == null ? String.Empty : value; }
        }

        LogLevel _LogLevel;
        string _text;
    }
}
