using System;
using System.Runtime.Serialization;

namespace Pelvobex.Secure
{
    /// <summary>
    /// <para>Reports a failure to read the registry.</para>
    /// </summary>
    [Serializable]
    public sealed class RegistryException : Exception
    {
        public RegistryException( string message, Exception innerException )
            : base(message, innerException)
        { }

        private RegistryException( SerializationInfo info, StreamingContext context )
            : base(info, context)
        { }
    }
}
