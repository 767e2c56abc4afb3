/*
 * Reads values from an INI-style text file on demand. The constructor only checks the path. One
 * StreamReader is opened on the first query and kept for the object's lifetime, and every query
 * first rewinds it through PrepareForRead and then scans from the top of the file. Because every
 * call shares that reader, calls on one instance must not overlap. Dispose closes the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Pelvobex
{
    public class IniReader: IDisposable
    {
        private StreamReader _reader;
        private string _iniFile;
        /// <summary>
        /// The file is not opened here. It is only checked through ValidateExistingFile and then
        /// remembered.
        /// </summary>
        public IniReader(string iniFile)
        {
            PelvobexBase.ValidateExistingFile("iniFile", iniFile);
            _iniFile = iniFile;
        }

        /// <summary>
        /// This returns the value of the first matching key line inside the first matching section.
        /// If the section or the key is not found, it returns defaultValue.
        /// </summary>
        public string GetPrivateProfileString(string section, string key, string defaultValue)
        {
            if (null == section) throw new ArgumentNullException("section");
            if (null == key) throw new ArgumentNullException("key");
            if (null == defaultValue) throw new ArgumentNullException("defaultValue");

            PrepareForRead();
            return FindValue(section, key, defaultValue);
        }

        public int GetPrivateProfileInt(string section, string key, int defaultValue)
        {
            if (null == section) throw new ArgumentNullException("section");
            if (null == key) throw new ArgumentNullException("key");

            // An empty default lets an absent key or an empty value fall back to defaultValue. Any
            // other text goes to PelvobexBase.ToInt32.
            string value = GetPrivateProfileString(section, key, string.Empty);
            if (0 < value.Length)
                return PelvobexBase.ToInt32(value);

            return defaultValue;
        }

        /// <summary>
        /// This returns the trimmed lines of the first matching section up to the next header,
        /// leaving out blank lines and ';' comments. It returns an empty array if the section is
        /// absent.
        /// </summary>
        public string[] GetProfileSection(string section)
        {
            if (null == section) throw new ArgumentNullException("section");
            if (0 == section.Length) throw new ArgumentException("Section name is blank.", "section");

            string line = string.Empty;
            bool sectionFound = false;
            List<string> result = new List<string>();

            PrepareForRead();

            while (null != (line = _reader.ReadLine()))
            {
                line = line.Trim();
                if (0 == line.Length) continue;
                if (line.StartsWith(";")) continue;

                // Before a match, every header is only tested and every key line is skipped. After
                // a match, the next header ends the scan, so a later section with the same name is
                // never read.
                if (line.StartsWith("[") && !sectionFound)
                {
                    string s = GetSectionName(line);
                    if (isSection(s, section)) sectionFound = true;
                    continue;
                }
                else if (line.StartsWith("[") && sectionFound)
                {
                    break;
                }

                if (sectionFound)
                    result.Add(line);
            }
            return result.ToArray();
        }

        private string FindValue(string section, string key, string defaultValue)
        {
            string value = defaultValue;
            string line = string.Empty;
            bool sectionFound = false;

            while (null != (line = _reader.ReadLine()))
            {
                line = line.Trim();
                if (0 == line.Length) continue;
                if (line.StartsWith(";")) continue;

                if (line.StartsWith("[") && !sectionFound)
                {
                    string s = GetSectionName(line);
                    if (isSection(s, section)) sectionFound = true;
                    continue;
                }
                else if (line.StartsWith("[") && sectionFound)
                {
                    break;
                }
                    
                if (sectionFound)
                {
                    // A limit of 2 keeps any further '=' in the value, so "a=b=c" yields "b=c".
                    // Lines without '=' give one part and are ignored.
                    string[] parts = line.Split('=', 2);
                    if (parts.Length == 2 && key.EqualsString(parts[0], true))
                    {
                        value = parts[1];
                        break;
                    }
                }
            }

            return value;
        }

        private static bool isSection(string fileSection, string section)
        {
            if (null == fileSection) throw new ArgumentNullException("fileSection");
            return (fileSection.EqualsString(section, true));
        }

        /// <summary>
        /// For example, "[Main]" gives "Main". A line that starts with '[' but does not end with
        /// ']' gives an empty string rather than an error.
        /// </summary>
        private static string GetSectionName(string text)
        {
            if (text.StartsWith("[") && text.EndsWith("]"))
                return text.Substring(1, text.Length - 2);
            else
                return string.Empty;
        }

        private void PrepareForRead()
        {
            if (null == _reader)
                _reader = new StreamReader(_iniFile);
            // Seeking alone is not enough, because StreamReader reads ahead. Without
            // DiscardBufferedData, the next ReadLine would return buffered text from the previous
            // position.
            _reader.BaseStream.Seek(0, SeekOrigin.Begin);
            _reader.DiscardBufferedData();
        }

        /// <summary>
        /// For example, "1, 2,3" with ',' gives [1, 2, 3]. A part that PelvobexBase.ToInt32 cannot
        /// convert is left to that method's handling.
        /// </summary>
        public static int[] GetIntParts(string line, char separator)
        {
            string[] parts = GetParts(line, separator);
            int[] ints = new int[parts.Length];

            for (int i = 0; i < parts.Length; i++)
                ints[i] = PelvobexBase.ToInt32(parts[i].Trim());

            return ints;
        }

        /// <summary>
        /// Empty fields are kept, so "a,,b" gives three parts and the middle one is "". A line with
        /// no separator gives a single part.
        /// </summary>
        public static string[] GetParts(string line, char separator)
        {
            if(null == line) throw new ArgumentNullException("line");
            string[] parts = line.Split(separator);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Trim();
            }
            return parts;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The reader is closed only on the disposing path, because there is no finalizer that
        /// could reach this method with false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != _reader) _reader.Close();
            }
        }
    }
}
