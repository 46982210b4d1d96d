/*
 * Supplies an identifier built from the machine name and domain-qualified user name when the mode
 * is Enabled, and taken from the wrapped provider in any other mode. The mode is fixed at
 * construction, but Id is recomputed on every read.
 */
using System;
using Core.Framework.Extension.Application.Instrumentation;

namespace Core.Framework.Extension.Implementation.Instrumentation
{
    public class DebugUserMachineIdProvider : IDebugUserMachineIdProvider
    {
        private readonly DebugUserMachineIdMode _debugUserMachineIdMode;
        private readonly IUserMachineIdProvider _userMachineIdProvider;

        public DebugUserMachineIdProvider(DebugUserMachineIdMode debugUserMachineIdMode, IUserMachineIdProvider userMachineIdProvider)
        {
            _debugUserMachineIdMode = debugUserMachineIdMode;
            _userMachineIdProvider = userMachineIdProvider;
        }

        public string Id
        {
            get { return GetId(); }
        }

        private string GetId()
        {
            if (_debugUserMachineIdMode == DebugUserMachineIdMode.Enabled)
            {
                return GetFullId();
            }
            return _userMachineIdProvider.Id;
        }

        private static string GetFullId()
        {
            // Example result: "Machine Name: HOST; User Name: DOMAIN\name".
            return "Machine Name: " + Environment.MachineName + "; User Name: " + Environment.UserDomainName + @"\" +
                   Environment.UserName;
        }
    }
}
