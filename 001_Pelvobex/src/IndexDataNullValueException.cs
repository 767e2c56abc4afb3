/*
 * A sealed, serializable exception that can carry the name of a field along with its message. The
 * field name survives serialization because GetObjectData writes it under "FieldName" and the
 * private constructor reads it back under the same key, so the two keys must stay identical.
 * Constructors without a fieldName parameter leave it null.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Pelvobex
{
    [Serializable]
    public sealed class IndexDataNullValueException: Exception, ISerializable
    {
        private string _fieldName;

        public IndexDataNullValueException() { }
        public IndexDataNullValueException(String message)
            : base(message)
        { }
        /// <summary>
        /// This delegates with a null inner exception so that _fieldName is assigned in only one
        /// constructor.
        /// </summary>
        public IndexDataNullValueException(String message, string fieldName)
            : this(message, fieldName, null)
        { }
        public IndexDataNullValueException(String message, Exception innerException)
            : base(message, innerException)
        { }
        public IndexDataNullValueException(String message, string fieldName, Exception innerException)
            : base(message, innerException)
        { _fieldName = fieldName; }
        private IndexDataNullValueException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { _fieldName = info.GetString("FieldName"); }
        [SecurityCritical()]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (null != info)
            {
                info.AddValue("FieldName", _fieldName);
            }
            // This runs even when info is null, so the base method's own argument handling
            // applies.
            base.GetObjectData(info, context);
        }
    }
}
