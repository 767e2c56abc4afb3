/*
 * Stores per-tile records (start, allocated and used amounts, width, height and a flag) in
 * parallel arrays indexed by tile number, sized once by SetSize and then filled slot by slot with
 * Add.
 */
using System.Runtime.InteropServices;

namespace Pelvobex.Imager
{
    [ComVisible(false)]
    internal class CTileInfo
    {
        public int[] start;
        public int[] alloc;
        public int[] used;
        public int[] width;
        public int[] height;
        public bool[] comp;

        #region methods

        public void SetSize(int size)
        {
            start = new int[size];
            alloc = new int[size];
            used = new int[size];
            width = new int[size];
            height = new int[size];
            comp = new bool[size];
        }

        /// <summary>
        /// There is no range check: an index outside the size given to SetSize throws
        /// IndexOutOfRangeException, and any call before SetSize throws NullReferenceException.
        /// </summary>
        public int GetStart(int pos)
        {
            return start[pos];
        }

        public int GetUsed(int pos)
        {
            return used[pos];
        }

        public int GetWidth(int pos)
        {
            return width[pos];
        }

        public int GetHeight(int pos)
        {
            return height[pos];
        }

        /// <summary>
        /// Overwrites the slot at pos rather than appending; Start and Alloc arrive unsigned and
        /// are cast to int.
        /// </summary>
        public void Add(int pos, uint Start, uint Alloc, int Used,
                        int Width, int Height, bool Comp)
        {
            start[pos] = (int)Start;
            alloc[pos] = (int)Alloc;
            used[pos] = Used;
            width[pos] = Width;
            height[pos] = Height;
            comp[pos] = Comp;
        }

        #endregion methods
    }
}
