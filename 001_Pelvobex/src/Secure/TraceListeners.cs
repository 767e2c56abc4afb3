using System;
using System.Diagnostics;
using System.IO;

namespace Pelvobex.Secure
{
    /// <summary>
    /// Creates trace listeners.
    /// </summary>
    static class TraceListeners
    {
        /// <summary>
        /// Creates a listener writing to a time-stamped text file. The listener is named after the
        /// file prefix, so it can be removed by name.
        /// </summary>
        /// <param name="directory">The folder of the file; null for the temp folder.</param>
        /// <param name="filePrefix">The start of the file name.</param>
        internal static TextWriterTraceListener CreateTextFileListener(string directory, string filePrefix)
        {
            string file = Path.Combine(directory ?? Path.GetTempPath(), filePrefix + Time.GetDateStampFromDate(DateTime.Now, false) + ".log");
            return new TextWriterTraceListener(file, filePrefix);
        }
    }
}
