namespace Pelvobex
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Exceptions thrown as a result of conversion failure.</summary>
    [Serializable]
    public sealed class ConversionException
        : Exception, ISerializable
    {
        /// <summary>Initializes an instance of the ConversionException class.</summary>
        public ConversionException()
            : base()
        {
            
        }

        /// <summary>Initializes an instance of the ConversionException class.</summary>
        public ConversionException(string message)
            : base(message)
        {
            
        }

        /// <summary>Initializes an instance of the ConversionException class.</summary>
        public ConversionException(string message, Exception innerException)
            : base(message, innerException)
        {
            
        }

        /// <summary>Initializes an instance of the ConversionException class.</summary>
        private ConversionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }
    }
}
