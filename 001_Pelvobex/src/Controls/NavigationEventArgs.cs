using System;

namespace Pelvobex.Controls
{
    /// <summary>
    /// Provides data for the <see cref="NavigationEventHandler"/> events.
    /// </summary>
    public sealed class NavigationEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are fixed at construction and read-only, so a handler can't change where the
        /// move goes.
        /// </summary>
        private Navigate _navigateTo;
        private int _position;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="where">Indicates the location to move the control.</param>
        /// <param name="position">The location in the list to move to.</param>
        public NavigationEventArgs(Navigate where, int position)
        {
            _navigateTo = where;
            // The position is stored as given with no range check, so handlers must check it
            // against the list bounds themselves.
            _position = position;
        }

        /// <summary>
        /// Indicates the location in the list to move the control.
        /// </summary>
        public Navigate NavigateTo
        {
            get
            {
                return _navigateTo;
            }
        }

        /// <summary>
        /// Gets the index to which the list position should move.
        /// </summary>
        public int Position
        {
            get
            {
                return _position;
            }
        }
    }
}
