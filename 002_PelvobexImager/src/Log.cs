/*
 * Appends lines to a shared ImageView.log file and uses a named system mutex so that separate
 * processes take turns writing. The constructor picks the folder: on OS major version 6 or later
 * it is the common application data folder plus the last folder name of the assembly's directory;
 * on earlier versions it is a registry PATH value or the assembly's own folder. Nothing is written
 * until CallLog is set true, which also opens or creates the mutex that LogStatus waits on.
 * Dispose closes that mutex.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Threading;
using Microsoft.Win32;

namespace Pelvobex.Imager
{
    [EnvironmentPermissionAttribute(SecurityAction.Demand, Unrestricted = true)]
    class Log : IDisposable
    {
        /// <summary>
        /// LogStatus checks only this flag; while it is false (the default), every call returns
        /// before touching the file or the mutex.
        /// </summary>
        private bool m_callLog;
        private Mutex ImageViewLogMutex;
        private string productPath;

        public bool CallLog
        {
            set
            {
                // Setting false keeps any mutex that is already open, so turning logging back on
                // later just replaces the handle.
                m_callLog = value;
                if (m_callLog)
                {
                    try
                    {
                        //Mutexes are off by default to reduce lag.  
                        //If the log mutex cannot be opened, a new one is created.
                        ImageViewLogMutex = System.Threading.Mutex.OpenExisting("PelvobexImageViewLog");
                    }
                    catch (WaitHandleCannotBeOpenedException)
                    {
                        // initiallyOwned is false, so the creator does not hold the lock; the
                        // shared name lets every process using Log wait on the same mutex.
                        ImageViewLogMutex = new Mutex(false, "PelvobexImageViewLog");
                    }
                }
            }
        }
        /// <summary>
        /// Cleared after the first header is written, so each instance stamps a timestamp at most
        /// once.
        /// </summary>
        private bool startLog = true;

        public Log(bool startLogging)
        {
            startLog = startLogging; // A flag used to insert a time stamp at the beginning of a run
            int vers = Environment.OSVersion.Version.Major;
            if (vers >= 6)
            {
                string commonDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
                // For an assembly in C:\Programs\App, Substring from the last separator gives
                // "\App", and productPath becomes C:\ProgramData\App.
                int iLastIndx = sPath.LastIndexOf(Path.DirectorySeparatorChar);
                productPath = commonDataPath + sPath.Substring(iLastIndx);
                if (!Directory.Exists(productPath))
                {
                    Directory.CreateDirectory(productPath);
                }
            }
            else
            {
                RegistryKey baseKey;
                RegistryKey subKey;
                string keyName = @"software\US Army PELVOBEX PMO\Imageview";
                try
                {
                    // CreateSubKey makes the key if it is absent. Any exception on this path falls
                    // back to the assembly's folder.
                    baseKey = Registry.LocalMachine.CreateSubKey(keyName);
                    if (baseKey != null)
                    {
                        // Opened read-only; only the PATH value is read from it.
                        subKey = baseKey.OpenSubKey("Locations", RegistryKeyPermissionCheck.ReadSubTree);
                        if (subKey != null)
                        {
                            try
                            {
                                productPath = (string)subKey.GetValue("PATH");
                                subKey.Close();
                            }
                            catch (System.Security.SecurityException)
                            { subKey.Close(); }
                            catch (IOException)
                            { subKey.Close(); }
                            catch (ArgumentException)
                            { subKey.Close(); }
                        }
                        else
                        {
                            productPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        }
                        baseKey.Close();
                    }
                }
                catch
                {
                    productPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                }
            }
        }

        internal void LogStatus(string logText)
        {
            if (!m_callLog)
            {
                //Logging Setting off  
                return;
            }

            // Append creates the file if it is absent. FileShare.Write lets other writers have it
            // open at the same time, which is why writes are serialized by the mutex and not by
            // the file lock.
            using (FileStream fs = new FileStream((productPath + "\\ImageView.log"), FileMode.Append, FileAccess.Write, FileShare.Write))
            {
                StreamWriter logStreamWriter = new StreamWriter(fs);
                if (logStreamWriter != null)
                {
                    // The mutex is released only after this entry is flushed, so it is in the file
                    // before another writer starts; a failed write releases it too.
                    ImageViewLogMutex.WaitOne();    //log mutex should not be set if logging is off to save that one instruction count
                    try
                    {
                        if (startLog)
                        {
                            // Separator line, then DateTime.Now in the current culture's default
                            // format.
                            logStreamWriter.Write("--------" + "\r\n");
                            logStreamWriter.Write(System.DateTime.Now);
                            logStreamWriter.Write("\r\n");
                            startLog = false;
                        }

                        // A null or empty logText still writes a line break, so the entry shows up
                        // as a blank line.
                        if (!string.IsNullOrEmpty(logText)) { logStreamWriter.Write(logText); }
                        logStreamWriter.Write("\r\n");
                        logStreamWriter.Flush();
                    }
                    finally
                    {
                        ImageViewLogMutex.ReleaseMutex();
                    }
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the mutex handle is released; the file stream is already closed by the using
            // block in each LogStatus call.
            if (disposing)
            {
                if (ImageViewLogMutex != null)
                {
                    ImageViewLogMutex.Close();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
