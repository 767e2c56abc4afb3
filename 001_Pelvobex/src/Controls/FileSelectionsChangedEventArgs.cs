/*
 * Carries a file count as event data; the constructor stores it once and the read-only Count
 * property returns it unchanged.
 */
using System;

namespace Pelvobex.Controls
{
    /// <summary>
    /// 文件数量改变事件对象
    /// </summary>
    public sealed class FileSelectionsChangedEventArgs : EventArgs
    {
        private int _count = 0;

        /// <summary>
        /// 初始文件类
        /// </summary>
        public FileSelectionsChangedEventArgs(int count)
        {
            // No range check is made, so zero or negative counts are kept as given.
            _count = count;
        }

        /// <summary>
        /// 返回文件数量
        /// </summary>
        public int Count
        {
            get { return _count; }
        }
    }
}
