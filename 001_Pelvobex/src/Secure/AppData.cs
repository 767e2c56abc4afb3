using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Pelvobex.Secure
{
    /// <summary>
    /// Holds the data of the application being licensed and the state of its license.
    /// </summary>
    class AppData
    {
        string _name;
        string _regKey;
        string _key;
        string _serialNumber;

        /// <param name="name">The name of the application.</param>
        /// <param name="registryKey">The registry key of the application.</param>
        /// <param name="key">The encrypted license key.</param>
        /// <param name="version">The version of the application.</param>
        /// <param name="configurationFile">An alternate configuration file, or null.</param>
        internal AppData(string name, string registryKey, string key, string version,
            string configurationFile)
        {
            _name = name;
            _regKey = registryKey;
            _key = key;
        }

        internal AppData(Assembly assembly, string registryKey, string key)
            : this(assembly.GetName().Name, registryKey, key, assembly.GetName().Version.ToString(), null)
        { }

        /// <summary>
        /// Takes the registry key and the license key from the settings "RegistryKey" and
        /// "LicenseKey" of the application configuration file.
        /// </summary>
        internal AppData(Assembly assembly)
            : this(assembly, ConfigurationManager.AppSettings["RegistryKey"],
                ConfigurationManager.AppSettings["LicenseKey"])
        { }

        internal Icon Icon { get; set; }

        internal Color BackColor { get { return BaseDlg.AppBackColor; } }

        internal Color ForeColor { get { return BaseDlg.AppForeColor; } }

        internal string ApplicationName { get { return _name; } }

        internal string RegKey { get { return _regKey; } }

        internal string LicenseName { get { return _name + " License"; } }

        internal string EncryptionKey { get { return _key; } }

        /// <summary>
        /// Gets the serial number of this installation: the fingerprint of the machine and the
        /// application.
        /// </summary>
        internal string SerialNumber
        {
            get
            {
                if (_serialNumber == null)
                    _serialNumber = Fingerprint.Value(_name, _regKey);
                return _serialNumber;
            }
        }

        /// <summary>
        /// Gets the machine-wide folder of the license files.
        /// </summary>
        internal string LicensePath
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData), "Pelvobex"), _name);
            }
        }

        internal string LicenseFile { get { return Path.Combine(LicensePath, _name + ".license"); } }

        internal string ApplicationTimestampFile { get { return Path.Combine(LicensePath, "pelvobex.Timestamp"); } }

        internal string UserTimestampFile
        {
            get { return Path.Combine(LicensePath, Environment.UserName + ".Timestamp"); }
        }

        internal bool HasUserTimestampFile { get { return File.Exists(UserTimestampFile); } }

        internal int LicenseLevel { get; set; }

        internal int RemainingDays { get; set; }

        internal bool IsNew { get; set; }

        internal LicenseStatus Status { get; set; }

        internal string LicenseLifeText
        {
            get { return PelvobexBase.Format("{0}, {1} days remaining", Status, RemainingDays); }
        }

        public override string ToString()
        {
            return PelvobexBase.Format("{0}: {1}, {2}", _name, _regKey, LicenseFile);
        }
    }
}
