/*
 * A sealed, serializable exception type that offers the usual message and inner-exception
 * constructors and nothing beyond them.
 */
using System;
using System.Runtime.Serialization;

namespace Pelvobex
{
    [Serializable]
    public sealed class IndexDataException : Exception
    {
        public IndexDataException() { }
        public IndexDataException(String message)
            : base(message)
        { }
        public IndexDataException(String message, Exception innerException)
            : base(message, innerException)
        { }
        /// <summary>
        /// This is private because the class is sealed, and the serialization runtime still calls
        /// it when it rebuilds a serialized instance.
        /// </summary>
        private IndexDataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
