using System;

namespace Pelvobex.Controls
{
    /// <summary>
    /// Provides the new directory for the DirectoryChanged event.
    /// </summary>
    public sealed class DirectoryChangedEventArgs : EventArgs
    {
        private string _directory;

        public DirectoryChangedEventArgs(string directory)
        {
            _directory = directory;
        }

        public string Directory
        {
            get { return _directory; }
        }
    }
}
