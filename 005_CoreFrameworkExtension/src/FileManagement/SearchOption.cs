namespace Core.Framework.Extension.FileManagement
{
    /// <summary>
    /// Whether a file search looks into subfolders; DirectoryService maps it to System.IO.SearchOption.
    /// </summary>
    public enum SearchOption
    {
        TopDirectoryOnly,
        AllDirectories
    }
}
