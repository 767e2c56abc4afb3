/*
 * Stores and retrieves the image viewer's settings as registry values under one base key. It picks
 * between the machine hive and the current user's hive according to whether the process runs as an
 * administrator. Writes from an administrator go under HKEY_LOCAL_MACHINE and all others under
 * HKEY_CURRENT_USER. Reads search both hives in turn, and a flag decides which hive comes first.
 * Further methods create keys and set values under Software\Classes, and delete values, subkeys or
 * subkey trees in both hives. Most methods keep their open keys in three shared fields and turn
 * the listed registry exceptions into log lines. The constructor must run first, because it fixes
 * the administrator flag and creates the log that the catch blocks write to.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Principal;



namespace Pelvobex.Imager
{
/// <summary>
/// Each instance owns a log, which Dispose releases; registry keys are opened inside each call and
/// are not released by Dispose.
/// </summary>
internal class ImageViewRegistry : IDisposable
{
   // Image Viewer Registry Information
    private static readonly string BaseSubkey = "software\\US Army PELVOBEX PMO\\Imageview";

    // Admins get global settings
    private readonly bool isAdmin;
    /// <summary>
    /// Exposes the flag computed once in the constructor. It is readonly, so every hive choice an
    /// instance makes stays the same for that instance's lifetime.
    /// </summary>
    public bool IsAdmin
    {
        get { return isAdmin; }
    }

    /// <summary>
    /// Scratch handle for whichever base key the current call opened. It holds the
    /// HKEY_LOCAL_MACHINE key in some methods and the HKEY_CURRENT_USER key in others, and each
    /// call overwrites it.
    /// </summary>
    private RegistryKey LocalRk;
    /// <summary>
    /// Second scratch handle, used the same way; depending on the method it also holds a key from
    /// either hive.
    /// </summary>
    private RegistryKey MachineRk;
    /// <summary>
    /// Handle to the section subkey below the base key that a call reads or writes. Each call
    /// reassigns it before use, so it carries no meaning between calls.
    /// </summary>
    private Microsoft.Win32.RegistryKey subkeyValue ;
    /// <summary>
    /// Receives the status lines written by the catch blocks; it is created in the constructor and
    /// released by Dispose.
    /// </summary>
    private readonly Log log;

    internal ImageViewRegistry()
    {
        // Computed before anything else, because every write, create and delete method branches on
        // this flag.
        isAdmin = IsUserAdministrator();
        // The log must exist before the settings read on the next line, because that read's catch
        // blocks write to it.
        log = new Log(false);
        // With localFirst false the read tries HKEY_LOCAL_MACHINE before HKEY_CURRENT_USER, so a
        // machine-wide value wins. Logging is turned on only when the stored value is exactly 1; a
        // missing value gives the default 0 and leaves it off.
        log.CallLog = ReadProfileInt("Settings", "Logging On", 0, false) == 1;
    }

    /// <summary>
    /// Static, so it can run without an instance. Any exception while querying the Windows identity
    /// yields false, which sends callers down the per-user paths.
    /// </summary>
    internal static bool IsUserAdministrator()
    {
        bool isAdmin;

        try
        {
            WindowsIdentity user = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(user);
            // Checks membership in the built-in Administrators group as seen through the current
            // token. Under User Account Control, a process that is not elevated usually gets false
            // here.
            isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        catch
        {
            isAdmin = false;
        }

        return isAdmin;
    }

    /// <summary>
    /// Writes a string value in the specified key or changes it if it exists.
    /// If the dataName doesn't exist the dataName will be created.
    /// </summary>
    /// <param name="subKey">subkey where the string is stored</param>
    /// <param name="name">name of the value</param>
    /// <param name="value">the value</param>
    /// <returns>status : 0 success.</returns>
    internal int WriteImagerProfileString(string subKey, string name, string value)
    {
        // Non-administrators are redirected to the per-user write, so the code below only touches
        // HKEY_LOCAL_MACHINE when the role check passed.
        if (!isAdmin)
            return WriteLocalProfileString(subKey, name, value);

        // Creates the base key if it is absent. This call sits outside the try, so an exception it
        // raises reaches the caller instead of being logged.
        LocalRk = Registry.LocalMachine.CreateSubKey(BaseSubkey);

        try
        {
            // Creates any missing section levels with write access, so writing a setting under a
            // new section needs no separate create step.
            subkeyValue = LocalRk.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            // SetValue with a string stores a string-typed value, which ReadProfileString later
            // casts back with (string).
            subkeyValue.SetValue(name, value);
            subkeyValue.Close();
        }
        // Ignore Registry write errors
        catch (ArgumentNullException)
        {
            log.LogStatus("reg:null Argument in WriteImagerProfileString");
        }
        catch (ArgumentException)
        {
            log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
        }
        catch (ObjectDisposedException)
        {
            log.LogStatus("reg:The RegistryKey is closed :" + subKey);
        }
        catch (UnauthorizedAccessException)
        {
            log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
        }
        catch (System.Security.SecurityException)
        {
            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " +subKey);
        }
        catch (NullReferenceException)
        {
            // closed or not open.
        }
        finally
        {
            // Closing the base key here covers both the success path and every logged failure.
            if (LocalRk != null)
                LocalRk.Close();
        }
        // The result is 0 whether or not the write succeeded, so a caller cannot learn from it
        // that a setting was lost; failures show only in the log.
        return 0;
    }

    internal int WriteImagerProfileInt(string subKey, string name, int value)
    {
        // WriteProfileInt sends administrators back here, and this method sends everyone else to
        // WriteProfileInt. Because the flag is readonly, each call delegates at most once and the
        // two never bounce back and forth.
        if (!isAdmin)
            return WriteProfileInt(subKey, name, value);

        // As in the string writer, the base key is created outside the try, so a failure here
        // propagates.
        MachineRk = Registry.LocalMachine.CreateSubKey(BaseSubkey);

        try
        {
            subkeyValue = MachineRk.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            // SetValue with an int stores a DWORD value, which the integer readers unbox with
            // (int).
            subkeyValue.SetValue(name, value);
            subkeyValue.Close();
        }
        // Ignore Registry write errors
        catch (ArgumentNullException)
        {
            log.LogStatus("reg:null Argument in WriteImagerProfileString");
        }
        catch (ArgumentException)
        {
            log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
        }
        catch (ObjectDisposedException)
        {
            log.LogStatus("reg:The RegistryKey is closed :" + subKey);
        }
        catch (UnauthorizedAccessException)
        {
            log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
        }
        catch (System.Security.SecurityException)
        {
            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " +subKey);
        }
        catch (NullReferenceException)
        {
            // closed or not open.
        }
        finally
        {
            // This finally closes the section handle as well as the base key, whichever step
            // failed.
            if (subkeyValue != null)
                subkeyValue.Close();
            if (MachineRk != null)
                MachineRk.Close();
        }

        // Returns 0 on every path that does not throw.
        return 0;
    }

    
    /// <summary>
    /// Routes by role: administrators write under HKEY_LOCAL_MACHINE, others under
    /// HKEY_CURRENT_USER. For example, the same call with section "Position" lands in the machine
    /// hive for an administrator and in the user hive otherwise.
    /// </summary>
    internal int WriteProfileString(string subKey, string name, string value)
    {
        if (isAdmin)
            return WriteImagerProfileString(subKey, name, value);
        return WriteLocalProfileString(subKey, name, value);
    }

    /// <summary>
    /// Always writes to HKEY_CURRENT_USER, whatever the role, so an administrator can use it to
    /// store a value only for their own account.
    /// </summary>
    internal int WriteLocalProfileString(string subKey, string name, string value)
    {
        // The base key is created in the using header, outside the try, so failures there are not
        // logged. The using disposes the key after the block, including when a listed exception
        // was logged.
        using (LocalRk = Registry.CurrentUser.CreateSubKey(BaseSubkey))
        {
            try
            {
                subkeyValue = LocalRk.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                subkeyValue.SetValue(name, value);
                subkeyValue.Close();
            }
                // Ignore Registry write errors
            catch (ArgumentNullException)
            {
                log.LogStatus("reg:null Argument in WriteImagerProfileString");
            }
            catch (ArgumentException)
            {
                log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
            }
            catch (ObjectDisposedException)
            {
                log.LogStatus("reg:The RegistryKey is closed :" + subKey);
            }
            catch (UnauthorizedAccessException)
            {
                log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
            }
            catch (System.Security.SecurityException)
            {
                log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
            }
            catch (NullReferenceException)
            {
                // closed or not open.
            }
            finally
            {
                // Closes the section handle here as well, because SetValue may have thrown before
                // the close inside the try ran.
                if (subkeyValue != null)
                    subkeyValue.Close();
            }
        }
        // Returns 0 on every path that does not throw.
        return 0;
    }
    /// <summary>
    /// Unlike WriteLocalProfileInt, this method honours the role. Administrators go to
    /// WriteImagerProfileInt, and only the rest reach the HKEY_CURRENT_USER write below.
    /// </summary>
    internal int WriteProfileInt(string subKey, string name, int value)
    {
        if (isAdmin)
            return WriteImagerProfileInt(subKey, name, value);

        // As in the string version, creating the user-hive base key happens outside the try.
        using (LocalRk = Registry.CurrentUser.CreateSubKey(BaseSubkey))
        {
            try
            {
                subkeyValue = LocalRk.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                subkeyValue.SetValue(name, value);
                subkeyValue.Close();
            }
                // Ignore Registry write errors
            catch (ArgumentNullException)
            {
                log.LogStatus("reg:null Argument in WriteImagerProfileString");
            }
            catch (ArgumentException)
            {
                log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
            }
            catch (ObjectDisposedException)
            {
                log.LogStatus("reg:The RegistryKey is closed :" + subKey);
            }
            catch (UnauthorizedAccessException)
            {
                log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
            }
            catch (System.Security.SecurityException)
            {
                log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
            }
            catch (NullReferenceException)
            {
                // closed or not open.
            }
            finally
            {
                if (subkeyValue != null) 
                    subkeyValue.Close();
            }
        }
        // Returns 0 on every path that does not throw.
        return 0;
    }

    /// <summary>
    /// Per-user integer write with no role check; it is the integer counterpart of
    /// WriteLocalProfileString.
    /// </summary>
    internal int WriteLocalProfileInt(string subKey, string name, int value)
    {
        using (LocalRk = Registry.CurrentUser.CreateSubKey(BaseSubkey))
        {
            try
            {
                subkeyValue = LocalRk.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                subkeyValue.SetValue(name, value);
                subkeyValue.Close();
            }
                // Ignore Registry write errors
            catch (ArgumentNullException)
            {
                log.LogStatus("reg:null Argument in WriteImagerProfileString");
            }
            catch (ArgumentException)
            {
                log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
            }
            catch (ObjectDisposedException)
            {
                log.LogStatus("reg:The RegistryKey is closed :" + subKey);
            }
            catch (UnauthorizedAccessException)
            {
                log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
            }
            catch (System.Security.SecurityException)
            {
                log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
            }
            catch (NullReferenceException)
            {
                // closed or not open.
            }
            finally
            {
                if (subkeyValue != null)
                    subkeyValue.Close();
            }
        }
        // Returns 0 on every path that does not throw.
        return 0;
    }

    /// <summary>
    /// Sets A string in the Classes Root folder.
    /// Can be used to associate file extensions
    /// </summary>
    /// <param name="subKey">Folder to hold the string</param>
    /// <param name="name">Tag of the string</param>
    /// <param name="value">String to Set</param>
    /// <returns></returns>
    internal int WriteUserSystemString(string subKey, string name, string value)
    {
        // Administrators get the machine-wide Classes branch. Windows presents
        // HKEY_CURRENT_USER\Software\Classes merged with HKEY_LOCAL_MACHINE\Software\Classes as
        // HKEY_CLASSES_ROOT, so either write shows up there.
        if (isAdmin)
            return WriteAdminSystemString(subKey, name, value);

        // subKey is appended below Software\Classes, so passing ".xyz" creates
        // HKEY_CURRENT_USER\Software\Classes\.xyz. The key is created in the using header, outside
        // the try.
        using (RegistryKey classesKey = Registry.CurrentUser.CreateSubKey("Software\\Classes\\" + subKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
        {
            try
            {
                classesKey.SetValue(name, value);
            }
                // Ignore Registry write errors
            catch (ArgumentNullException)
            {
                log.LogStatus("reg:null Argument in WriteImagerProfileString");
            }
            catch (ArgumentException)
            {
                log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
            }
            catch (ObjectDisposedException)
            {
                log.LogStatus("reg:The RegistryKey is closed :" + subKey);
            }
            catch (UnauthorizedAccessException)
            {
                log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
            }
            catch (System.Security.SecurityException)
            {
                log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
            }
            catch (NullReferenceException)
            {
                // closed or not open.
            }
            finally
            {
                // This explicit close runs first in the finally; the using then disposes the same
                // key.
                if (classesKey != null)
                    classesKey.Close();
            }
        }
        return 0;
    }

    /// <summary>
    /// The whole create-and-set sequence sits inside the try, so a failure to create the machine
    /// key is logged rather than thrown when it is one of the listed types. This method has no role
    /// check of its own. A caller without write rights to that hive gets an
    /// UnauthorizedAccessException from CreateSubKey, and that exception is logged.
    /// </summary>
    internal int WriteAdminSystemString(string subKey, string name, string value)
    {
        try
        {
            using (RegistryKey classesKey = Registry.LocalMachine.CreateSubKey("Software\\Classes\\" + subKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                classesKey.SetValue(name, value);
            }
        }
            // Ignore Registry write errors
        catch (ArgumentNullException)
        {
            log.LogStatus("reg:null Argument in WriteImagerProfileString");
        }
        catch (ArgumentException)
        {
            log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
        }
        catch (ObjectDisposedException)
        {
            log.LogStatus("reg:The RegistryKey is closed :" + subKey);
        }
        catch (UnauthorizedAccessException)
        {
            log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
        }
        catch (System.Security.SecurityException)
        {
            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
        }
        catch (NullReferenceException)
        {
            // closed or not open.
        }
        // Returns 0 whether or not the value was written.
        return 0;
    }

    /// <summary>
    /// Ensures a Classes subkey exists in the hive that matches the role. The key is created and
    /// closed at once because only its existence matters, and no exception here is caught.
    /// </summary>
    internal void CreateSystemKey(string subKey)
    {
        if (isAdmin)
            CreateAdminSystemKey(subKey);
        else
            Registry.CurrentUser.CreateSubKey("Software\\Classes\\" + subKey,
                                              RegistryKeyPermissionCheck.ReadWriteSubTree).Close();
    }

    /// <summary>
    /// Static and blind to the role: it always targets HKEY_LOCAL_MACHINE and lets any exception
    /// propagate.
    /// </summary>
    internal static int CreateAdminSystemKey(string subKey)
    {
            Registry.LocalMachine.CreateSubKey("Software\\Classes\\" + subKey,
                                               RegistryKeyPermissionCheck.ReadWriteSubTree).Close();
        return 0;
    }

    /// <summary>
    /// Saves the form's bounds as four integers under the "Position" section. WriteProfileInt picks
    /// the hive by role, so an administrator's save becomes the machine-wide value.
    /// </summary>
    internal void SaveSize(Form frm)
    {
        WriteProfileInt("Position", "Height", frm.Height);
        WriteProfileInt("Position", "Width", frm.Width);
        WriteProfileInt("Position", "Left", frm.Location.X);
        WriteProfileInt("Position", "Top", frm.Location.Y);
    }
    /// <summary>
    /// Restores the saved bounds, reading the user hive first so that a user's own save overrides
    /// the machine value. For example, with Height 700 under the user hive and 800 under the
    /// machine hive, the form gets 700; with neither, it gets the default 600.
    /// </summary>
    internal void SetSize(Form frm)
    {
        frm.Height = ReadProfileInt("Position", "Height", 600, true);
        frm.Width = ReadProfileInt("Position", "Width", 900, true);
        // The defaults place a form that has no saved position 40 pixels from the left and top.
        frm.Left = ReadProfileInt("Position", "Left", 40, true);
        frm.Top = ReadProfileInt("Position", "Top", 40, true);
    }

    /// <summary>
    /// Reads the specified value.
    /// 
    /// It will read from the current user first if localFirst is set,
    /// otherwise it will read from the local machine first
    /// </summary>
    /// <param name="subKey">key for subdirectory</param>
    /// <param name="name">appkey for value </param>
    /// <param name="localFirst">return from the local directory if exists</param>
    /// <returns></returns>
    internal string ReadProfileString(string subKey, string name, bool localFirst)
    {
        // With localFirst true, the user hive is searched first and a non-null value is returned
        // at once; a null falls through to the machine hive.
        if (localFirst)
        {
            // MachineRk holds the user hive here. OpenSubKey returns null when the base key is
            // missing, and the next check skips the hive in that case.
            using (MachineRk = Registry.CurrentUser.OpenSubKey(BaseSubkey))
            {
                if (MachineRk != null)
                {
                    // Opened read-only, so reading never creates keys; a missing section yields
                    // null and the hive is skipped.
                    subkeyValue = MachineRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                    if (subkeyValue != null)
                    {
                        try
                        {
                            // GetValue returns null for a missing value, and the cast to string
                            // leaves it null, so a missing value is not an exception here.
                            string t = (string) subkeyValue.GetValue(name);
                            subkeyValue.Close();
                            // Both handles are closed before the return; the finally and the using
                            // then run again on the same handles.
                            MachineRk.Close();
                            if (t != null)
                                return t;
                        }
                        catch (IOException)
                        {
                            log.LogStatus("reg:A system error occurred. " + subKey);
                            subkeyValue.Close();
                        }
                        catch (ArgumentNullException)
                        {
                            log.LogStatus("reg:null Argument in WriteImagerProfileString");
                        }
                        catch (ArgumentException)
                        {
                            log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                        }
                        catch (System.Security.SecurityException)
                        {
                            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                        }
                        catch (NullReferenceException)
                        {
                            // closed or not open.
                        }
                        finally
                        {
                            if (subkeyValue != null) 
                                subkeyValue.Close();
                        }
                    }
                    MachineRk.Close();
                }
            }
        }

        // The machine hive is read in every call. It is the fallback after the user hive when
        // localFirst is true, and the first source when localFirst is false.
        using (LocalRk = Registry.LocalMachine.OpenSubKey(BaseSubkey)) 
        {
            if (LocalRk != null)
            {
                subkeyValue = LocalRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (subkeyValue != null)
                {
                    try
                    {
                        string t = (string)subkeyValue.GetValue(name);
                        subkeyValue.Close();
                        // A null value here falls through, so with localFirst false the user hive
                        // is read next.
                        if (t != null)
                            return t;
                    }
                    catch (ArgumentException)
                    {
                        log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                    }
                    catch (System.Security.SecurityException)
                    {
                        log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                    }
                    catch (IOException)
                    {
                        log.LogStatus("reg:A system error occurred. " + subKey);
                        subkeyValue.Close();
                    }
                    catch (NullReferenceException)
                    {
                        // closed or not open.
                    }
                    finally
                    {
                        if (subkeyValue != null)
                            subkeyValue.Close();
                    }
                }
                LocalRk.Close();
            }
        }

        // Only with localFirst false is the user hive searched last, and here its result is
        // returned even when it is null.
        if (!localFirst)
        {
            using (MachineRk = Registry.CurrentUser.OpenSubKey(BaseSubkey))
            {
                if (MachineRk != null)
                {
                    subkeyValue = MachineRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                    if (subkeyValue != null)
                    {
                        try
                        {
                            string t = (string) subkeyValue.GetValue(name);
                            subkeyValue.Close();
                            MachineRk.Close();
                            // Example: with localFirst false, a value absent from the machine hive
                            // but present in the user hive is returned from this line.
                            return t;
                        }
                        catch (ArgumentException)
                        {
                            log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                        }
                        catch (System.Security.SecurityException)
                        {
                            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                        }
                        catch (IOException)
                        {
                            log.LogStatus("reg:A system error occurred. " + subKey);
                            subkeyValue.Close();
                        }
                        catch (NullReferenceException)
                        {
                            // closed or not open.
                        }
                        finally
                        {
                            if (subkeyValue != null)
                                subkeyValue.Close();
                        }
                    }
                    MachineRk.Close();
                }
            }
        }
        // Reached when every searched hive lacks the base key or the section, or when both lookups
        // returned null with localFirst true.
        return null;
    }

    /// <summary>
    /// Reads only from HKEY_CURRENT_USER, ignoring the role and the machine hive; it returns null
    /// when the base key, the section or the value is missing.
    /// </summary>
    internal string ReadLocalProfileString(string subKey, string name)
    {
        using (MachineRk = Registry.CurrentUser.OpenSubKey(BaseSubkey))
        {
            if (MachineRk != null)
            {
                subkeyValue = MachineRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (subkeyValue != null)
                {
                    try
                    {
                        string t = (string) subkeyValue.GetValue(name);
                        subkeyValue.Close();
                        MachineRk.Close();
                        return t;
                    }
                    catch (IOException)
                    {
                        log.LogStatus("reg:A system error occurred. " + subKey);
                        subkeyValue.Close();
                    }
                    catch (ArgumentNullException)
                    {
                        log.LogStatus("reg:null Argument in WriteImagerProfileString");
                    }
                    catch (ArgumentException)
                    {
                        log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                    }
                    catch (System.Security.SecurityException)
                    {
                        log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                    }
                    catch (NullReferenceException)
                    {
                        // closed or not open.
                    }
                    finally
                    {
                        if (subkeyValue != null)
                            subkeyValue.Close();
                    }
                }
                MachineRk.Close();
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same search order as the four-argument overload, but also reports where the value
    /// came from through CurrentUser. It is set to 1 for the user hive and 2 for the machine hive,
    /// and keeps the caller's value when the default is returned.
    /// </summary>
    internal int ReadProfileInt(string subKey, string name, int defaultValue, ref int CurrentUser, bool localFirst)
    {
        int retVal = 0;
        if (localFirst)
        {
            using (LocalRk = Registry.CurrentUser.OpenSubKey(BaseSubkey))
            {
                if (LocalRk != null)
                {
                    subkeyValue = LocalRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                    if (subkeyValue != null)
                    {
                        try
                        {
                            // A missing value makes GetValue return null, and unboxing null to int
                            // throws NullReferenceException. The matching catch swallows it, so
                            // the search moves on to the next hive.
                            retVal = (int) subkeyValue.GetValue(name);
                            // Set only after the unboxing succeeded, so a failed read never marks
                            // the user hive as the source.
                            CurrentUser = 1;
                            subkeyValue.Close();
                            LocalRk.Close();
                            return retVal;
                        }
                        catch (ArgumentException)
                        {
                            log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                        }
                        catch (System.Security.SecurityException)
                        {
                            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                        }
                        catch (IOException)
                        {
                            log.LogStatus("reg:A system error occurred. " + subKey);
                            subkeyValue.Close();
                        }
                        catch (NullReferenceException)
                        {
                            // closed or not open.
                        }
                        finally
                        {
                            if (subkeyValue != null)
                                subkeyValue.Close();
                        }
                    }
                    LocalRk.Close();
                }
            }
        }

        // The machine hive is read whatever localFirst is; when localFirst is true it is the
        // fallback after the user hive.
        using (MachineRk = Registry.LocalMachine.OpenSubKey(BaseSubkey))
        {
            if (MachineRk != null)
            {
                subkeyValue = MachineRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (subkeyValue != null)
                {
                    try
                    {
                        retVal = (int) subkeyValue.GetValue(name);
                        subkeyValue.Close();
                        MachineRk.Close();
                        // Set after both handles are closed; any exception before this line leaves
                        // CurrentUser unchanged.
                        CurrentUser = 2;
                        return retVal;
                    }
                    catch (ArgumentNullException)
                    {
                        log.LogStatus("name is null : ");
                    }
                    catch (ArgumentException)
                    {
                        log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                    }
                    catch (System.Security.SecurityException)
                    {
                        log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                    }
                    catch (IOException)
                    {
                        log.LogStatus("reg:A system error occurred. " + subKey);
                        subkeyValue.Close();
                    }
                    catch (ObjectDisposedException)
                    {
                        log.LogStatus("reg:The RegistryKey that contains the specified value is closed  : " + subKey);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        log.LogStatus("Reg:The user does not have the necessary registry rights : " + subKey);
                    }
                    catch (NullReferenceException)
                    {
                        // closed or not open.
                    }
                    finally
                    {
                        if (subkeyValue != null)
                            subkeyValue.Close();
                    }
                }
                MachineRk.Close();
            }
        }

        // Example: with localFirst false, machine value 5 and user value 7, the machine read above
        // already returned 5 with CurrentUser 2, so this block runs only when the machine hive had
        // no usable value.
        if (!localFirst)
        {
            using (LocalRk = Registry.CurrentUser.OpenSubKey(BaseSubkey))
            {
                if (LocalRk != null)
                {
                    subkeyValue = LocalRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                    if (subkeyValue != null)
                    {
                        try
                        {
                            retVal = (int) subkeyValue.GetValue(name);
                            CurrentUser = 1;
                            subkeyValue.Close();
                            LocalRk.Close();


                            return retVal;
                        }
                        catch (ArgumentException)
                        {
                            log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                        }
                        catch (System.Security.SecurityException)
                        {
                            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                        }
                        catch (IOException)
                        {
                            log.LogStatus("reg:A system error occurred. " + subKey);
                            subkeyValue.Close();
                        }
                        catch (NullReferenceException)
                        {
                            // closed or not open.
                        }
                        finally
                        {
                            if (subkeyValue != null)
                                subkeyValue.Close();
                        }
                    }
                    LocalRk.Close();
                }
            }
        }
        // Reached when no searched hive produced an int.
        return defaultValue;
    }

    /// <summary>
    /// Integer read from the user hive only. A missing base key, section or value each make it
    /// return defaultValue.
    /// </summary>
    internal int ReadLocalProfileInt(string subKey, string name, int defaultValue)
    {
        int retVal = 0;

        using (MachineRk = Registry.CurrentUser.OpenSubKey(BaseSubkey))
        {
            if (MachineRk != null)
            {
                subkeyValue = MachineRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (subkeyValue != null)
                {
                    try
                    {
                        // A missing value throws NullReferenceException during unboxing; that
                        // exception is swallowed and the method falls through to defaultValue.
                        retVal = (int) subkeyValue.GetValue(name);
                        subkeyValue.Close();
                        MachineRk.Close();
                        return retVal;
                    }
                    catch (ArgumentException)
                    {
                        log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                    }
                    catch (System.Security.SecurityException)
                    {
                        log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                    }
                    catch (IOException)
                    {
                        log.LogStatus("reg:A system error occurred. " + subKey);
                        subkeyValue.Close();
                    }
                    catch (NullReferenceException)
                    {
                        // closed or not open.
                    }
                    finally
                    {
                        if (subkeyValue != null)
                            subkeyValue.Close();
                    }
                }
                MachineRk.Close();
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// Integer read without the source report; the constructor and SetSize use it. Example: with
    /// localFirst true, user value 1 and machine value 0, it returns 1.
    /// </summary>
    internal int ReadProfileInt(string subKey, string name, int defaultValue, bool localFirst)
    {
        int retVal = 0;
        if (localFirst)
        {
            // MachineRk holds the user hive here, as in the other readers.
            using (MachineRk = Registry.CurrentUser.OpenSubKey(BaseSubkey))
            {
                if (MachineRk != null)
                {
                    subkeyValue = MachineRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                    if (subkeyValue != null)
                    {
                        try
                        {
                            retVal = (int)subkeyValue.GetValue(name);
                            subkeyValue.Close();
                            MachineRk.Close();
                            return retVal;
                        }
                        catch (ArgumentException)
                        {
                            log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                        }
                        catch (System.Security.SecurityException)
                        {
                            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                        }
                        catch (IOException)
                        {
                            log.LogStatus("reg:A system error occurred. " + subKey);
                            subkeyValue.Close();
                        }
                        catch (NullReferenceException)
                        {
                            // closed or not open.
                        }
                        finally
                        {
                            if (subkeyValue != null)
                                subkeyValue.Close();
                        }
                    }
                    MachineRk.Close();
                }
            }
        }
        // LocalRk holds the machine hive here.
        using (LocalRk = Registry.LocalMachine.OpenSubKey(BaseSubkey))
        {
            if (LocalRk != null)
            {
                subkeyValue = LocalRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                if (subkeyValue != null)
                {
                    try
                    {
                        retVal = (int)subkeyValue.GetValue(name);
                        subkeyValue.Close();
                        LocalRk.Close();
                        return retVal;
                    }
                    catch (ArgumentException)
                    {
                        log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                    }
                    catch (System.Security.SecurityException)
                    {
                        log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                    }
                    catch (IOException)
                    {
                        log.LogStatus("reg:A system error occurred. " + subKey);
                        subkeyValue.Close();
                    }
                    catch (NullReferenceException)
                    {
                        // closed or not open.
                    }
                    finally
                    {
                        if (subkeyValue != null)
                            subkeyValue.Close();
                    }
                }
                LocalRk.Close();
            }
            // This check sits inside the machine-hive using block but outside its null check, so
            // the user hive is still tried when the machine base key does not exist.
            if (!localFirst)
            {
                using (MachineRk = Registry.CurrentUser.OpenSubKey(BaseSubkey))
                {
                    if (MachineRk != null)
                    {
                        subkeyValue = MachineRk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
                        if (subkeyValue != null)
                        {
                            try
                            {
                                retVal = (int) subkeyValue.GetValue(name);
                                subkeyValue.Close();
                                MachineRk.Close();
                                return retVal;
                            }
                            catch (ArgumentException)
                            {
                                log.LogStatus("reg:name is longer than the maximum length allowed : " + name);
                            }
                            catch (System.Security.SecurityException)
                            {
                                log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                            }
                            catch (IOException)
                            {
                                log.LogStatus("reg:A system error occurred. " + subKey);
                                subkeyValue.Close();
                            }
                            catch (NullReferenceException)
                            {
                                // closed or not open.
                            }
                            finally
                            {
                                if (subkeyValue != null)
                                    subkeyValue.Close();
                            }
                        }
                        MachineRk.Close();
                    }
                }
            }
        }
        // Reached when neither hive yielded an int; the caller's default is returned unchanged.
        return defaultValue;
    }

   
    /// <summary>
    /// Removes one named value from BaseSubkey\key. Administrators delete it from the machine hive
    /// first, and then every caller deletes it from the user hive.
    /// </summary>
    internal void deleteMimeKey(string key, string subKey)
    {
        if (isAdmin)
        {
            try
            {
                // CreateSubKey builds the key path if it is absent, so deleting from a missing key
                // leaves an empty key behind rather than failing.
                LocalRk = Registry.LocalMachine.CreateSubKey(BaseSubkey + "\\" + key, RegistryKeyPermissionCheck.ReadWriteSubTree);
                // DeleteValue throws ArgumentException when the value does not exist, so a missing
                // value is logged under the name-length message.
                LocalRk.DeleteValue(subKey);

                LocalRk.Close();
            }
            catch (ArgumentException)
            {
                log.LogStatus("reg:name is longer than the maximum length allowed : " + subKey);
            }
            catch (System.Security.SecurityException)
            {
                log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
            }
            catch (ObjectDisposedException)
            {
                log.LogStatus("reg:The RegistryKey is closed :" + subKey);
            }
            catch (UnauthorizedAccessException)
            {
                log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
            }
            catch (NullReferenceException)
            {
                // closed or not open.
            }
            finally
            {
                if (LocalRk != null)
                    LocalRk.Close();
            }
        }

        // No role check guards this part, so an administrator's call clears the value from both
        // hives.
        try
        {
            LocalRk = Registry.CurrentUser.CreateSubKey(BaseSubkey + "\\" + key, RegistryKeyPermissionCheck.ReadWriteSubTree);
            LocalRk.DeleteValue(subKey);

            LocalRk.Close();
        }
        catch (ArgumentException)
        {
            log.LogStatus("reg:name is longer than the maximum length allowed : " + subKey);
        }
        catch (System.Security.SecurityException)
        {
            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
        }
        catch (ObjectDisposedException)
        {
            log.LogStatus("reg:The RegistryKey is closed :" + subKey);
        }
        catch (UnauthorizedAccessException)
        {
            log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
        }
        finally
        {
            if (LocalRk != null)
                LocalRk.Close();
        }
    }

    /// <summary>
    /// Deletes the whole tree key\subKey from HKEY_CURRENT_USER, after running deleteSystemKey
    /// first for administrators. Here key is taken relative to the hive root, not to BaseSubkey.
    /// </summary>
    internal void deleteUserKey(string key, string subKey)
    {
        // deleteSystemKey returns false on every path, and this call discards the result.
        if (isAdmin)
            deleteSystemKey(key, subKey);

        try
        {
            // Creates the parent key if it is missing, so the delete below has a key to work on.
            LocalRk = Registry.CurrentUser.CreateSubKey(key, RegistryKeyPermissionCheck.ReadWriteSubTree);
            // DeleteSubKeyTree removes subKey together with all its children; a missing subKey
            // throws ArgumentException, which is logged.
            LocalRk.DeleteSubKeyTree(subKey);

            LocalRk.Close();
        }
        catch (ArgumentException)
        {
            log.LogStatus("reg:name is longer than the maximum length allowed : " + subKey);
        }
        catch (System.Security.SecurityException)
        {
            log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
        }
        catch (ObjectDisposedException)
        {
            log.LogStatus("reg:The RegistryKey is closed :" + subKey);
        }
        catch (UnauthorizedAccessException)
        {
            log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
        }
        catch (NullReferenceException)
        {
            // closed or not open.
        }
        finally
        {
            if (LocalRk != null)
                LocalRk.Close();
        }
    }

    /// <summary>
    /// Deletes subKey below key, relative to each hive root: in the machine hive for
    /// administrators, then in the user hive. When a deletion fails, it falls back to removing the
    /// subkey's default value, and it returns false on every path.
    /// </summary>
    internal bool deleteSystemKey(string key, string subKey)
    {
        if (isAdmin)
        {
            try
            {
                // The read-only open checks whether the subkey exists before the parent is opened
                // for writing, so a missing subkey is skipped without creating its parent.
                LocalRk = Registry.LocalMachine.OpenSubKey(key + "\\" + subKey);

                if (LocalRk != null)
                {
                    LocalRk.Close();
                    // The parent is reopened with write access, which DeleteSubKey needs.
                    LocalRk = Registry.LocalMachine.CreateSubKey(key, RegistryKeyPermissionCheck.ReadWriteSubTree);

                    // DeleteSubKey throws InvalidOperationException for a key that still has
                    // subkeys. The broad catch below turns that, and any other failure, into the
                    // fallback.
                    LocalRk.DeleteSubKey(subKey);

                    LocalRk.Close();
                }
            }
            catch (Exception)
            {
                try
                {

                    // Unlike the existence check above, this CreateSubKey builds key\subKey if it
                    // is missing before the value is deleted.
                    LocalRk = Registry.LocalMachine.CreateSubKey(key + "\\" + subKey,
                                                                 RegistryKeyPermissionCheck.ReadWriteSubTree);
                    // Deletes the value whose name is the empty string, which the registry API
                    // treats as the key's default value. The subkey and its other values stay in
                    // place.
                    LocalRk.DeleteValue("");
                    LocalRk.Close();
                }
                catch (ArgumentException)
                {
                    log.LogStatus("reg:name is longer than the maximum length allowed : " + subKey);
                }
                catch (System.Security.SecurityException)
                {
                    log.LogStatus("reg:The user does not have the permissions required to write the registry key : " + subKey);
                }
                catch (ObjectDisposedException)
                {
                    log.LogStatus("reg:The RegistryKey is closed :" + subKey);
                }
                catch (UnauthorizedAccessException)
                {
                    log.LogStatus("reg:The RegistryKey is read-only : " + subKey);
                }
                catch (NullReferenceException)
                {
                    // closed or not open.
                }
                finally
                {
                    if (LocalRk != null)
                        LocalRk.Close();
                }
            }
        }
        try
        {
            // This runs for admins too, after the machine pass. Any failure, whether the subkey is
            // missing or still has children, goes to the fallback below, and failures there are
            // swallowed without logging. Missing keys are opened as null, never created.
            LocalRk = Registry.CurrentUser.OpenSubKey(key, RegistryKeyPermissionCheck.ReadWriteSubTree);
            LocalRk.DeleteSubKey(subKey);

            LocalRk.Close();
        }
        catch
        {
            try
            {
                LocalRk = Registry.CurrentUser.OpenSubKey(key + "\\" + subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                LocalRk.DeleteValue("");
                LocalRk.Close();
            }
            catch
            {
            }
            finally
            {
                if (LocalRk != null)
                    LocalRk.Close();
            }
        }
        // The result is false whether or not anything was deleted.
        return false;
    }

    #region Implementation of IDisposable

    // ReSharper disable once UnusedMember.Global
    protected virtual void Dispose(bool disposing)
    {
        // Only the log is released; the registry handle fields are not closed here.
        if (disposing)
        {
            log.Dispose();
        }
        // get rid of managed resources
    }

    /// <summary>
    /// Release allocated resources.
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public void Dispose()
    {
        Dispose(true);
        // take this object off the finalization queue
        // and prevent finalization code for this object
        // from executing a second time.
        // ReSharper disable once GCSuppressFinalizeForTypeWithoutDestructor
        GC.SuppressFinalize(this);
    }
    #endregion

}
}
