using System;
using System.Collections.ObjectModel;

namespace Pelvobex
{
    /// <summary>
    /// A list of strings that holds each string once.
    /// </summary>
    public sealed class UniqueStringCollection : Collection<string>
    {
        private StringComparison _comparison;

        /// <summary>
        /// Raised after a string has been added.
        /// </summary>
        public event EventHandler ItemAdded;

        /// <param name="caseSensitive">Whether strings differing only in case are distinct.</param>
        public UniqueStringCollection(bool caseSensitive)
        {
            _comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
        }

        public new bool Contains(string item)
        {
            return IndexOf(item) >= 0;
        }

        public new int IndexOf(string item)
        {
            for (int i = 0; i < Count; i++)
                if (string.Equals(this[i], item, _comparison)) return i;
            return -1;
        }

        public new bool Remove(string item)
        {
            int i = IndexOf(item);
            if (i >= 0) RemoveAt(i);
            return i >= 0;
        }

        protected override void InsertItem(int index, string item)
        {
            if (Contains(item)) return;
            base.InsertItem(index, item);
            if (ItemAdded != null) ItemAdded(this, EventArgs.Empty);
        }
    }
}
