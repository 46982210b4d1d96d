/*
 * Two ways to launch an executable with arguments. The first returns the process as an
 * IExternalProcess and accepts createNoWindow and an error-output callback. The second returns an
 * int and takes a general output callback. Each callback receives the Process and a string.
 */
using System;
using System.Diagnostics;

namespace Core.Framework.Extension.ExternalProcess
{
    public interface IExternalProcessRunner
    {
        IExternalProcess Run(
            string executablePath,
            string arguments,
            bool useShellExecute = false,
            bool createNoWindow = false,
            string? workingDirectory = null,
            Action<Process, string>? errorOutputHandler = null);

        int Run(
            string executablePath,
            string arguments,
            bool useShellExecute = false,
            string? workingDirectory = null,
            Action<Process, string>? outputHandler = null);
    }
}
