using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Microsoft.Win32;

namespace Pelvobex.Secure
{
    /// <summary>
    /// Reads a registry key. Failures are reported as <see cref="RegistryException"/>.
    /// </summary>
    class RegAccessBase
    {
        RegistryKey _key;

        internal RegAccessBase(RegistryHive hive, string subKey)
        {
            try
            {
                _key = RegistryKey.OpenBaseKey(hive, RegistryView.Default).OpenSubKey(subKey);
            }
            catch (Exception ex)
            {
                if (ex is SecurityException || ex is IOException || ex is UnauthorizedAccessException ||
                    ex is ArgumentException)
                    throw new RegistryException(ex.Message, ex);
                throw;
            }
            if (_key == null)
                throw new RegistryException(subKey + " was not found.", null);
        }

        /// <summary>
        /// Gets the names of the key's values.
        /// </summary>
        internal List<string> ValueNames
        {
            get { return new List<string>(_key.GetValueNames()); }
        }

        internal void Close()
        {
            _key.Close();
        }
    }
}
