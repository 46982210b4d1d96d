/*
 * Holds a framework version string and an optional release key, which is null when not supplied.
 */
using System;

namespace Core.Framework.Extension.Statistics
{
    public class DotNetVersion
    {
        public DotNetVersion(string version, int? releaseKey = null)
        {
            Version = version;
            ReleaseKey = releaseKey;
        }

        public string Version { get; }
        public int? ReleaseKey { get; }
    }
}
