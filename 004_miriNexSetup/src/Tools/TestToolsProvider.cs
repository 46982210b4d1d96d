/*
 * Reads two user-scope environment variables once, at construction, into flags for showing test
 * tools and writing logs.
 */
using System;

namespace miriNex.Setup.Tools
{
    public class TestToolsProvider : ITestToolsProvider
    {
        private const string ShowTestToolsKey = "mirinex-test-tools";
        private const string WriteLogsKey = "mirinex-logs";

        private readonly IEnvironmentVariablesProvider _environmentVariablesProvider;

        public TestToolsProvider(IEnvironmentVariablesProvider environmentVariablesProvider)
        {
            _environmentVariablesProvider = environmentVariablesProvider;
            ShowTestTools = ReadEnvironmentVariable(ShowTestToolsKey);
            WriteLogs = ReadEnvironmentVariable(WriteLogsKey);
        }

        public bool ShowTestTools { get; }

        public bool WriteLogs { get; }

        /// <summary>
        /// A flag is true only for the exact value "1". A missing variable, other text such as
        /// "true", or any exception while reading gives false. Changes after construction are not
        /// seen.
        /// </summary>
        private bool ReadEnvironmentVariable(string key)
        {
            try
            {
                return _environmentVariablesProvider.Get(key, EnvironmentVariableTarget.User) == "1";
            }
            catch
            {
                return false;
            }
        }
    }
}
