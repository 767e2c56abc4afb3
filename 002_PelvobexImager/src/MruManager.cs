/*
 * Keeps up to eight recent paths, newest first, loaded at construction from slots File0 to File7
 * with empty slots skipped. After each Add or Remove it rewrites all eight slots and rebuilds the
 * menu from the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    /// <summary>
    /// The recent-file list of the File menu, kept per user under "Recent File List" (File0, File1...).
    /// A click on an entry hands its path to open.
    /// </summary>
    internal class MruManager
    {
        const int maxFiles = 8;
        readonly ToolStripMenuItem menu;
        readonly ImageViewRegistry reg;
        readonly Action<string> open;
        readonly List<string> files = new List<string>();

        internal MruManager(ToolStripMenuItem menu, ImageViewRegistry reg, Action<string> open)
        {
            this.menu = menu;
            this.reg = reg;
            this.open = open;
            for (int i = 0; i < maxFiles; i++)
            {
                string file = reg.ReadLocalProfileString("Recent File List", "File" + i);
                if (!String.IsNullOrEmpty(file))
                    files.Add(file);
            }
            fill();
        }

        internal void Add(string file)
        {
            // The case-insensitive match moves a path that is added again to the top instead of
            // listing it twice: [A, B] plus b gives [b, A].
            files.RemoveAll(f => f.Equals(file, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, file);
            // One insert can exceed the limit by at most one entry, so removing index maxFiles
            // trims the list back to eight.
            if (files.Count > maxFiles)
                files.RemoveAt(maxFiles);
            save();
        }

        internal void Remove(string file)
        {
            files.RemoveAll(f => f.Equals(file, StringComparison.OrdinalIgnoreCase));
            save();
        }

        void save()
        {
            for (int i = 0; i < maxFiles; i++)
                reg.WriteLocalProfileString("Recent File List", "File" + i, i < files.Count ? files[i] : "");
            fill();
        }

        void fill()
        {
            menu.DropDownItems.Clear();
            for (int i = 0; i < files.Count; i++)
            {
                string file = files[i];
                // file is declared inside the loop, so each handler keeps its own path rather than
                // the last one.
                menu.DropDownItems.Add((i + 1) + " " + file, null, (s, e) => open(file));
            }
            menu.Enabled = files.Count > 0;
        }
    }
}
