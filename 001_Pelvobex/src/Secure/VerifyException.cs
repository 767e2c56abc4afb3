using System;
using System.Runtime.Serialization;

namespace Pelvobex.Secure
{
    /// <summary>
    /// <para>Reports that a license is missing, invalid or expired.</para>
    /// </summary>
    [Serializable]
    public sealed class VerifyException : Exception
    {
        public VerifyException()
        { }

        public VerifyException( string message )
            : base(message)
        { }

        public VerifyException( string message, Exception innerException )
            : base(message, innerException)
        { }

        private VerifyException( SerializationInfo info, StreamingContext context )
            : base(info, context)
        { }
    }
}
