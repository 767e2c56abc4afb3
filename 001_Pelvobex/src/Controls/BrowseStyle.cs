namespace Pelvobex.Controls
{
    /// <summary>
    /// The dialog a file control's browse button opens.
    /// </summary>
    public enum BrowseStyle
    {
        FileOpen,
        File = FileOpen,
        FileSave,
        Folder
    }

    /// <summary>
    /// How a file control shows its path.
    /// </summary>
    public enum DisplayStyle
    {
        FullPathName,
        FileName,
        FileNameNoExtension
    }

    /// <summary>
    /// Where a file control's label sits: left of the input or above it.
    /// </summary>
    public enum LabelPositionStyle
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// What a <see cref="FileSystemBrowser"/> lets the user select.
    /// </summary>
    public enum FileSystemBrowseStyle
    {
        MultipleFiles,
        SingleFile,
        Directory
    }

    /// <summary>
    /// The file list view of a <see cref="FileSystemBrowser"/>.
    /// </summary>
    public enum FileView
    {
        List,
        Detail
    }

    /// <summary>
    /// Where to move in a list.
    /// </summary>
    public enum Navigate
    {
        First,
        Previous,
        Next,
        Last
    }
}
