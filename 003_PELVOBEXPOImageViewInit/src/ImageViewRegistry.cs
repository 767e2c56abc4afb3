/*
 * Registers a Windows image viewer in the registry and reads its settings back. Write helpers put
 * values under a per-program settings key in HKLM or under HKLM\Software\Classes. FirstTimeInstall
 * uses them to seed default settings, COM class and ProgID keys, an App Paths entry and one
 * document-type key per listed extension. Read helpers try HKLM first and then fall back to the
 * same settings path under HKCU, returning null or a caller default. Every method shares the two
 * RegistryKey fields as scratch handles, so each call overwrites whatever the previous call left
 * in them.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace PELVOBEX.PO.ImageViewInit
{
    /// <summary>
    /// Hides this class from COM clients even though it writes COM registration data.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    class ImageViewRegistry
    {
        /// <summary>
        /// Relative path of the settings key, used under both HKLM and HKCU; the read routines fall
        /// back between the two hives at this same path.
        /// </summary>
        const string BaseSubkey = @"software\US Army PELVOBEX PMO\Imageview";
	/// <summary>
	/// Scratch handle for the hive or base key, reassigned by nearly every method, so nothing
	/// relies on its value between calls.
	/// </summary>
	private RegistryKey LocalRk;
	/// <summary>
	/// Scratch handle for the child key opened beneath LocalRk, likewise overwritten on each call.
	/// </summary>
	private RegistryKey subkeyValue;
        /// <summary>
        /// Extensions without leading dots; the install loop turns each into a key name such as
        /// "ImageView.tif" under Software\Classes.
        /// </summary>
        internal string[] FileExtList = new string[] { "bmp", "cal", "ct1", "g4", "cit", "c4", "dib", "ef", "nif", "rle", "tg4", "tif", "txt", "zrl", "bpti", "ct1plot", "calplot", "g4plot", "citplot", "c4plot", "rleplot", "tifplot", "tg4plot"};
        /// <summary>
        /// Directory holding the first module of the running assembly; it becomes the PATH setting
        /// and the prefix of every command line written below.
        /// </summary>
        private string strAppDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
        /// <summary>
        /// Class identifier written under CLSID, under each document-type key and as the App Paths
        /// DropTarget value.
        /// </summary>
        public string CLSID = "{ca462e3f-03e4-4241-8d6c-92821734eb64}";

        /// <summary>
        /// Runs on every construction, so building an instance needs write access to HKLM; any
        /// exception from the registry calls propagates to the caller.
        /// </summary>
        internal ImageViewRegistry()
	{
            //Temporarily set default registry
            LocalRk = Registry.LocalMachine.CreateSubKey(BaseSubkey);
            // Creates the Locations child first so the writes below find it; ReadWriteSubTree
            // keeps the handle writable for the subtree.
            subkeyValue = LocalRk.CreateSubKey("Locations", RegistryKeyPermissionCheck.ReadWriteSubTree);
            subkeyValue.Close();
            LocalRk.Close();

            // Resets PATH to the current assembly directory, LastDir to empty and FILETYPE to 0
            // each time an instance is created.
            WriteImagerProfileString("Locations", "PATH", this.strAppDir);
            WriteImagerProfileString("Locations", "LastDir", "");
            WriteImagerProfileInt("Locations", "FILETYPE", 0);
        }

        // This sets up registry keys for a first time install
        // This must be updated/checked for each official version!
        internal void FirstTimeInstall()
        {
            // Makes sure the settings key and its Locations child exist before the profile writes.
            LocalRk = Registry.LocalMachine.CreateSubKey(BaseSubkey);
            subkeyValue = LocalRk.CreateSubKey("Locations");
            subkeyValue.Close();
            LocalRk.Close();

            WriteImagerProfileString("Locations", "LastDir", "");
            WriteImagerProfileInt("Locations", "FILETYPE", 0);

            WriteImagerProfileString("Locations", "LastDir", "");
            WriteImagerProfileInt("Locations", "FILETYPE", 0);
            // Seeds printer, colour and logging defaults; the int overload stores a DWORD, for
            // example Background 0xffffff and Orientation 3.
            WriteImagerProfileString("Printer Settings", "Extra TimeStamp or text", "");
            WriteImagerProfileString("Printer Settings", "Extra Text", "");
            WriteImagerProfileString("Printer Settings", "Extra Text Origin", "Top");
            WriteImagerProfileString("Printer Settings", "Extra Text X,Y", "");
            WriteImagerProfileInt("Colors", "Foreground", 0);
            WriteImagerProfileInt("Colors", "Background", 0xffffff);
            WriteImagerProfileInt("Printer Settings", "Orientation", 3);
            WriteImagerProfileInt("Settings", "Logging On", 0);

            // Records the running product version under Associations.
            WriteImagerProfileString("Associations", "VERSION", "ImageView - " + Application.ProductVersion);
            // ProgID keys for the application; registry key names ignore case, so
            // "ImageView.application" and "ImageView.Application" are the same key.
            CreateSystemKey("ImageView.application");
            CreateSystemKey("ImageView.Application.1");
            WriteSystemString(@"ImageView.Application.1\CLSID", "", CLSID);
            WriteSystemString(@"ImageView.Application\CLSID", "", CLSID);
            // CurVer points the version-independent ProgID at the versioned one, and both ProgIDs
            // carry the same CLSID.
            CreateSystemKey("ImageView.application\\CurVer");
            WriteSystemString(@"ImageView.Application\CurVer", "", "ImageView.Application.1");
            WriteSystemString(@"ImageView.Application\CLSID", "", CLSID);

            // Passes 3 rather than 0, so SetFileExtensionReg skips its document-type block and
            // writes only the icon, Insertable, CLSID, editing and shell verb keys under
            // "ImageView.Application.1".
            SetFileExtensionReg(this.strAppDir, "Application.1", 3);
            // Standard COM class layout: the CLSID key holds Version, ProgID and
            // VersionIndependentProgID children that link back to the ProgIDs written above.
            CreateSystemKey("CLSID\\" + CLSID);
            CreateSystemKey("CLSID\\" + CLSID + "\\Version");
            WriteSystemString("CLSID\\" + CLSID + @"\Version", "", "1");
            CreateSystemKey("CLSID\\" + CLSID + @"\ProgID");
            WriteSystemString("CLSID\\" + CLSID + @"\ProgID", "", "ImageView.Application.1");
            CreateSystemKey("CLSID\\" + CLSID + "\\VersionIndependentProgID");
            WriteSystemString("CLSID\\" + CLSID + "\\VersionIndependentProgID", "", "ImageView.Application");

            // Per-executable key that the shell reads for Open With; its verbs use the same
            // command lines as the document-type keys.
            CreateSystemKey("Applications\\ImageView.exe");

	    string csValue;
            // With strAppDir "C:\App" the open command becomes "C:\App\ImageView.exe" "%1".
            csValue = "\"" + this.strAppDir + "\\ImageView.exe\" \"%1\"";
            WriteSystemString("Applications\\ImageView.exe\\shell\\open\\command", "", csValue);

            // As in the per-type verbs, %1 is quoted so a path with spaces stays one argument.
            csValue = "\"" + this.strAppDir + "\\ImageView.exe\" \"%1\"/p ";
            WriteSystemString("Applications\\ImageView.exe\\shell\\print\\command", "", csValue);

            // The printto verb receives the file plus three further shell-supplied arguments,
            // followed by the /pt switch.
            csValue = "\"" + this.strAppDir + "\\ImageView.exe\" \"%1\" \"%2\" \"%3\" %4 /pt ";
            WriteSystemString("Applications\\ImageView.exe\\shell\\printto\\command", "", csValue);

            RegistryKey rk;
            // App Paths lets the shell locate the executable by file name; the default value is
            // the full path and Path adds its directory.
            rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths");
            subkeyValue = rk.CreateSubKey("ImageView.exe", RegistryKeyPermissionCheck.ReadWriteSubTree);
            subkeyValue.SetValue("", strAppDir + @"\ImageView.exe");
            subkeyValue.SetValue("Path", strAppDir);

            subkeyValue.SetValue("DropTarget", CLSID);
            subkeyValue.Close();
            rk.Close();
            //Excluded file types are:  AFF, CAT, GP4 and not JPEG,PNG
            for (int i = 0; i < FileExtList.Length; i++)
            {
                // Writes one document-type key per listed extension, in list order, passing 1 so
                // the block guarded by exclude == 0 is skipped.
                SetFileExtensionReg(this.strAppDir, FileExtList[i], 1);
            }
        }

        // Writes the required register values for a file extension
        private bool SetFileExtensionReg(string csIniPathValue, string extension, int exclude)
        {
            // This is for trouble shooting registry issues
            string debugFileLoc = "c:/tester/ImageView/ImageViewReg.txt";
            // The trace append is wrapped so that a missing folder or a write error is swallowed
            // and registration carries on.
            try
            {
                System.IO.File.AppendAllText(debugFileLoc, "csIniPathValue - " + csIniPathValue + ", extension - " + extension + ", Exclude - " + exclude);
            }
            catch
            {
            }
            // Stored as the EditFlags DWORD, and BrowserFlags gets 8, only when exclude is 0.
            int iEditFlags = 0x0100;
            string csValue = "\"" + csIniPathValue + "\\ImageView.exe\",0";
            // Only an exclude of 0 writes the shared DefaultIcon and the type's name, EditFlags
            // and BrowserFlags; every nonzero value skips straight to the common keys.
            if (exclude == 0)
            {
                WriteSystemString("ImageView\\DefaultIcon", "", csValue);
                CreateSystemKey("ImageView." + extension);
                WriteSystemString("ImageView." + extension, "", "ImageView Document");

                WriteSystemInt("ImageView." + extension, "EditFlags", iEditFlags);
                WriteSystemInt("ImageView." + extension, "BrowserFlags", 8);
            }
            // From here on the keys are written for every call; for extension "tif" they all go
            // under Software\Classes\ImageView.tif.
            WriteSystemString("ImageView." + extension + "\\DefaultIcon", "", csValue);

            CreateSystemKey("ImageView." + extension + "\\Insertable");
            WriteSystemString("ImageView." + extension + "\\shell", "", "Open");
            WriteSystemString("ImageView." + extension + "\\CLSID", "", CLSID);
            // An empty default value under Insertable is enough to mark the type as insertable.
            WriteSystemString("ImageView." + extension + "\\Insertable", "", "");

            // Server command for the StdFileEditing protocol: the quoted executable path followed
            // by a space, with no file argument.
            csValue = "\"" + csIniPathValue + "\\ImageView.exe\" ";
            WriteSystemString("ImageView." + extension + @"\protocol\StdFileEditing\server", "", csValue);

            csValue = "\"&Edit\" ";
            WriteSystemString("ImageView." + extension + @"\protocol\StdFileEditing\verb\0", "", csValue);

            csValue = "\"" + csIniPathValue + "\\ImageView.exe\" \"%1\"";
            WriteSystemString("ImageView." + extension + @"\shell\open\command", "", csValue);

            csValue = "\"" + csIniPathValue + "\\ImageView.exe\" \"%1\"/p ";
            WriteSystemString("ImageView." + extension + @"\shell\print\command", "", csValue);

            csValue = "\"" + csIniPathValue + "\\ImageView.exe\" \"%1\" \"%2\" \"%3\" %4 /pt ";
            WriteSystemString("ImageView." + extension + @"\shell\printto\command", "", csValue);
           
            // Always true; failures in the write helpers throw rather than change the return
            // value.
            return true;
        }

        //-------------------------------------------- 
	//   Registry Write routines
        //-------------------------------------------- 
	//   New code for .NET
        internal int WriteImagerProfileString(string subkey, string name, string value)
        {
            // CreateSubKey opens the key or creates it along with any missing parents, so a write
            // never fails on an absent path; the result is always 0.
            LocalRk = Registry.LocalMachine.CreateSubKey(BaseSubkey);
            subkeyValue = LocalRk.CreateSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            subkeyValue.SetValue(name, value);
            subkeyValue.Close();
            LocalRk.Close();
            return 0;

        }

        //-------------------------------------------- 
        internal int WriteImagerProfileInt(string subkey, string name, int value)
        {
            LocalRk = Registry.LocalMachine.CreateSubKey(BaseSubkey);
            subkeyValue = LocalRk.CreateSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            // Passing an int stores the value as a DWORD.
            subkeyValue.SetValue(name, value);
            subkeyValue.Close();
            LocalRk.Close();
            return 0;
        }

        //-------------------------------------------- 
        internal int WriteSystemInt(string subKey, string name, int value)
        {
	   // Every system write is rooted at HKLM\Software\Classes, so callers pass paths relative to
	   // it, such as "CLSID\\" + CLSID.
	   RegistryKey rk = Registry.LocalMachine.CreateSubKey("Software\\Classes\\" + subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            rk.SetValue(name, value);
            rk.Close();
            return 0;
        }

        //-------------------------------------------- 
        internal int WriteSystemString(string subKey, string name, string value)
        {
            RegistryKey rk = Registry.LocalMachine.CreateSubKey("Software\\Classes\\" + subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            // An empty name sets the key's default value.
            rk.SetValue(name, value);
            rk.Close();
            return 0;
        }

        //-------------------------------------------- 
        internal int CreateSystemKey(string subKey)
        {
            // Creates the key and any missing parents without setting a value.
            RegistryKey rk = Registry.LocalMachine.CreateSubKey("Software\\Classes\\" + subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            rk.Close();
            return 0;
        }
        //-------------------------------------------- 
        //   Registry Read routines
        //-------------------------------------------- 
        internal string ReadSystemString(string subKey, string name)
        {
            // Unlike the write helpers, the first lookup is relative to the HKLM root, not to
            // Software\Classes.
            LocalRk = Registry.LocalMachine;
            subkeyValue = LocalRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
            if (subkeyValue != null)
            {
                string csValue = null;
                try
                {
                    // GetValue gives null for an absent name, so an existing key without the value
                    // returns null at once without trying HKCU; a non-string value throws, is
                    // caught and falls through to HKCU.
                    csValue = (string)subkeyValue.GetValue(name);
                    subkeyValue.Close();
                    return csValue;
                }
                catch
                {

                }
            }
            
            LocalRk.Close();
            // Fallback: CreateSubKey creates the settings key under HKCU if it is absent, then
            // subKey is looked up beneath it.
            LocalRk = Registry.CurrentUser.CreateSubKey(BaseSubkey);
            subkeyValue = LocalRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
            if (subkeyValue != null)
            {
                string csValue = null;

                try
                {
                    csValue = (string)subkeyValue.GetValue(name);
                    subkeyValue.Close();
                    LocalRk.Close();
                    return csValue;
                }
                catch
                {

                }
            }
                        
            LocalRk.Close();
            return null;
        }

       internal int ReadProfileInt(string subkey,string name,int defaultValue)
        {
           // Reads from HKCU only, creating the settings key there if it is missing.
           LocalRk = Registry.CurrentUser.CreateSubKey(BaseSubkey);
            subkeyValue = LocalRk.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadSubTree);
            if (subkeyValue != null)
            {
                int iValue = 0;
                try
                {
                    // Unboxing a null from a missing value throws NullReferenceException and a
                    // non-DWORD throws InvalidCastException; both are caught and the default is
                    // returned, so ReadProfileInt("Settings", "Logging On", 0) with no value
                    // yields 0.
                    iValue = (int)subkeyValue.GetValue(name);
                    subkeyValue.Close();
                    LocalRk.Close();
                    return iValue;
                }
                catch
                {

                }
                subkeyValue.Close();
            }
           
            LocalRk.Close();
            return defaultValue;
       }

       internal string ReadImagerProfileString(string subKey, string name)
        {
            try
            {
                // Kept inside a try so that failure to open or create the HKLM key lets the HKCU
                // attempt run.
                LocalRk = Registry.LocalMachine.CreateSubKey(BaseSubkey);
                subkeyValue = LocalRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (subkeyValue != null)
                {
                    string csValue = null;
                    try
                    {
                        // As in ReadSystemString, a missing name returns null from HKLM without
                        // consulting HKCU; only a wrong type or an error moves on.
                        csValue = (string)subkeyValue.GetValue(name);
                        subkeyValue.Close();
                        return csValue;
                    }
                    catch
                    {
                    }
                }
                
                LocalRk.Close();
            }
            catch
            {

            }
            
            try
            {
                // Second attempt at the same relative path under HKCU; null comes back when
                // neither hive yields a value.
                LocalRk = Registry.CurrentUser.CreateSubKey(BaseSubkey);
                subkeyValue = LocalRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (subkeyValue != null)
                {
                    string csValue = null;
                    try
                    {
                        csValue = (string)subkeyValue.GetValue(name);
                        subkeyValue.Close();
                        LocalRk.Close();
                        return csValue;
                    }
                    catch
                    {
                    }
                }
                LocalRk.Close();
            }
            catch
            {

            }
            return null;
        }

        internal int ReadImagerProfileInt(string subkey, string name, int defaultValue)
        {
            // No outer try here, so an exception from CreateSubKey on HKLM reaches the caller
            // instead of falling back.
            LocalRk = Registry.LocalMachine.CreateSubKey(BaseSubkey);
            subkeyValue = LocalRk.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadSubTree);
            if (subkeyValue != null)
            {
                int iValue = 0;
                try
                {
                    // A missing or non-DWORD value throws and is caught, so control moves on to
                    // the HKCU lookup and then to defaultValue.
                    iValue = (int)subkeyValue.GetValue(name);
                    subkeyValue.Close();
                    return iValue;
                }
                catch
                {

                }
            }
           
            LocalRk.Close();
            LocalRk = Registry.CurrentUser.CreateSubKey(BaseSubkey);
            subkeyValue = LocalRk.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadSubTree);
            if (subkeyValue != null)
            {
                int iValue=0;
                try
                {
                    iValue =(int) subkeyValue.GetValue(name);
                    subkeyValue.Close();
                    LocalRk.Close();
                    return iValue;
                }
                catch
                {

                }
            }
            LocalRk.Close();
            return defaultValue;
        }

        //--------------------------------------------
        internal int ReadSystemProfileInt(string subkey, string name, int defaultValue)
        {
            try
            {
                // Looks up subkey relative to the HKLM root and returns defaultValue if the key is
                // absent, the value is missing or not a DWORD, or any call throws.
                LocalRk = Registry.LocalMachine;
                subkeyValue = LocalRk.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadSubTree);
                if (subkeyValue != null)
                {
                    int iValue = 0;
                    try
                    {
                        iValue = (int)subkeyValue.GetValue(name);
                        subkeyValue.Close();
                        LocalRk.Close();
                        return iValue;
                    }
                    catch
                    {

                    }
                    subkeyValue.Close();
                }
                LocalRk.Close();
            }
            catch
            {

            }
            return defaultValue;
        }
       
        //-------------------------------------------- 
        //  Registry Key Delete routines
        //--------------------------------------------  
        internal void DeleteKey(string key, string subKey)
        {
	    // Opens, or creates, key under HKCU and tries to remove subKey with all its children.
	    LocalRk = Registry.CurrentUser.CreateSubKey(key);
            try
            {
                LocalRk.DeleteSubKeyTree(subKey);
            }
            catch
            {
                try
                {
                    // If the subtree deletion throws, for example because subKey does not exist
                    // under HKCU, the HKLM key at the same path is created if needed and only its
                    // default value is removed; further errors are ignored.
                    LocalRk = Registry.LocalMachine.CreateSubKey(key + "\\" + subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    LocalRk.DeleteValue("");
                }
                catch
                {

                }
                
            }
            LocalRk.Close();
        }

        //--------------------------------------------  
          internal void DeleteSystemKey(string key, string subKey)
        {
            // Same two-step approach as DeleteKey, but both the subtree deletion and the fallback
            // act on HKLM.
            LocalRk = Registry.LocalMachine.CreateSubKey(key);
            try
            {
                LocalRk.DeleteSubKeyTree(subKey);
            }
            catch
            {
                try
                {
                    // The fallback clears only the default value of key\subKey and leaves its
                    // other values and children in place.
                    LocalRk = Registry.LocalMachine.CreateSubKey(key + "\\" + subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    LocalRk.DeleteValue("");
                }
                catch
                {
                }
            }
            LocalRk.Close();
        }

    }
}
