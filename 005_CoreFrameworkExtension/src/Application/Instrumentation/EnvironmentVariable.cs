/*
 * Record of a variable's name, value and source target, compared by value.
 */
using System;

namespace Core.Framework.Extension.Application.Instrumentation;

public record EnvironmentVariable(string Name, string Value, EnvironmentVariableTarget Source) : IEnvironmentVariable { }
