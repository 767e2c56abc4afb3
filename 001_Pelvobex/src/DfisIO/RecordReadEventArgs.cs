using System;
using System.Collections.ObjectModel;

namespace Pelvobex.DfisIO
{
    /// <summary>
    /// Represents the data passed to the <see cref="DfisIOBase.RecordRead"/>
    /// event.
    /// </summary>
    public sealed class RecordReadEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs an instance of the <see cref="RecordReadEventArgs"/> class.
        /// </summary>
        /// <param name="fields">
        /// The fields of the record to read.
        /// </param>
        public RecordReadEventArgs(string[] fields)
        {
            // The collection wraps the array without copying it. Handlers cannot replace elements
            // through Fields, but later changes to the array by the reader show through.
            Fields = new ReadOnlyCollection<string>(fields);
        }

        #region Public Instance Properties

        /// <summary>
        /// Gets the fields.
        /// </summary>
        public ReadOnlyCollection<string> Fields { get; private set; }

        #endregion
    }
}
