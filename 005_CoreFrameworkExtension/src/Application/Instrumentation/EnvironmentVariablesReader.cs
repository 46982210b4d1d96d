using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Core.Framework.Extension.Application.Instrumentation;

public static class EnvironmentVariablesReader
{
    /// <summary>
    /// The variables of one scope, each tagged with that scope as its source.
    /// </summary>
    public static IEnumerable<IEnvironmentVariable> GetVariables(EnvironmentVariableTarget target)
    {
        return Environment.GetEnvironmentVariables(target)
            .Cast<DictionaryEntry>()
            .Select(entry => new EnvironmentVariable(entry.Key.ToString(), entry.Value?.ToString(), target));
    }
}
