/*
 * Looks up one environment variable by name, ignoring case, across the requested targets.
 */
using System;
using System.Linq;

namespace miriNex.Setup.Tools
{
    public class EnvironmentVariablesProvider : IEnvironmentVariablesProvider
    {
        private readonly IEnvironmentVariablesWrapper _environmentVariablesWrapper;

        public EnvironmentVariablesProvider(IEnvironmentVariablesWrapper environmentVariablesWrapper)
        {
            _environmentVariablesWrapper = environmentVariablesWrapper;
        }

        /// <summary>
        /// With no sources, every target is read. A missing key yields the default KeyValuePair,
        /// whose Value is null. When names differ only in case, the first in dictionary order wins.
        /// </summary>
        public string Get(string key, params EnvironmentVariableTarget[] sources)
        {
            var environmentVariables = _environmentVariablesWrapper.GetEnvironmentVariables(sources);
            var environmentVariable = environmentVariables
                .FirstOrDefault(item => item.Key.Equals(key, StringComparison.OrdinalIgnoreCase));

            return environmentVariable.Value;
        }
    }
}
