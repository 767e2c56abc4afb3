namespace Pelvobex.DfisIO
{
    using System.Collections.ObjectModel;

    /// <summary>The DFIS file types (0 to 99999) whose image file is not written.</summary>
    public sealed class NoFilesCollection : Collection<int>
    {
    }
}
