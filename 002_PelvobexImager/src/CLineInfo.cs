/*
 * Keeps a fixed-capacity table of per-line records in three parallel arrays (line number,
 * position, size) that share one slot index. SetSize must run first to allocate the arrays and
 * reset the append cursor. Add then fills slots in order, Set overwrites a chosen slot, and the
 * getters read positions and sizes back by slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    [ComVisible(false)]
    internal class CLineInfo
    {
        public int[] Line;
        public int[] Position;
        public int[] Size;
        /// <summary>
        /// Append cursor: the next slot Add writes to, which equals the count of appended records
        /// until the table is full.
        /// </summary>
        public int index;
        /// <summary>
        /// Capacity given to SetSize; every accessor checks slot numbers against it rather than
        /// against the array lengths.
        /// </summary>
        public int size;
        #region methods

        /// <summary>
        /// Replaces any earlier arrays, so previous records are discarded and appending restarts at
        /// slot 0.
        /// </summary>
        public bool SetSize(int sz)
        {
            Line = new int[sz];
            Position = new int[sz];
            Size = new int[sz];
            if (Line == null || Position == null || Size == null)
            {
                MessageBox.Show("Error: In SetSize", "Memory Error", MessageBoxButtons.OK);
                return false;
            }
            index = 0;
            size = sz;
            return true;
        }

        public int GetSize()
        {
            return size;
        }

        /// <summary>
        /// Returns 0 for a slot outside 0..size-1, which a caller cannot tell apart from a stored
        /// position of 0.
        /// </summary>
        public long GetPosition(int line)
        {
            try
            {
                if (line >= 0 && line < size)
                {
                    return Position[line];
                }
                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in processing(get position).  " + ex.Message, "Format Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return 0;
            }
        }

        public long GetLineSize(int line)
        {
            try
            {
                if (line >= 0 && line < size)
                {
                    return Size[line];
                }
                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in processing (getLineSize).  " + ex.Message, "Format Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return 0;
            }
        }

        /// <summary>
        /// Unlike Add, this stores the slot number itself as the Line entry and leaves the append
        /// cursor unchanged.
        /// </summary>
        public void Set(int pos, int position, int sz)
        {
            try
            {
                if (pos >= 0 && pos < size)
                {
                    Line[pos] = pos;
                    Position[pos] = position;
                    Size[pos] = sz;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in processing (set).  " + ex.Message, "Format Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Once index reaches size the record is silently dropped; for example, after SetSize(2) a
        /// third Add leaves the table as it was.
        /// </summary>
        public void Add(int line, int position, int sz)
        {
            try
            {
                if (index >= 0 && index < size)
                {
                    Line[index] = line;
                    Position[index] = position;
                    Size[index++] = sz;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in processing(add).  " + ex.Message, "Format Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        #endregion methods
    }
}
