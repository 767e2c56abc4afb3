using System;

namespace Pelvobex
{
    /// <summary>
    /// Time stamps for log files, log entries and file names.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Gets the current date and time as a sortable stamp.
        /// </summary>
        public static string DateStamp
        {
            get { return DateTime.Now.ToString("s", PelvobexBase.Culture); }
        }

        /// <summary>
        /// Gets a stamp usable in a file name, such as "20080601" or "20080601_143005".
        /// </summary>
        public static string GetDateStampFromDate(DateTime date, bool dateOnly)
        {
            return date.ToString(dateOnly ? "yyyyMMdd" : "yyyyMMdd_HHmmss", PelvobexBase.Culture);
        }

        /// <summary>
        /// Appends the current date and time to a text, such as "Errors_20080601_143005".
        /// </summary>
        public static string AppendTimestamp(string text)
        {
            return text + "_" + GetDateStampFromDate(DateTime.Now, false);
        }
    }
}
