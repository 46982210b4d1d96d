/*
 * Merges environment variables from several scopes into one dictionary of strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace miriNex.Setup.Tools
{
    public class EnvironmentVariablesWrapper : IEnvironmentVariablesWrapper
    {
        public Dictionary<string, string> GetEnvironmentVariables(EnvironmentVariableTarget[] sources)
        {
            if (sources.Length == 0)
            {
                // No sources means every EnvironmentVariableTarget value, in enum order: Process,
                // User, Machine.
                sources = (EnvironmentVariableTarget[])Enum.GetValues(typeof(EnvironmentVariableTarget));
            }

            var environmentVariables = new List<Dictionary<string, string>>();

            foreach (var source in sources)
            {
                var environmentSourceVariables = Environment.GetEnvironmentVariables(source);
                environmentVariables.Add(ConvertToDictionary(environmentSourceVariables));
            }

            // Grouping keeps the value from the first source listed; example: a variable set in
            // both Process and Machine takes the Process value. Keys compare case-sensitively
            // here, so names that differ in case stay separate.
            return environmentVariables
                .SelectMany(dictionary => dictionary)
                .ToLookup(variable => variable.Key, variable => variable.Value)
                .ToDictionary(group => group.Key, group => group.First());
        }

        /// <summary>
        /// Copies a non-generic dictionary to strings, skipping empty keys and keeping null values
        /// as null.
        /// </summary>
        private static Dictionary<string, string> ConvertToDictionary(IDictionary dictionary)
        {
            var output = new Dictionary<string, string>();

            foreach (DictionaryEntry entry in dictionary)
            {
                var key = entry.Key.ToString();
                if (!string.IsNullOrEmpty(key))
                {
                    output.Add(key, entry.Value?.ToString());
                }
            }

            return output;
        }
    }
}
