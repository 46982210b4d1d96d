/*
 * Mirrors the native find data layout field for field. The sequential order and the fixed-size
 * Unicode strings must match the native layout for GetPath to fill it correctly.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace miriNex.Setup.Shell
{
    /// <summary>
    /// The native find data that IShellLinkW.GetPath fills for the link's target.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WIN32_FIND_DATA
    {
        public uint dwFileAttributes;
        public FILETIME ftCreationTime;
        public FILETIME ftLastAccessTime;
        public FILETIME ftLastWriteTime;
        /// <summary>
        /// The file size is split into two halves: size = nFileSizeHigh * 2^32 + nFileSizeLow.
        /// </summary>
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        public uint dwReserved0;
        public uint dwReserved1;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string cFileName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
        public string cAlternateFileName;
    }
}
