/*
 * Reports the newest .NET Framework found under the NDP registry key of the local machine. The
 * v4\Full key is checked first, by its Release number and then its Install flag, and then
 * v4\Client by its Install flag. Only when neither yields a version are the older per-version
 * subkeys listed. Any exception, a missing NDP key included, yields the shared unknown version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Framework.Extension.Statistics;
using Microsoft.Win32;

namespace miriNex.Setup.Statistics
{
    public class DotNetVersionsDetector : IDotNetVersionsDetector
    {
        //(!) note: https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed
        private static readonly DotNetVersion UnknownVersion = new DotNetVersion("unknown");
        
        public DotNetVersion GetLatestVersion()
        {
            var dotnetVersions = new List<DotNetVersion>();

            try
            {
                using (var ndpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
                {
                    if (ndpKey is null)
                    {
                        return UnknownVersion;
                    }

                    // A v4 version found here returns at once, so older subkeys are read only when
                    // v4 yields nothing.
                    using (var key = ndpKey.OpenSubKey(@"v4\Full\"))
                    {
                        if (key != null)
                        {
                            var dotnetVersion = TryGet45PlusVersion(key);
                            if (dotnetVersion != null)
                            {
                                return dotnetVersion;
                            }

                            dotnetVersion = TryGet4FullProfile(key);
                            if (dotnetVersion != null)
                            {
                                return dotnetVersion;
                            }
                        }
                    }

                    using (var key = ndpKey.OpenSubKey(@"v4\Client\"))
                    {
                        if (key != null)
                        {
                            var dotnetVersion = TryGet4ClientProfile(key);
                            if (dotnetVersion != null)
                            {
                                return dotnetVersion;
                            }
                        }
                    }

                    // Each remaining subkey becomes a name such as "v3.5_sp1"; a missing SP value,
                    // or a subkey that fails to open, gives sp0.
                    foreach (var versionKeyName in ndpKey.GetSubKeyNames().Except(new[] { "CDF", "v4", "v4.0" }))
                    {
                        using var versionKey = ndpKey.OpenSubKey(versionKeyName);
                        var sp = Convert.ToInt32(versionKey?.GetValue("SP", 0));
                        var version = new DotNetVersion($"{versionKeyName}_sp{sp}");
                        dotnetVersions.Add(version);
                    }
                }

                // Takes the last name in the order GetSubKeyNames returned; with no names left,
                // Last throws and the catch turns that into the unknown version.
                return dotnetVersions.Last();
            }
            catch (Exception)
            {
                return UnknownVersion;
            }
        }

        /// <summary>
        /// GetValue gives null when Release is absent, and Convert.ToInt32(null) is 0, which passes
        /// no threshold, so null comes back and the caller goes on to the Install check.
        /// </summary>
        private static DotNetVersion TryGet45PlusVersion(RegistryKey ndpKey)
        {
            var releaseKey = Convert.ToInt32(ndpKey.GetValue("Release"));
            var dotnetVersionName = default(string);

            // Thresholds are tested from the highest down, so the first match is the highest
            // version reached; example: 461814 fails 528040, passes 461808 and gives "4.7.2".
            if (releaseKey >= 528040)
            {
                dotnetVersionName = "4.8 or later";
            }
            else if (releaseKey >= 461808)
            {
                dotnetVersionName = "4.7.2";
            }
            else if (releaseKey >= 461308)
            {
                dotnetVersionName = "4.7.1";
            }
            else if (releaseKey >= 460798)
            {
                dotnetVersionName = "4.7";
            }
            else if (releaseKey >= 394802)
            {
                dotnetVersionName = "4.6.2";
            }
            else if (releaseKey >= 394254)
            {
                dotnetVersionName = "4.6.1";
            }
            else if (releaseKey >= 393295)
            {
                dotnetVersionName = "4.6";
            }
            else if (releaseKey >= 379893)
            {
                dotnetVersionName = "4.5.2";
            }
            else if (releaseKey >= 378675)
            {
                dotnetVersionName = "4.5.1";
            }
            else if (releaseKey >= 378389)
            {
                dotnetVersionName = "4.5";
            }

            if (dotnetVersionName is not null)
            {
                return new DotNetVersion(dotnetVersionName, releaseKey);
            }

            return null;
        }

        /// <summary>
        /// Only an Install value of exactly 1 counts; a missing value converts to 0 and gives null.
        /// </summary>
        private static DotNetVersion TryGet4FullProfile(RegistryKey ndpKey)
        {
            var install = Convert.ToInt32(ndpKey.GetValue("Install"));

            if (install != 1)
            {
                return null;
            }

            return new DotNetVersion("4.0 Full Profile");
        }

        /// <summary>
        /// Same Install rule as TryGet4FullProfile, applied to the v4\Client key.
        /// </summary>
        private static DotNetVersion TryGet4ClientProfile(RegistryKey ndpKey)
        {
            var install = Convert.ToInt32(ndpKey.GetValue("Install"));
            if (install != 1)
            {
                return null;
            }

            return new DotNetVersion("4.0 Client Profile");
        }
    }
}
