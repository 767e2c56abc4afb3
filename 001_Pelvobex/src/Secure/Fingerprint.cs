/*
 * Builds a machine fingerprint from hardware data read through WMI and the processor entry in the
 * registry, plus an application name and key. Value gathers the parts and keeps a readable text
 * with one line per part in the static _footPrint. It then joins the raw parts without separators
 * and folds them through pack into a number string. Each WMI part comes from identifier, which
 * reads a property list from every instance of one class via Retrieve; failures give empty text or
 * a fixed marker rather than an exception.
 */
using System;
using System.Text;
using System.Management;
using Microsoft.Win32;
using Pelvobex.Secure;

namespace Pelvobex.Secure
{
    class Fingerprint
    {
        /// <summary>
        /// Empty until Value runs; as a static field it holds the text of the latest call for every
        /// reader of FootPrint.
        /// </summary>
        static string _footPrint = string.Empty;
        /// <summary>
        /// Entries 0 to 3 are WMI class names and 4 to 14 property names; the helpers select them
        /// by index, so reordering this array changes what feeds the fingerprint.
        /// </summary>
        private static string[] _itemKeys = new string[]
        {
            "Win32_BIOS",            //0
            "Win32_DiskDrive",       //1
            "Win32_BaseBoard",       //2
            "Win32_VideoController", //3
            "Name",                  //4
            "Manufacturer",          //5
            "SMBIOSBIOSVersion",     //6
            "IdentificationCode",    //7
            "SerialNumber",          //8
            "ReleaseDate",           //9
            "Version",               //10
            "Model",                 //11
            "Size",                  //12
            "TotalHeads",            //13
            "PNPDeviceID",           //14
        };

        private Fingerprint() { }

        /// <summary>
        /// its a code that the guid is made up of, used for system identification of license requests
        /// </summary>
        internal static string FootPrint
        {
            get { return _footPrint; }
        }

        /// <summary>
        /// Generate a fingerprint for the software using various system parameters.
        /// </summary>
        /// <param name="applicationName">The name of the applicatin</param>
        /// <param name="key">The registry key</param>
        /// <returns>A fingerprint</returns>
        public static string Value(string applicationName, string key)
        {
            // The order of these parts in the Format call below decides the packed number, since
            // pack weights each character by its position.
            string baseBoardId = baseId();
            string biosBoardId = biosId();
            string diskId = Fingerprint.diskId();
            string videoId = Fingerprint.videoId();
            string processorInfo = Fingerprint.processorInfo();

            StringBuilder footprint = new StringBuilder();
            StringBuilderExtensions.AppendLine(footprint, "Motherboard :  {0}", baseBoardId);
            StringBuilderExtensions.AppendLine(footprint, "Bios        :  {0}", biosBoardId);
            StringBuilderExtensions.AppendLine(footprint, "Harddrive   :  {0}", diskId);
            StringBuilderExtensions.AppendLine(footprint, "Video       :  {0}", videoId);
            StringBuilderExtensions.AppendLine(footprint, "Processor   :  {0}", processorInfo);
            StringBuilderExtensions.AppendLine(footprint, "AppName     :  {0}", applicationName);
            StringBuilderExtensions.AppendLine(footprint, "RegKey      :  {0}", key);
            _footPrint = footprint.ToString();

            string import = PelvobexBase.Format("{0}{1}{2}{3}{4}{5}{6}", baseBoardId, biosBoardId,
                diskId, videoId, processorInfo, applicationName, key);
            string value = pack(import);
            return value;
        }

        private static string processorInfo()
        {
            string processorId = null;
            RegistryKey key = null;
            try
            {
                // A missing key leaves processorId null, which is returned as an empty string;
                // otherwise the name and identifier are joined by one space.
                key = Registry.LocalMachine.OpenSubKey(Properties.Resources.CpuKey);
                if (key != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(key.GetValue(Properties.Resources.CpuName));
                    sb.Append(" ");
                    sb.Append(key.GetValue(Properties.Resources.CpuId));
                    processorId = sb.ToString();
                }
            }
            catch (RegistryException) { } //Ignore registry exceptions here
            finally
            {
                if (key != null) key.Close();
            }

            return processorId == null ? string.Empty : processorId;
        }

        private static string identifier(string wmiClass, params string[] wmiProperties)
        {
            // A null class or property list gives an empty string at once.
            if (wmiClass == null || null == wmiProperties) return string.Empty;
            StringBuilder result = new StringBuilder(100);
            // Mono has no WMI: its ManagementClass throws NotImplementedException.
            ManagementClass mc;
            // A NotImplementedException from the constructor returns the marker text instead of an
            // identifier.
            try { mc = new ManagementClass(wmiClass); } catch (NotImplementedException) { return "No Id found"; }
            using (mc)
            {
                try
                {
                    EnumerationOptions eo = new EnumerationOptions();
                    // Enumeration stops after five seconds; a timeout or any other failure inside
                    // this try appends the marker after the values already collected.
                    eo.Timeout = new System.TimeSpan(0, 0, 5);

                    using (ManagementObjectCollection moc = mc.GetInstances(eo))
                    {
                        // Values of all instances and properties are appended in order, so two
                        // disks contribute both disks' data.
                        foreach (ManagementObject mo in moc)
                        {
                            for (int i = 0; i < wmiProperties.Length; i++)
                            {
                                try
                                {
                                    // ArgumentNullException derives from ArgumentException, so any
                                    // argument check in Retrieve just skips that property.
                                    result.Append(Retrieve(mo, wmiProperties[i]));
                                }
                                catch (ArgumentException) { }
                            }
                        }
                    }
                }
                catch (Exception) { result.Append("No Id found"); }
            }

            return result.ToString();
        }
        /// <summary>
        /// The four helpers differ only in the WMI class and the property names they pass.
        /// </summary>
        private static string biosId()
        {
            string wmiClass = _itemKeys[0];
            return identifier(wmiClass, _itemKeys[5], _itemKeys[6], _itemKeys[7], _itemKeys[8],
                _itemKeys[9], _itemKeys[10]);
        }
        private static string diskId()
        {
            string wmiClass = _itemKeys[1];
            return identifier(wmiClass, _itemKeys[11], _itemKeys[5], _itemKeys[12], _itemKeys[13]);
        }
        private static string baseId()
        {
            string wmiClass = _itemKeys[2];
            return identifier(wmiClass, _itemKeys[11], _itemKeys[5], _itemKeys[4],
                _itemKeys[8]);
        }
        private static string videoId()
        {
            string wmiClass = _itemKeys[3];
            return identifier(wmiClass, _itemKeys[14]);
        }
        /// <summary>
        /// Sums each character code times a weight that starts at 10 and rises by one per
        /// character, so "AB" gives 65*10 + 66*11 = 1376; the text of the sum is right-padded with
        /// '0' to at least eight characters.
        /// </summary>
        private static string pack(string text) //enocde string into fingerprint
        {
            long code = 0;
            long multipler = 9;
            foreach (char c in text)
            {
                multipler++;
                code += (int)c * multipler;
            }
            return PelvobexBase.ToString(code).PadRight(8, '0');
        }

        /// <summary>
        /// Returns empty text when the value is null or reading it raises ManagementException; null
        /// or empty arguments throw.
        /// </summary>
        private static string Retrieve(ManagementObject mo, string property)
        {
            if (mo == null) throw new ArgumentNullException("mo");
            if (property == null) throw new ArgumentNullException("property");
            if (property.Length == 0)
                throw new ArgumentException(Pelvobex.Properties.Resources.InvalidStringParam, "property");

            string source = string.Empty;
            try
            {
                object value = mo[property];
                if (value != null)
                    source = value.ToString();
            }
            catch (ManagementException) { }

            return source;
        }
    }
}
