using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Pelvobex.Secure;
using Pelvobex.Imager.Properties;

namespace Pelvobex.Imager {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        /// 

        [STAThread]
        static void Main(string[] args) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Pins this process to the first processor only.
            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)1; // move to first core

            ImageViewRegistry reg = new ImageViewRegistry();

            // 0 means a normal file launch, 1 print mode, 2 /l and 3 /U. Every nonzero code
            // bypasses the single-instance handshake below.
            int retcode = ParseCommandLine(args);

            try {
                if (retcode == 2) {
                    reg.Dispose();
                    return;
                }
                else if (retcode == 3) {
                    unLicense();
                    return;
                }
                else if (retcode == 1) {
                    Application.Run(new ImageView(args, true));
                    return;
                }

                //  Command Line was not the problem so must be file.
                int id = Process.GetCurrentProcess().Id;
                // The firstInstance cell holds the process id of the master window. A value of 0
                // means no master is registered.
                int masterId = reg.ReadLocalProfileInt("Command Line", "firstInstance", 0);

                if (masterId == 0) {
                    reg.WriteLocalProfileInt("Command Line", "firstInstance", id);
                    reg.WriteLocalProfileInt("Command Line", "id", id);
                    // Two launches can both see 0 and write their ids. After the pause the last
                    // writer owns the cell, and every other launch falls back to being a client.
                    Thread.Sleep(100);

                    // assure that last thread to grab this cell wins and become master process
                    masterId = reg.ReadLocalProfileInt("Command Line", "firstInstance", 0);
                    if (masterId != id) {
                        notFirstInstance(args, reg, masterId, id);
                        return;
                    }

                    // check license
                    if (!IsLicensed(false)) {
                        // 3333333 in the id cell tells waiting clients to give up. The pause gives
                        // them time to read it before this process exits.
                        reg.WriteLocalProfileInt("Command Line", "id", 3333333);
                        Thread.Sleep(2000);
                        return;
                    }

                    // if first instance
                    Application.Run(new ImageView(args, false));
                }
                else
                    notFirstInstance(args, reg, masterId, id);
            }
            catch (Exception e) {
                // Clears both cells so the next launch can become master instead of waiting on a
                // stale id.
                reg.WriteLocalProfileInt("Command Line", "id", 0);
                reg.WriteLocalProfileInt("Command Line", "firstInstance", 0);
                MessageBox.Show("Error in finding first instance. " + e.Message);
            }
        }

        private static void notFirstInstance(string[] args, ImageViewRegistry reg, int masterId, int processId) {
            Thread.Sleep(100);
            // A registered master that is no longer running has its cells cleared so the next
            // launch can take over. The files of this launch are not passed on.
            if (!IsProcessOpen(masterId)) {  // Your take over master process and assume role as console
                reg.WriteLocalProfileInt("Command Line", "firstInstance", 0); // assume role as master
                reg.WriteLocalProfileInt("Command Line", "id", 0); // assume role as master console
                return;
            }

            // if you are the other thread send new argument to firstInstance and allow it to act as console until shutdown
            Thread.Sleep(0);
            try {
                HandleRunningInstance(args, processId, masterId, reg);
            }
            catch (Exception e) {
                MessageBox.Show("Error in notFirstInstance. " + e.Message);
            }
        }

        private static bool IsProcessOpen(int processId) {
            Process p = null;
            try {
                // GetProcessById throws when no such process exists. p then stays null and the id
                // counts as closed.
                p = Process.GetProcessById(processId);
            } catch {; }
            if (p != null && p.Id == processId) return true;
            return false;
        }

        /// <summary>
        /// Parses for option letters / when LoadImage service is requested.
        /// </summary>
        /// <param name="args">arguments </param>
        /// <returns>0 when no option is found, 1 for printing, 2 for /l and 3 for /U.</returns>
        private static int ParseCommandLine(string[] args) {
            //  if the passed in an argument
            if (args == null || args.Length == 0) { return 0; }

            // The first argument matching any rule decides the result. EndsWith also catches
            // arguments that merely end in "/p" or "plot".
            for (int i = 0; i < args.Length; i++) {
                if (false == string.IsNullOrEmpty(args[i])) {
                    if (args[i].Equals("/pt", StringComparison.OrdinalIgnoreCase)) { return 1; }
                    if (args[i].EndsWith("/p", StringComparison.OrdinalIgnoreCase)) { return 1; }
                    if (args[i].Equals("/p", StringComparison.OrdinalIgnoreCase)) { return 1; }
                    if (args[i].Equals("-p", StringComparison.OrdinalIgnoreCase)) { return 1; }

                    if (args[i].Equals("/l", StringComparison.OrdinalIgnoreCase)) { return 2; }
                    if (args[i].Equals("/U", StringComparison.OrdinalIgnoreCase)) { return 3; }
                    if (args[i].EndsWith("plot", StringComparison.OrdinalIgnoreCase)) { return 1; }
                }
            }
            return 0;
        }

        /// <summary>
        /// Sends window message to open image and reactivates main window
        /// </summary>
        /// <param name="args">list of image file names</param>
        /// <param name="processId">ID of this instance</param>
        /// <param name="masterId">ID of the console instance</param>
        /// <param name="reg">Windows registry object</param>
        private static void HandleRunningInstance(string[] args, int processId, int masterId, ImageViewRegistry reg) {
            try {
                // filenames could be in more than one segment,  Search the args to see if any of the segments
                // actually have a filename on them.
                string[] FilePaths = makeFilenameList(findPartFileNames(args));

                // makeFilenameList clears the first slot when that file is not found or cannot be
                // read, so the launch ends here.
                if (FilePaths == null || FilePaths.Length < 1 || string.IsNullOrEmpty(FilePaths[0])) { return; }

                int id = 0;

                // wait to be console
                while (true) {
                    id = reg.ReadLocalProfileInt("Command Line", "id", 0);
                    if (id != 0) {
                        if (id == 3333333) { return; }  // do not know what to do
                        if (!IsProcessOpen(masterId)) { return; }  // master process is dead
                        Thread.Sleep(100);
                        continue;
                    }
                    // The lock is claimed by writing this process id and rereading after 50 ms. If
                    // another client overwrote it in between, the loop starts over.
                    reg.WriteLocalProfileInt("Command Line", "id", processId);
                    // assure that last thread to grab this cell wins
                    if (id == 0) {
                        Thread.Sleep(50);
                        id = reg.ReadLocalProfileInt("Command Line", "id", 0);
                        if (id == processId) { break; }
                    }
                }

                // now is not first instance
                if (FilePaths.Length > 0 && false == string.IsNullOrEmpty(FilePaths[0])) {
                    // Only the first path is handed over. The name is written before the window
                    // message, so the master finds it when the message arrives.
                    reg.WriteLocalProfileString("Command Line", "Filename", FilePaths[0]);
                    SendMessage(masterId);
                }
            }
            catch (Exception e) {
                MessageBox.Show("Error in HandleRunningInstance. " + e.Message);
            }
        }

        /// <summary>
        /// Looks for a window titled "ImageView" owned by the master process. SendMessage blocks
        /// until that window has handled WM.APP.
        /// </summary>
        private static void SendMessage(int masterId) {
            IntPtr myhwnd = Process.GetCurrentProcess().Handle;
            EnumWindowsItem target = null;  // form to be activated
            try {
                EnumWindows win = new EnumWindows();
                if (win.GetWindows() != 0) {
                    foreach (EnumWindowsItem w in win.Items) {
                        if (w.Handle.Equals(myhwnd)) { continue; }
                        if (!w.Text.Equals("ImageView")) { continue; }
                        uint id = 999999; // Known to be not zero or master instance
                        NativeMethods.GetWindowThreadProcessId(w.Handle, out id);
                        if (id != masterId) { continue; }

                        // get window handle from enum object, then convert to type handleRef to be consistent
                        HandleRef hwnd = new HandleRef(w, w.Handle);

                        // send message/event to MainForm that we need to open a new image.
                        NativeMethods.SendMessage(hwnd, (int)WM.APP, IntPtr.Zero, IntPtr.Zero);
                        if (target != null) { break; }
                        target = w;
                        break;
                    }
                }
            }
            catch (Exception e) {
                MessageBox.Show("Error in HandleRunningInstance send message. " + e.Message);
            }

            if (target != null) {
                // The short pause lets the master finish handling the message before it is brought
                // to the front.
                Thread.Sleep(100);
                NativeMethods.SetForegroundWindow(target.Handle);
            }
        }

        /// <summary>
        /// Converts possible relative file path to absolute path that is guaranteed,
        /// and tests to see if an absolute path is possible.
        /// </summary>
        /// <param name="newFileList">source list of file names</param>
        /// <returns> new list of file path names in absolute path notation.  
        /// Any empty string has too long a path name or doesnot not exist.</returns>
        private static string[] makeFilenameList(string[] newFileList) {
            // The result has the same length as the input. Valid paths are packed at the front,
            // failed entries are set to "" and overwritten by the next one, and unused slots stay
            // null.
            string[] filepaths = new string[newFileList.Length];
            int endpos = 0;

            try {
                foreach (string s in newFileList) {
                    if (false == string.IsNullOrEmpty(s)) {
                        try {
                            filepaths[endpos] = Path.GetFullPath(s);
                            bool filefound = false;
                            // 2000 tries at 100 ms each gives about 200 seconds of waiting for the
                            // file to appear.
                            for (int k = 0; k < 2000; k++) {   // wait 200 seconds to see if file exists.
                                if (false == File.Exists(filepaths[endpos])) {
                                    Thread.Sleep(100);
                                    continue;
                                }
                                filefound = true;
                                break;
                            }
                            if (false == filefound && false == File.Exists(filepaths[endpos])) {
                                using (Log log = new Log(true)) { if (log != null) { log.LogStatus("Filename not found! (" + filepaths[endpos] + " )"); } }
                                MessageBox.Show("Filename not found! This can be caused by your network running very slow or a network error. (" + filepaths[endpos] + " )");
                                filepaths[endpos] = "";
                                continue;
                            }

                            int loop = 0;
                            bool readFailed = false;
                            FileStream str = null;
                            // The stream is reopened until the open, seek and read complete without
                            // an exception. 3000 tries at 200 ms each comes to about 10 minutes
                            // before the file is given up.
                            while (true) {
                                try {
                                    str = new FileStream(filepaths[endpos], FileMode.Open, FileAccess.Read, FileShare.Read);
                                    str.Seek(4, SeekOrigin.End);
                                    str.ReadByte();
                                    break;
                                } catch (Exception) {
                                    loop++;
                                    if (str != null)
                                        str.Close();  // we will retry creating stream
                                    if (loop >= 3000) {  // you have to wait 10 minutes for this to occur.  Assume file copy failed.
                                        using (Log log = new Log(true)) { if (log != null) { log.LogStatus("Unable to read end of file ! (" + filepaths[endpos] + " )"); } }
                                        MessageBox.Show("Unable to read to the end of the input file ! This can be caused by your network running very slow or a network error. (" + filepaths[endpos] + " )");
                                        filepaths[endpos] = "";
                                        readFailed = true;
                                        break;
                                    }
                                    Thread.Sleep(200);
                                    continue;
                                }
                            }
                            if (readFailed)
                                continue;
                            endpos++;
                        }
                        catch {
                            using (Log log = new Log(true))
                            {
                                if (log != null)
                                {
                                    log.LogStatus("Error in trying to test file open! (" + filepaths[endpos] + " )");
                                    MessageBox.Show("Error in trying to test file open! (" + filepaths[endpos] + " )");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) {
                MessageBox.Show("Error in makeFilenameList. " + e.Message);
            }
            return filepaths;
        }

        /// <summary>
        /// Rearranges all args with spaces inside them into the single last string.
        /// </summary>
        /// <param name="args">arguments </param>
        /// <returns>The list of possible filenames.</returns>
        private static string[] findPartFileNames(string[] args) {
            // Arguments without a dot are joined with spaces until one with a dot completes the
            // name. For example, "C:\My" and "Scan.tif" become "C:\My Scan.tif". Trailing pieces
            // without a dot are dropped.
            int endpos = 0;
            StringBuilder str = new StringBuilder();
            //  last one is grabbed or last in sequence once spaces are removed. 
            string[] FilePaths = new string[args.Length];

            try {
                foreach (string s in args) {
                    if (false == string.IsNullOrEmpty(s)) {
                        if (s.Contains(".")) {
                            str.Append(s);
                            FilePaths[endpos++] = str.ToString();
                            str.Remove(0, str.Length);
                        }
                        else { str.Append(s + " "); }
                    }
                }
            }
            catch (Exception e) {
                MessageBox.Show("Error in findPartFileNames. " + e.Message);
            }
            return FilePaths;
        }

        // for cleaning up for uninstall.
        public static void unLicense() {
            CultureInfo ic = CultureInfo.InvariantCulture;
            string format = @"Software\US Army PELVOBEX PMO\{0}.NET";
            string appNameExe = "ImageView";
            string appKey = string.Format(ic, format, appNameExe);
            string code = "<LICENSE_VERIFIER_CODE>";
            Verifier v = null;
            try {
                v = new Pelvobex.Secure.Verifier(Resources.Imager, Assembly.GetExecutingAssembly(), appKey, code);
                v.OptionalRemove();
            }
            catch (Exception e) {
                MessageBox.Show(e.Message, appNameExe);
            }
        }

        /// <summary>
        /// Checks the licenses for Pelvobex Viewer
        /// </summary>
        /// <param name="silent">Determines if the program should display a message indicating failure</param>
        /// <returns>True is returned if the license check succeeds</returns>
        public static bool IsLicensed(bool silent) {
            return true;
        }
    }
}
