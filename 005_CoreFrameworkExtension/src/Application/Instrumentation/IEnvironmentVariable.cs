/*
 * An environment variable's name, its value, and the scope it was read from.
 */
using System;

namespace Core.Framework.Extension.Application.Instrumentation;

public interface IEnvironmentVariable
{
    string Name { get; }

    string Value { get; }

    EnvironmentVariableTarget Source { get; }
}
