using System;

namespace miriNex.Setup.Shell
{
    [Flags]
    public enum SLGP_FLAGS
    {
        /// <summary>
        /// Zero means no flags; combine the others with bitwise or.
        /// </summary>
        SLGP_NONE = 0,

        // Retrieves the standard short (8.3 format) file name
        SLGP_SHORTPATH = 0x1,

        // Retrieves the Universal Naming Convention (UNC) path name of the file
        SLGP_UNCPRIORITY = 0x2,

        // Retrieves the raw path name. A raw path is something that might not exist and may include environment variables that need to be expanded
        SLGP_RAWPATH = 0x4,

        // Retrieves the path that is relative to the .lnk file path.
        SLGP_RELATIVEPRIORITY = 0x8
    }
}
