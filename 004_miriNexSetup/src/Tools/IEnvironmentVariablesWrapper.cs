/*
 * Returns environment variables from the given targets as a name-to-value dictionary.
 */
using System;
using System.Collections.Generic;

namespace miriNex.Setup.Tools
{
    public interface IEnvironmentVariablesWrapper
    {
        Dictionary<string, string> GetEnvironmentVariables(EnvironmentVariableTarget[] sources);
    }
}
