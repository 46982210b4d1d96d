/*
 * Reports the running operating system from Environment.OSVersion, both as its full version string
 * and as the bare version number.
 */
using System;
using Core.obdaVia.Contracts;
using Core.obdaVia.Contracts.Internal;

namespace miriNex.Setup.Diagnostic
{
    public class SetupOperationSystemInfoProvider : IObdaViaOperationSystemInfoProvider
    {
        public SetupOperationSystemInfoProvider()
        {
        }

        public string FriendlyName => $"{Environment.OSVersion.VersionString}";

        public string VersionName => $"{Environment.OSVersion.Version}";
    }
}
