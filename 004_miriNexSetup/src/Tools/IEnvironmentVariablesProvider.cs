/*
 * Looks up one environment variable across the listed targets; the result may be null.
 */
using System;

namespace miriNex.Setup.Tools
{
    public interface IEnvironmentVariablesProvider
    {
        string? Get(string key, params EnvironmentVariableTarget[] sources);
    }
}
