/*
 * Grows a list of ushort arrays on demand. Add appends at the current count through SetAtGrow,
 * which calls SetSize to enlarge the backing array whenever the index reaches the count. The
 * backing array holds four slots per unit of capacity, plus one extra slot after any regrowth.
 */
using System;
using System.Runtime.InteropServices;

namespace Pelvobex.Imager
{
    [ComVisible(false)]
    internal class CPtrArray
    {
        public ushort[][] m_pData;
        private int m_nSize;
        public int m_nMaxSize;
        private int m_nGrowBy;

        #region methods

        private void SetSize(int nNewSize, int nGrowBy)
        {
            if (nGrowBy != -1)
            {
                m_nGrowBy = nGrowBy;
            }
            if (nNewSize == 0)
            {
                m_nSize = m_nMaxSize = 0;
                // fine if null
                return;
            }
            if (m_pData == null)
            {
                // The first allocation is exact: the first Add passes nNewSize 1, giving 4 slots
                // with size and capacity both 1.
                m_pData = new ushort[nNewSize * 4][];
                m_nSize = m_nMaxSize = nNewSize;
            }
            else if (nNewSize <= m_nMaxSize)
            {
                m_nSize = nNewSize;
                //nothing to do
            }
            else
            {
                int growBy = m_nGrowBy;
                if (growBy == 0)
                {
                    // With no stored step, growth scales with the count. Going from 1 to 2
                    // elements, 1/8 is 0, so the step is 4 and the new capacity is 5, giving 21
                    // slots with the first 4 copied over.
                    nGrowBy = Math.Min(1024, Math.Max(4, m_nSize / 8));
                }
                int nNewMax;
                if (nNewSize < m_nMaxSize + nGrowBy)
                {
                    nNewMax = m_nMaxSize + nGrowBy;  // granularity
                }
                else
                {
                    nNewMax = nNewSize;  // no slush

                }
                ushort[][] pNewData = new ushort[nNewMax * 4 + 1][];
                Array.Copy(m_pData, pNewData, m_nSize * 4);
                // copy new data from old
                m_pData = pNewData;
                m_nSize = nNewSize;
                m_nMaxSize = nNewMax;
            }
        }

        /// <summary>
        /// Reads the backing array directly, so the index is checked only against the array length,
        /// not against the count.
        /// </summary>
        public ushort[] ElementAt(int nIndex)
        {
            return m_pData[nIndex];
        }

        public void SetAtGrow(int nIndex, ushort[] newElement)
        {
            if (nIndex >= m_nSize)
            {
                SetSize(nIndex + 1, -1);
            }
            m_pData[nIndex] = newElement;
        }

        public int Add(ushort[] newElement)
        {
            int nIndex = m_nSize;
            SetAtGrow(nIndex, newElement);
            return nIndex;
        }

        #endregion methods
    }
}
