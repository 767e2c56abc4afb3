namespace Pelvobex
{
    /// <summary>
    /// Line-end format of a text file.
    /// </summary>
    public enum FileFormat
    {
        Unknown,
        PC,
        Netscape,
        Mac,
        Unix
    }
}
