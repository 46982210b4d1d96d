/*
 * Wraps the file and folder calls setup needs, so callers can query, create, read, move, copy,
 * delete and enumerate through one interface.
 */
using System;
using System.Collections.Generic;

namespace miriNex.Setup.FileSystem
{
    public interface ISetupFileSystemService
    {
        Version GetFileVersion(string path);
        
        bool ExistsFolder(string path);

        bool ExistsFile(string path);

        IFileStreamWrapper CreateFile(string path);

        string ReadAllText(string path, System.Text.Encoding encoding);

        void CreateFolder(string path);

        void MoveFolder(string sourcePath, string targetPath, bool overwrite);

        void MoveFile(string sourcePath, string targetPath, bool overwrite, bool throwOnError);

        void CopyFile(string sourcePath, string targetPath, bool overwrite);

        /// <summary>
        /// Both delete calls take throwOnError and return a boolean. MoveFile also takes that flag
        /// but returns nothing.
        /// </summary>
        bool DeleteFile(string path, bool throwOnError);

        bool DeleteFolder(string path, bool recursive, bool throwOnError);

        string GetOrCreateDirectory(string targetPath);

        string CreateTempPathFromPath(string path, string suffix);

        /// <summary>
        /// Enumeration takes a search pattern and a System.IO.SearchOption, as the System.IO
        /// enumeration methods do.
        /// </summary>
        IEnumerable<string> EnumerateFiles(string folderPath, string searchPattern, System.IO.SearchOption searchOption);

        IEnumerable<string> EnumerateDirectories(string folderPath, string searchPattern, System.IO.SearchOption searchOption);
    }
}
