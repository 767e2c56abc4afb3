using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using Pelvobex.Properties;
using Microsoft.Win32;

namespace Pelvobex.Secure
{
    /// <summary>
    /// <para>Provides assemblies a mechanism for license management as an alternative to a database.</para>
    /// <para>Client applications need not have any knowledge of the licensing classes.</para>
    /// <para>It is completely encapsulated and performs all of its functions independently of
    /// The calling assembly.</para>
    /// </summary>
    public sealed class Verifier
    {
        /// <summary>
        /// <para>Verifier constructor.</para>
        /// </summary>
        /// <param name="name">The name of the application currently being licensed.</param>
        /// <param name="version">The verion number of the application.</param>
        /// <param name="registryKey">The registryKey containing the encryption
        /// data for decrypting the lisense files.</param>
        /// <param name="key">The key string that is to be decrypted to retrieve the 
        /// DESCryptoServiceProvider. The key is the string used to retrieve
        /// the encrypted DES key from the registry.</param>
        public Verifier( string name, string version, string registryKey, string key )
            : this(name, version, registryKey, key, null)
        { }

        /// <summary>
        /// <para>Verifier constructor.</para>
        /// </summary>
        /// <param name="name">The name of the application currently being licensed.</param>
        /// <param name="version">The verion number of the application.</param>
        /// <param name="registryKey">The registryKey containing the encryption
        /// data for decrypting the lisense files.</param>
        /// <param name="key">The key string that is to be decrypted to retrieve the 
        /// DESCryptoServiceProvider. The key is the string used to retrieve
        /// the encrypted DES key from the registry.</param>
        /// <param name="configurationFile">The path to an alternate configuration file.</param>
        public Verifier( string name, string version, string registryKey, string key,
            string configurationFile )
        {
            _data = new AppData(name, registryKey, key, version, configurationFile);
        }

        /// <summary>
        /// <para>Verifier constructor.</para>
        /// </summary>
        /// <param name="icon">The icon to be used for user alert dialogs.</param>
        /// <param name="name">The name of the application currently being licensed.</param>
        /// <param name="version">The verion number of the application.</param>
        /// <param name="registryKey">The registryKey containing the encryption
        /// data for decrypting the lisense files.</param>
        /// <param name="key">The key string that is to be decrypted to retrieve the 
        /// DESCryptoServiceProvider. The key is the string used to retrieve
        /// the encrypted DES key from the registry.</param>
        public Verifier( Icon icon, string name, string version, string registryKey,
            string key )
            : this(icon, name, version, registryKey, key, null)
        { }

        /// <summary>
        /// <para>Verifier constructor.</para>
        /// </summary>
        /// <param name="icon">The icon to be used for user alert dialogs.</param>
        /// <param name="name">The name of the application currently being licensed.</param>
        /// <param name="version">The verion number of the application.</param>
        /// <param name="registryKey">The registryKey containing the encryption
        /// data for decrypting the lisense files.</param>
        /// <param name="key">The key string that is to be decrypted to retrieve the 
        /// DESCryptoServiceProvider. The key is the string used to retrieve
        /// the encrypted DES key from the registry.</param>
        /// <param name="configurationFile">The path to an alternate configuration file.</param>
        public Verifier( Icon icon, string name, string version, string registryKey,
            string key, string configurationFile )
            : this (name, version, registryKey, key, configurationFile)
        {
            _data.Icon = icon;
        }

        /// <summary>
        /// <para>Verifier constructor.</para>
        /// </summary>
        /// <param name="assembly">The <see cref="Assembly"/> to be licensed.</param>
        /// <param name="registryKey">The path to a user-defined registry hive where
        /// licensing information can be read from and written to.</param>
        /// <param name="key">The key to be used for cryptographic operations.</param>
        public Verifier( Assembly assembly, string registryKey, string key )
        {
            _data = new AppData(assembly, registryKey, key);
        }

        /// <summary>
        /// <para>Verifier constructor.</para>
        /// </summary>
        /// <param name="icon">The icon to be used for user alert dialogs.</param>
        /// <param name="assembly">The <see cref="Assembly"/> to be licensed.</param>
        /// <param name="registryKey">The path to a user-defined registry hive where
        /// licensing information can be read from and written to.</param>
        /// <param name="key">The key to be used for cryptographic operations.</param>
        public Verifier( Icon icon, Assembly assembly, string registryKey, string key )
            : this(assembly, registryKey, key)
        {
            _data.Icon = icon;
        }

        /// <summary>
        /// <para>Verifier constructor.</para>
        /// </summary>
        /// <param name="assembly">The executing <see cref="Assembly"/> to be licensed.</param>
        public Verifier( Assembly assembly )
        {
            _data = new AppData(assembly);
        }

        #region Data Properties

        /// <summary>
        /// <para>Gets the license text.</para>
        /// </summary>
        public string Text { get { return _data.LicenseLifeText; } }

        /// <summary>
        /// <para>Gets the license data information.</para>
        /// </summary>
        public string LicenseData { get { return RetrieveLicenseInfo(); } }

        /// <summary>
        /// <para>Gets the License Level.</para>
        /// </summary>
        /// <value>Level of the license.</value>
        public int Value { get { return _data.LicenseLevel; } }

        #endregion Data Properties

        /// <summary>
        /// <para>Optionally removes license information on user confirmation.</para>
        /// </summary>
        public void OptionalRemove()
        {
            if (Directory.Exists(_data.LicensePath))
            {
                using (RetainLicenseDlg dlg = new RetainLicenseDlg(_data.ApplicationName))
                    if (dlg.ShowDialog() == DialogResult.No)
                        Remove();
            }
        }

        /// <summary>
        /// <para>Removes license information.</para>
        /// <para>License will no longer be validated</para>
        /// </summary>
        public void Remove()
        {
            if (Directory.Exists(_data.LicensePath))
            {
                string path;

                try
                {
                    Directory.Delete(_data.LicensePath, true);

                    path = Path.GetDirectoryName(_data.LicensePath);
                    if (Directory.GetFileSystemEntries(path).Length == 0)
                        Directory.Delete(path);
                }
                catch (DirectoryNotFoundException ex)
                {
                    throw new IOException(ex.Message, ex);
                }
                catch (PathTooLongException ex)
                {
                    throw new IOException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// <para>Verifies license information.</para>
        /// </summary>
        /// <param name="silent">Silently attempt to verify register, otherwise
        /// throw a <see cref="VerifyException"/>.</param>
        public void Verify(bool silent)
        {
            string text;

            try
            {
                SetTraceListener();

                if (File.Exists(_data.LicenseFile))
                {
                    Trace.WriteLine("Verifying existing license: " + _data.LicenseFile + ".");
                    VerifyInfo();

                    // The expiry warning is only raised in interactive mode, inside the last ten
                    // days, and for a license that was not just entered. It is raised at most once
                    // per calendar day, as tracked by the user timestamp file.
                    if (!silent && _data.RemainingDays <= 10 && !_data.IsNew &&
                        !AlreadyShown())
                    {
                        Trace.WriteLine("Existing license expired, propmpting for new license.");
                        using (ExpirationDlg dlg = new ExpirationDlg(_data))
                            if (DialogResult.Yes == dlg.ShowDialog())
                                PromptForLicense();

                        // Writing with reset false stamps today as the day the warning was shown.
                        // It does not copy the license file's times onto this file.
                        WriteTimestampFile(_data.UserTimestampFile, false);
                    }
                }
                else
                {
                    // Without a license file, interactive mode opens the unlock dialog. Silent
                    // mode instead fails at once with a VerifyException.
                    if (!silent)
                        PromptForLicense();
                    else
                    {
                        text = PelvobexBase.Format("{0} is not licensed for use.", _data.ApplicationName);
                        Trace.WriteLine(text);
                        throw new VerifyException(text);
                    }
                }
            }
            finally
            {
                // The listener exists only when SetTraceListener found the "trace" registry value.
                // It is removed by name so that later Verify calls do not add a second listener.
                if (_traceListener != null)
                {
                    Trace.WriteLine("Flushing and closing the trace listener.");
                    _traceListener.Flush();
                    _traceListener.Close();
                    Trace.Listeners.Remove(_traceListener.Name);
                }
            }
        }

        /// <summary>
        /// <para>Initiate a user prompt giving the user the option to retain 
        /// the current license data for the application.</para>
        /// <para>By default, this method provides a dialog with the caption
        /// 'Unlocking the Drawing Detail Manager'.</para>
        /// <para>Since nothing has occurred and the user has not verified
        /// the intent of unlocking the application, the process should be
        /// terminated upon <see cref="DialogResult.No"/>.</para>
        /// </summary>
        /// <param name="applicationName">The name of the application.</param>
        /// <returns><see langword="true"/> if user elected to retain their license,
        /// otherwise <see langword="false"/>.</returns>
        public static bool RetainLicense(string applicationName, string titleAction)
        {
            bool retain = false;

            using (RetainLicenseDlg retainLicenseDlg =
                    new RetainLicenseDlg(applicationName, titleAction))
                if (DialogResult.Yes == retainLicenseDlg.ShowDialog())
                    retain = true;

            return retain;
        }

        /// <summary>
        /// <para>Checks for validation file traces to determine if
        /// the license has been checked for the current day.</para>
        /// </summary>
        /// <returns><see langword="true"/> if a validation file exists
        /// for today, otherwise <see langword="false"/>.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private bool AlreadyShown()
        {
            if (_data.HasUserTimestampFile)
            {
                DateTime date = ReadTimestampData(_data.UserTimestampFile);
                // Only the date parts are compared, so any earlier stamp, even from yesterday,
                // lets the warning show again.
                if (date.Date == DateTime.Today.Date)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// <para>Compares the current date with the license date extended by a number of days.</para>
        /// </summary>
        /// <param name="date">The date.</param>
        /// <param name="count">The number of days to extend.</param>
        /// <returns>Number of remaining days if valid,
        /// otherwise 0 to indicate expired if not valid.</returns>
        private static int DoDateCheck(DateTime date, int count)
        {
            // A license date later than today is treated as tampering and returns 0, the same
            // value as an expired license. For example, a date of 1 March with count 30 gives a
            // check date of 31 March; on 21 March the result is 10.
            if (DateTime.Today.CompareTo(date) < 0)
                return 0;

            DateTime checkDate = date.AddDays(count);
            if (DateTime.Today > checkDate)
                return 0;

            // Both operands are whole dates, so Days counts full days left. On the final day
            // itself the result is 0, and Verify treats 0 as expired.
            return checkDate.Subtract(DateTime.Today).Days;
        }

        /// <summary>
        /// <para>Encrypts data using the default key to create a
        /// new <see cref="Cipher"/>.</para>
        /// </summary>
        /// <param name="text">The data to be encrypted.</param>
        /// <exception cref="VerifyException"/>
        /// <returns>A string containing the encrypted data.</returns>
        private string Encrypt( string text )
        {
            string encrypted = string.Empty;
            Cipher cipher = null;

            try
            {
                // The cipher key is itself decrypted from the stored encryption key for every
                // call. Any failure there surfaces as a VerifyException from GetKey.
                cipher = new Cipher(GetKey(), _data.RegKey);
                encrypted = cipher.Encrypt(text);
            }
            catch (CryptographicException)
            {
                // The CryptographicException detail is not carried into the VerifyException thrown
                // here, unlike in Decrypt.
                throw new VerifyException();
            }
            finally
            {
                if (null != cipher) cipher.Dispose();
            }

            return encrypted;
        }

        /// <summary>
        /// <para>Decrypts data using the default key.</para>
        /// </summary>
        /// <remarks>
        /// <para>Decrypt may cause an error if something has been tampered with.</para>
        /// <para>If anything goes wrong, the DES Cipher Class will throw a <see cref="CryptographicException"/>.</para>
        /// </remarks>
        /// <param name="text">The data to be decrypted.</param>
        /// <exception cref="VerifyException"/>
        /// <returns>A string containing the decrypted data.</returns>
        private string Decrypt( string text )
        {
            string decrypted = string.Empty;
            Cipher cipher = null;

            try
            {
                // Decryption must use the same key derivation as Encrypt, or the stored license
                // and timestamp text cannot be read back.
                cipher = new Cipher(GetKey(), _data.RegKey);
                decrypted = cipher.Decrypt(text);
            }
            catch (CryptographicException ex)
            {
                Trace.WriteLine(Resources.InvalidLicenseError + ": " + ex.Message);
                throw new VerifyException(Resources.InvalidLicenseError, ex);
            }
            finally
            {
                if (null != cipher) cipher.Dispose();
            }

            return decrypted;
        }

        /// <summary>
        /// <para>Gets the data stored and encoded into a license number.</para>
        /// </summary>
        /// <remarks>
        /// <para>Uses the encryptionKey to read the date from the license code.</para>
        /// <para>This is the SerialNumber, LicenseLevel, LicenseType, LicenseDays,
        /// and LicenseDate.</para>
        /// <para>The result is a string based on the following format:</para>
        /// <para><c>LICENSE = serialNum + "-" + lincState + "-" + lincType + "-" +
        /// intLic + "-" + dtLic;</c></para>
        /// <para>Each valiable is separated by a hyphen, which is used to split the strings.</para>
        /// </remarks>
        /// <exception cref="VerifyException"/>
        /// <param name="s">The string to decrypt.</param>
        /// <returns></returns>
        private string[] GetData(string s)
        {
            try
            {
                string decrypted = Decrypt(s);

                // An empty decryption result yields null rather than an empty array. Callers must
                // check for null before indexing.
                if (decrypted != null && decrypted.Length > 0)
                    return decrypted.Split('-');
                else
                    return null;
            }
            catch (VerifyException)
            { throw; }
        }

        /// <summary>
        /// <para>Retrieves the uniquely generated key for encrypting and decrypting
        /// the license files.</para>
        /// <para>The key is generated through the license registration program and
        /// is used to uniquely authenticate a particular license.</para>
        /// </summary>
        /// <exception cref="VerifyException"/>
        /// <returns>DESCryptoServiceProvider</returns>
        private string GetKey()
        {
            string key = string.Empty;
            Cipher cipher = null;

            try
            {
                // The registry key and license name form the outer cipher that unwraps the
                // per-license key. Changing either makes every existing license file unreadable.
                cipher = new Cipher(_data.RegKey, _data.LicenseName);
                key = cipher.Decrypt(_data.EncryptionKey);
            }
            catch (CryptographicException ex)
            {
                Trace.WriteLine("Failed to get Key (" + Resources.LicenseInfoError + "): " +
                    ex.Message);
                throw new VerifyException(Resources.LicenseInfoError);
            }
            finally
            {
                if (null != cipher) cipher.Dispose();
            }

            return key;
        }

        /// <summary>
        /// <para>Gets the localized users group relative to the local machine.</para>
        /// </summary>
        /// <returns>A <see cref="string"/> representing the localized <see cref="P:WindowsBuiltInRole.User"/> account.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static string GetUsersGroup()
        {
            SecurityIdentifier securityIdentifier = null;
            
            try
            {
                // The domain users SID needs a domain SID. When the built-in domain SID is
                // rejected, the local built-in Users group is used instead.
                var domainIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinDomainSid, null);
                securityIdentifier = new SecurityIdentifier(WellKnownSidType.AccountDomainUsersSid, domainIdentifier);
            }
            catch (ArgumentException)
            {
                securityIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            }

            // Translating the SID yields the account name in the machine's language, so the access
            // rule works on localized Windows.
            var usersGroup = securityIdentifier.Translate(typeof(NTAccount)) as NTAccount;

            return usersGroup.ToString();
        }

        /// <summary>
        /// <para>Prompts the user for license information.</para>
        /// <para>Reads, parses, and verifies the license file.</para>
        /// </summary>
        private void PromptForLicense()
        {
            using (LicenseDlg licenseDlg = new LicenseDlg(_data))
            {
                try
                {
                    // Bringing the dialog to the front and making it topmost can fail before the
                    // dialog is shown. Such a failure is reported as a VerifyException.
                    licenseDlg.BringToFront();
                    licenseDlg.TopMost = true;
                }
                catch (InvalidOperationException ex)
                {
                    throw new VerifyException(ex.Message, ex);
                }

                // Each code the user enters is checked through VerifyUnlock. That handler writes
                // the license file once a code is valid.
                licenseDlg.DataChanged += new LicenseDlg.DataChangedHandler(VerifyUnlock);
                if (DialogResult.OK == licenseDlg.ShowDialog())
                    return;

                // A cancelled dialog is still accepted if an earlier entry in the same dialog left
                // the status Licensed or Expiring.
                if (_data.Status == LicenseStatus.Expiring ||
                    _data.Status == LicenseStatus.Licensed)
                    return;

                string text = PelvobexBase.Format("License dialog cancelled without entering an unlock" +
                    " code.{0}{1} must be licensed before use.",
                    Environment.NewLine, _data.ApplicationName);

                Trace.WriteLine(text);

                throw new VerifyException(text);
            }
        }

        /// <summary>
        /// <para>Reads encrypted date timestamps from files.</para>
        /// </summary>
        /// <param name="file">The definition file to read from.</param>
        /// <returns>Decrypted date timestamp value.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2301:EmbeddableTypesInContainersRule", MessageId = "System.Object.GetType")]
        private DateTime ReadTimestampData(string file)
        {
            string encrypted = String.Empty;

            // Using StreamReader here because we only read one line of the license file.
            using (StreamReader input = new StreamReader(file))
            { encrypted = input.ReadLine(); }

            // The timestamp is stored in invariant-culture form, so it parses the same way
            // whatever the user's locale.
            return DateTime.Parse(Decrypt(encrypted), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// <para>Retrieves license information for the current user and displays
        /// some pertinent information.</para>
        /// <para>If the file does not exist, String.Empty is returned.</para>
        /// </summary>
        /// <returns>License information in string format.</returns>
        private string RetrieveLicenseInfo()
        {
            // When no license file exists, an empty string is returned instead of an exception.
            if (!File.Exists(_data.LicenseFile))
                return string.Empty;

            string license = string.Empty;
            string footprint = string.Empty;
            using (StreamReader input = File.OpenText(_data.LicenseFile))
            {
                // The first line of the license file holds the encrypted license code. The rest of
                // the file holds the encrypted footprint.
                license = input.ReadLine();
                footprint = input.ReadToEnd();
            }
            string[] data = GetData(license);
            string decrypted = null;

            StringBuilder buffer = new StringBuilder();
            // The indexes follow the decrypted layout: serial number, level, type, period in days,
            // then start date.
            buffer.AppendLine("{0, -14} : {1}", "Serial Number", data[0]);
            buffer.AppendLine("{0, -14} : {1}", "License Level", data[1]);
            buffer.AppendLine("{0, -14} : {1}", "License Type", data[2]);
            buffer.AppendLine("{0, -14} : {1}", "License Period", data[3]);
            buffer.AppendLine("{0, -14} : {1}", "License Date", data[4]);
            try
            {
                decrypted = Decrypt(footprint);
                if (decrypted != null)
                    buffer.AppendLine();
                buffer.AppendLine("Footprint Data");
                buffer.AppendLine("==============");
                buffer.AppendLine(decrypted);
            }
            catch (VerifyException ex)
            {
                // A footprint that will not decrypt is reported to the user, and the license
                // fields already built are still returned.
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            Trace.WriteLine("License information:\n" + buffer.ToString() + "\n");

            return buffer.ToString();
        }

        /// <summary>
        /// <para>Retrieves extract data from the license to verify that the license
        /// is singular for the current user.</para>
        /// </summary>
        /// <exception cref="VerifyException"/>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void VerifyInfo()
        {
            string data = string.Empty;
            // Using StreamReader here because we only read one line of the license file.
            using (StreamReader input = File.OpenText(_data.LicenseFile))
                data = input.ReadLine();

            try
            { Verify(data, false); }
            catch (VerifyException)
            {
                // A license that fails verification is copied beside the original under a name
                // suffixed with its status. For example, "app.license" becomes
                // "app_Expired.license". The copy keeps the code and adds the current machine
                // footprint before the user is prompted again.
                string fileName = Path.GetFileNameWithoutExtension(_data.LicenseFile);
                string newFile = PelvobexBase.Format("{0}_{1}.license", fileName, _data.Status);
                string path = Path.Combine(Path.GetDirectoryName(_data.LicenseFile), newFile);

                using (StreamWriter output = new StreamWriter(path, false))
                {
                    output.WriteLine(data);
                    output.WriteLine(Encrypt(Fingerprint.FootPrint));
                }

                PromptForLicense();
            }
        }

        /// <summary>
        /// <para>Verify gets the data stored in a license file, parses the
        /// different license items, and performs date validation to create
        /// an allowable number of days to continue using the application.
        /// The result is stored in the remaining days of the license data.</para>
        /// </summary>
        /// <exception cref="VerifyException">VerifyException</exception>
        /// <param name="data">Data to verify.</param>
        /// <param name="isNew">Whether or not the license is a new key.
        /// New keys do not contain a timestamp file, because the 
        /// verification method only applies to preexisting license
        /// files.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Verify( string data, bool isNew )
        {
            Trace.WriteLine("Verifying data:\n" +
                "\tdata: " + data + "\n\tisNew: " + isNew);

            string[] license = GetData(data);

            // The decrypted fields are traced only when some listener is attached.
            if (Trace.Listeners.Count > 0 && license != null)
            {
                Trace.WriteLine("\nData values:");
                for (int i = 0; i < license.Length; i++)
                {
                    Trace.WriteLine("[{" + (i + 1) + "}] = " + license[i]);
                }
            }

            // Exactly five hyphen-separated fields are required. This means no field may itself
            // contain a hyphen.
            if (license == null || license.Length != 5)
            {
                Trace.WriteLine(Resources.InvalidCodeMsg);
                throw new VerifyException(Resources.InvalidCodeMsg);
            }

            int lincDays;
            try
            {
                // Level and period must be integers. A conversion failure is reported as an
                // invalid code.
                _data.LicenseLevel = PelvobexBase.ToInt32(license[1]);
                lincDays = PelvobexBase.ToInt32(license[3]);
            }
            catch (ConversionException ex)
            {
                Trace.WriteLine(Resources.InvalidCodeMsg);
                throw new VerifyException(Resources.InvalidCodeMsg, ex);
            }

            // The code must carry this installation's serial number. A mismatch marks the
            // application unlicensed.
            if (!_data.SerialNumber.Equals(license[0]))
            {
                _data.Status = LicenseStatus.Unlicensed;
                string text = PelvobexBase.Format("{0} is not licensed for use.", _data.ApplicationName);

                Trace.WriteLine(Resources.InvalidCodeMsg + "\n" + text);
                throw new VerifyException(PelvobexBase.Format("{0} is not licensed for use.",
                    _data.ApplicationName));
            }

            // IsNew is set before the timestamp check so that the expiry warning in the public
            // Verify can skip licenses entered in this session.
            _data.IsNew = isNew;

            // isNew indicates that a new license has been purchased.
            // If this is the case we can ignore the actual date stored in the
            // timestamp file, because the license has been replaced by the
            // manufacturer, so we allocate to new time.
            if (!isNew)
            {
                // We need always assume that an unauthorized user has invaded
                // the existing license file with a refreshed copy of the
                // timestamp of the files last access time.
                // If the referential timestamp lies in the future then
                // the license is invalid.

                string timeFile = _data.ApplicationTimestampFile;
                // An existing license without its application timestamp file is rejected as
                // unlicensed.
                if (!File.Exists(timeFile))
                {
                    _data.Status = LicenseStatus.Unlicensed;
                    throw new VerifyException(PelvobexBase.Format("{0} is not licensed for use.",
                        _data.ApplicationName));
                }

                DateTime lacDate = ReadTimestampData(timeFile);
                // A last-check date later than today means the clock was turned back since the
                // last run, so the license is marked invalid.
                if (DateTime.Today.CompareTo(lacDate) < 0)
                {
                    _data.Status = LicenseStatus.Invalid;
                    throw new VerifyException(Resources.InvalidLicenseError);
                }
            }

            try
            {
                // The license date is parsed with the library culture, so it must be written in
                // that culture's format.
                _data.RemainingDays = DoDateCheck(DateTime.Parse(license[4],
                    PelvobexBase.Culture), lincDays);
            }
            catch (ArgumentException ex)
            {
                throw new VerifyException(Resources.InvalidCodeMsg, ex);
            }
            catch (FormatException ex)
            {
                throw new VerifyException(Resources.InvalidCodeMsg, ex);
            }

            // Zero or fewer remaining days means expired, and the value is clamped to 0. Ten days
            // or fewer means expiring; anything higher means licensed.
            if (_data.RemainingDays <= 0)
            {
                _data.Status = LicenseStatus.Expired;
                _data.RemainingDays = 0;
                string text = PelvobexBase.Format("The {0} license has expired.", _data.ApplicationName);
                Trace.WriteLine(text);
                throw new VerifyException(text);
            }
            else if (_data.RemainingDays <= 10)
                _data.Status = LicenseStatus.Expiring;
            else
                _data.Status = LicenseStatus.Licensed;

            // The application timestamp is refreshed only after a successful check. This records
            // today for the next clock-tamper comparison.
            WriteTimestampFile(_data.ApplicationTimestampFile);
        }

        /// <summary>
        /// <para>Writes the current actual timestamp to a file encrypted.</para>
        /// </summary>
        /// <param name="file">The file the write to.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void WriteTimestampFile(string file)
        {
            WriteTimestampFile(file, true);
        }

        /// <summary>
        /// <para>Writes the current actual timestamp to a file encrypted.</para>
        /// </summary>
        /// <param name="file">The file the write to.</param>
        /// <param name="reset">Whether or not to synchronize the timestamps.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void WriteTimestampFile(string file, bool reset)
        {
            Trace.WriteLine("Writing the file: " + file + ".");

            bool createFile = !File.Exists(file);

            // Only the date is stored, in the short "d" pattern of the library culture.
            string encrypted = Encrypt(DateTime.Today.ToString("d", PelvobexBase.Culture));
            // Spaces are removed from the mutex name, which is built from the license name. Every
            // process licensing the same name shares this mutex.
            string name = ("Pelvobex" + _data.LicenseName).Replace(" ", string.Empty);
            using (Mutex mutex = new Mutex(false, name))
            {
                try
                {
                    // If the hard disk doesn't exist, the directory can't be created
                    // because the system doesn't see the hard disk partition.
                    if (!Directory.Exists(_data.LicensePath))
                        Directory.CreateDirectory(_data.LicensePath);

                    if (mutex.WaitOne())
                    {
                        // Using StreamWriter only in this context because it only needs
                        // to write one line.
                        using (StreamWriter stamp = new StreamWriter(file, false))
                            stamp.WriteLine(encrypted);

                        FileInfo fileInfo = new FileInfo(file);
                        // Users are granted modify rights only when the file is first created.
                        // This lets other accounts on the machine update the timestamp later.
                        if (createFile)
                        {
                            var usersGroup = GetUsersGroup();

                            FileSecurity fileSecurity = fileInfo.GetAccessControl();
                            FileSystemAccessRule fileRule = new FileSystemAccessRule(usersGroup,
                                FileSystemRights.Modify, AccessControlType.Allow);
                            fileSecurity.AddAccessRule(fileRule);
                            fileInfo.SetAccessControl(fileSecurity);
                        }

                        // The pelvobex.Timestamp file is the one file we want to reset.
                        if (reset)
                        {
                            FileInfo fileSource = new FileInfo(_data.LicenseFile);
                            fileInfo.CreationTime = fileSource.CreationTime;
                            fileInfo.LastWriteTime = fileSource.LastWriteTime;
                            fileInfo.LastAccessTime = fileSource.LastAccessTime;
                        }
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }

            Trace.WriteLine("Done writing the file: " + file + ".");
        }

        /// <summary>
        /// <para>Verifies the unlock.</para>
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataChangedEventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void VerifyUnlock( object sender, DataChangedEventArgs e )
        {
            try
            {
                // Codes entered in the dialog are verified as new, which skips the timestamp
                // comparison.
                Verify(e.License, true);

                e.IsValid = _data.Status == LicenseStatus.Licensed ||
                    _data.Status == LicenseStatus.Expiring;

                if (e.IsValid)
                {
                    if (!Directory.Exists(_data.LicensePath))
                        Directory.CreateDirectory(_data.LicensePath);

                    Trace.WriteLine("Writing the license file: " + _data.LicenseFile + ".");

                    // Using StreamWriter in this context as only two simple lines of text
                    // need to be written.
                    using (StreamWriter license = new StreamWriter(_data.LicenseFile, false))
                    {
                        license.WriteLine(e.License);
                        license.WriteLine(Encrypt(e.Details));
                    }

                    Trace.WriteLine("Done writing the license file: " + _data.LicenseFile + ".");
                }
            }
            catch (VerifyException ex)
            {
                // Failures are handed back to the dialog through the event arguments rather than
                // thrown, so the user can try another code.
                e.IsValid = false;
                e.Exception = ex;
            }
        }

        /// <summary>
        /// <para>Sets the trace listener for debugging purposes or for general
        /// user logging and verifying.</para>
        /// <para>This can greatly expedite user service or remote debugging.</para>
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void SetTraceListener()
        {
            RegAccessBase registry = null;

            try
            {
                registry = new RegAccessBase(RegistryHive.LocalMachine, _data.RegKey);

                // Tracing is enabled only when a "trace" value exists under the application key in
                // the local machine hive.
                if (registry.ValueNames.Contains("trace"))
                {
                    string filePrefix = PelvobexBase.Format("{0}-Verifier_", _data.ApplicationName);
                    // The log file name starts with the application name. For example, "Mapper"
                    // gives "Mapper-Verifier_".
                    _traceListener = TraceListeners.CreateTextFileListener(null, filePrefix);
                    Trace.Listeners.Add(_traceListener);
                    Trace.WriteLine(_data);
                }
            }
            catch (RegistryException)
            {
                /* Tracing is optional, so registry errors are ignored here. */
            }
            finally
            { if (registry != null) registry.Close(); }
        }

        AppData _data;

        TextWriterTraceListener _traceListener;
    }
}
