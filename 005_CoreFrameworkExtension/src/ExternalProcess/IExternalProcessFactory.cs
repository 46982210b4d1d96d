/*
 * Builds an IExternalProcess from a ProcessStartInfo, optionally with a handler that receives the
 * Process and an error-output string.
 */
using System;
using System.Diagnostics;

namespace Core.Framework.Extension.ExternalProcess
{
    public interface IExternalProcessFactory
    {
        IExternalProcess Create(ProcessStartInfo startInfo, Action<Process, string>? errorOutputHandler);
    }
}
