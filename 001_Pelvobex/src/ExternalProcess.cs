#define CODE_ANALYSIS

using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Pelvobex
{
    /// <summary>
    /// Runs external applications
    /// </summary>
    public static class ExternalProcess
    {
        /// <summary>
        /// Function to execute the external application without waiting for the application to exit.
        /// </summary>
        /// <param name="applicationPath">The path of the application to execute. The application name and path are required
        /// parameters.</param>
        /// <remarks>This method does not validate the existence of the file specified in the argument before
        /// attempting to execute the application.</remarks>
        public static void RunExternalApp(string applicationPath)
        {
            RunExternalApp(applicationPath, string.Empty, false);
        }

        /// <summary>
        /// Function to execute the external application and to wait for the application to exit in case wait is true.
        /// </summary>
        /// <param name="applicationPath">The path of the application to execute. The application name and path are required
        /// parameters.</param>
        /// <param name="wait">Determines whether the functions waits for the process to finish before it returns.</param>
        /// <remarks>This method does not validate the existence of the file specified in the argument before
        /// attempting to execute the application.</remarks>
        public static void RunExternalApp(string applicationPath, bool wait)
        {
            RunExternalApp(applicationPath, string.Empty, wait);
        }

        /// <summary>
        /// Function to execute the external application with specified arguments without waiting for the application to exit.
        /// </summary>
        /// <param name="applicationPath">The path of the application to execute. The application name and path are required
        /// parameters.</param>
        /// <param name="args">Arguments passed to the application when executed. The default is an empty string.</param>
        /// <remarks>This method does not validate the existence of the file specified in the argument before
        /// attempting to execute the application.</remarks>
        public static void RunExternalApp(string applicationPath, string args)
        {
            RunExternalApp(applicationPath, args, false);
        }

        /// <summary>
        /// Function to execute the external application with specified arguments and to wait for the application to exit in case wait is true.
        /// </summary>
        /// <param name="appPath">The path of the application to execute. The application name
        /// is a required parameter.</param>
        /// <param name="args">Arguments passed to the application when executed. The default is an empty string.</param>
        /// <param name="wait"><b>true</b> to wait for the process to exit then return;
        /// otherwise <b>false</b> to return immediately.</param>
        /// <exception cref="ArgumentNullException"><paramref name="appPath"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentException"><paramref name="appPath"/> is empty.</exception>
        /// <exception cref="Win32Exception">There was an error in opening the associated file.</exception>
        /// <exception cref="ObjectDisposedException">The process object has already been disposed.</exception>
        /// <remarks>This method does not validate the existence of the file specified in the argument before
        /// attempting to execute the application.</remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public static void RunExternalApp(string appPath, string args, bool wait)
        {
            // Null or empty appPath throws here, so the length test that follows never returns.
            PelvobexBase.ValidateFileName("appPath", appPath);

            if (appPath.Length == 0)
                return;

            Process p = null;
            // The single-argument Process.Start is used when there are no arguments, so a null
            // args string is never passed on.
            if ((null == args) || (args.Length == 0))
                p = Process.Start(appPath);
            else
                p = Process.Start(appPath, args);

            // Process.Start can return null when an existing process is reused, for example for a
            // document handled through shell association. In that case no waiting happens.
            if (null != p)
            {
                // Waits at most 500 ms for the application to become idle. A process that has no
                // graphical interface throws InvalidOperationException, which is ignored.
                try { p.WaitForInputIdle(500); } catch (InvalidOperationException) { }
                // With wait set, this blocks the caller with no timeout until the process exits.
                // On a UI thread, that freezes the interface.
                if (wait)
                    p.WaitForExit();
                p.Dispose();
            }
        }
	}
}
