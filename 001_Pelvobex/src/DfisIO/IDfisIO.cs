namespace Pelvobex.DfisIO
{
    /// <summary>Reads and writes the records of a DFIS file.</summary>
    public interface IDfisIO
    {
        /// <summary>Reads the next record; null at the end of the file.</summary>
        string[] Read();

        /// <summary>Writes a record whose fields begin at start.</summary>
        void Write(string[] fields, int start, ref string outFile);
    }

    /// <summary>Gives the records that failed to load.</summary>
    public interface IDfisErrorInfo
    {
        ErrorRecordsCollection Errors { get; }
    }
}
