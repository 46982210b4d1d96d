namespace Core.Framework.Extension.FileAssociation
{
    /// <summary>
    /// What a file association registers: the extension (with its dot), the ProgId it points to,
    /// the command that opens a file and, when set, the icon shown for it.
    /// </summary>
    public class FileAssociationArgs
    {
        public FileAssociationArgs(string extension, string progId, string openCommand)
        {
            Extension = extension;
            ProgId = progId;
            OpenCommand = openCommand;
        }

        public string Extension { get; }
        public string ProgId { get; }
        public string OpenCommand { get; }
        public string? DefaultIconPath { get; set; }
    }
}
