namespace Pelvobex
{
    /// <summary>
    /// The reason for a <see cref="FileTypeException"/>.
    /// </summary>
    public enum FileTypeExceptionType
    {
        Undefined,
        NoImageFile,
        Invalid,
        OutOfRange
    }
}
