/*
 * Wraps a file or folder path for a list or combo box, so the same path can be shown in several
 * styles while items are still compared by their full path. ToString picks the shown text from the
 * browse and display styles. CompareTo, Equals and GetHashCode all work on the path with letter
 * case ignored.
 */
namespace Pelvobex.Controls
{
    using System;
    using System.Windows.Forms;
    using System.IO;

    // Represents a wrapper class for file related data (Name[absolute path]/DisplayStyle)
    internal class FileData : IComparable
    {
        private BrowseStyle _browsingStyle;
        private DisplayStyle _style;
        private string _name;

        public FileData(string file, BrowseStyle browsingStyle)
            : this(file, DisplayStyle.FileName, browsingStyle)
        {
        }

        public FileData(string file, DisplayStyle style, BrowseStyle browsingStyle)
        {
            // The setter is private, so the path never changes after construction and the hash
            // code stays stable while the item sits in a collection.
            Name = file;
            Style = style;
            BrowsingStyle = browsingStyle;
        }

        public BrowseStyle BrowsingStyle
        {
            get { return _browsingStyle; }
            set { _browsingStyle = value; }
        }

        public DisplayStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public override string ToString()
        {
            // if folder browsing - return name
            if (BrowsingStyle == BrowseStyle.Folder)
                return Name;

            // return file/path - string only
            switch (Style)
            {
                // For C:\data\report.txt this gives report.txt, the next case gives report, and
                // FullPathName gives the whole path.
                case DisplayStyle.FileName:
                    return Path.GetFileName(Name);

                case DisplayStyle.FileNameNoExtension:
                    return Path.GetFileNameWithoutExtension(Name);

                case DisplayStyle.FullPathName:
                    return Name;
            }
            // Reached only for a Style value outside the three handled cases.
            return null;
        }

        public int CompareTo(object obj)
        {
            // A null argument also fails this test and throws.
            if (!(obj is FileData))
                throw new InvalidOperationException("Object not comparable.");

            return string.Compare(Name, ((FileData)obj).Name, true);
        }

        // Items equal by name, as CompareTo orders them, so the combo box finds an item again.
        public override bool Equals(object obj)
        {
            return obj is FileData && CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            // Upper-casing gives names that differ only in letter case the same hash, as Equals
            // treats them as equal; a null Name hashes to 0.
            return Name == null ? 0 : Name.ToUpperInvariant().GetHashCode();
        }
    }
}
