// Stands in for the shell's link object (CLSID 00021401-0000-0000-C000-000000000046) on machines other than Windows: keeps what is set, and Save and Load write and read it in a plain file.
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace miriNex.Setup.Shell
{
    public class ShellLink : IShellLinkW, IPersistFile
    {
        private string _path = string.Empty;
        private string _arguments = string.Empty;
        private string _workingDirectory = string.Empty;
        private string _description = string.Empty;
        private string _iconLocation = string.Empty;
        private int _iconIndex;
        private string _currentFile;

        /// <summary>
        /// Like the other getters here, it appends to whatever the builder already holds, ignores
        /// cchMaxPath and fFlags, and leaves pfd empty. The shell's link object writes at most
        /// cchMaxPath characters and can fill pfd.
        /// </summary>
        public void GetPath(StringBuilder pszFile, int cchMaxPath, out WIN32_FIND_DATA pfd, SLGP_FLAGS fFlags)
        {
            pfd = default;
            pszFile.Append(_path);
        }

        public void GetDescription(StringBuilder pszName, int cchMaxName) => pszName.Append(_description);

        public void SetDescription(string pszName) => _description = pszName;

        public void GetWorkingDirectory(StringBuilder pszDir, int cchMaxPath) => pszDir.Append(_workingDirectory);

        public void SetWorkingDirectory(string pszDir) => _workingDirectory = pszDir;

        public void GetArguments(StringBuilder pszArgs, int cchMaxPath) => pszArgs.Append(_arguments);

        public void SetArguments(string pszArgs) => _arguments = pszArgs;

        public void GetIconLocation(StringBuilder pszIconPath, int cchIconPath, out int piIcon)
        {
            pszIconPath.Append(_iconLocation);
            piIcon = _iconIndex;
        }

        public void SetIconLocation(string pszIconPath, int iIcon)
        {
            _iconLocation = pszIconPath;
            _iconIndex = iIcon;
        }

        public void SetPath(string pszFile) => _path = pszFile;

        /// <summary>
        /// A null file name saves to the file last loaded or remembered.
        /// </summary>
        public void Save(string pszFileName, bool fRemember)
        {
            var fileName = pszFileName ?? _currentFile ?? throw new InvalidOperationException();
            File.WriteAllLines(fileName, new[] { _path, _arguments, _workingDirectory, _description, _iconLocation, _iconIndex.ToString() });
            if (fRemember)
                _currentFile = fileName;
        }

        /// <summary>
        /// dwMode is ignored, where the shell's link object opens the file in that access mode.
        /// </summary>
        public void Load(string pszFileName, int dwMode)
        {
            var lines = File.ReadAllLines(pszFileName);
            (_path, _arguments, _workingDirectory, _description, _iconLocation, _iconIndex) = (lines[0], lines[1], lines[2], lines[3], lines[4], int.Parse(lines[5]));
            _currentFile = pszFileName;
        }

        /// <summary>
        /// This member and each one below throw NotSupportedException, where the shell's link
        /// object implements them.
        /// </summary>
        public void GetCurFile(out string ppszFileName) => throw new NotSupportedException();

        public void GetClassID(out Guid pClassID) => throw new NotSupportedException();

        public int IsDirty() => throw new NotSupportedException();

        public void SaveCompleted(string pszFileName) => throw new NotSupportedException();

        public void GetIDList(out IntPtr ppidl) => throw new NotSupportedException();

        public void SetIDList(IntPtr pidl) => throw new NotSupportedException();

        public void GetHotkey(out short pwHotkey) => throw new NotSupportedException();

        public void SetHotkey(short wHotkey) => throw new NotSupportedException();

        public void GetShowCmd(out int piShowCmd) => throw new NotSupportedException();

        public void SetShowCmd(int iShowCmd) => throw new NotSupportedException();

        public void SetRelativePath(string pszPathRel, int dwReserved) => throw new NotSupportedException();

        public void Resolve(IntPtr hwnd, SLR_FLAGS fFlags) => throw new NotSupportedException();
    }
}
