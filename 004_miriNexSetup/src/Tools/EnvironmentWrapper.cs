/*
 * Returns the process command-line arguments, program path first, from Environment.
 */
using System;

namespace miriNex.Setup.Tools
{
    public class EnvironmentWrapper : IEnvironmentWrapper
    {
        public string[] GetCommandLineArgs()
        {
            return Environment.GetCommandLineArgs();
        }
    }
}
