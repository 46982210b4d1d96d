using System.IO;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;
using System;
using System.Diagnostics;

namespace miriNex.Setup.Tools
{
    /// <summary>
    /// A better utility to run external processes
    /// It logs all outputs and all input commands of input
    /// </summary>
    public class ExternalProcess : IExternalProcess
    {
        private readonly string _executableFile;
        private readonly ISetupLogger _logger;

        public ExternalProcess(string executableFile)
        {
            _executableFile = executableFile;
            _logger = SetupLoggerFactory.GetClassLogger("ExternalProcess");
        }

        /// <summary>
        /// Runs an external process and returns with his error code
        /// </summary>
        public int Run(params string[] args)
        {
            // Arguments are joined with single spaces and not quoted here, so callers must quote
            // values that contain spaces.
            var arguments = string.Join(" ", args);
            _logger.Info("Starting external process " + _executableFile + " with arguments " + arguments);

            // Stdin is redirected and closed once started, so a child that reads it gets end of
            // input instead of waiting on console input from the user.
            using var process = Process.Start(new ProcessStartInfo(_executableFile)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                Arguments = arguments
            });

            if (process == null)
            {
                throw new InvalidOperationException("Unable to start \"" + Path.GetFileName(_executableFile) + "\"");
            }

            process.StandardInput.Close();
            _logger.Info("External process successfully started");

            // Use tasks for reading, so it doesn't pile up the output buffers and block the process
            
            var outputTask = Task<string>.Factory.StartNew(process.StandardOutput.ReadToEnd);
            // Both streams are drained at the same time; reading one after the other could
            // deadlock if the child fills the other pipe's buffer.
            var errorsTask = Task<string>.Factory.StartNew(process.StandardError.ReadToEnd);

            // Output is read to its end only after exit, so ExitCode is valid and both texts are
            // complete.
            process.WaitForExit();

            var output = outputTask.Result;
            var errors = errorsTask.Result;
            _logger.Info($"Process [{_executableFile} {arguments}] exited with code [{process.ExitCode}]");

            // Output is logged after the exit line, once the process has finished, not while it
            // streams.
            LogOutput(output, false);
            LogOutput(errors, true);

            return process.ExitCode;
        }

        private void LogOutput(string output, bool isError)
        {
            if (string.IsNullOrWhiteSpace(output))
            {
                return;
            }

            // Normalizes line endings and indents continuation lines, so multi-line output stays
            // grouped in one log entry.
            var message = output.Trim().Replace("\r\n", "\n").Replace("\n", Environment.NewLine + "\t\t");
            if (isError)
            {
                _logger.Error(message);
            }
            else
            {
                _logger.Info(message);
            }
        }

        /// <summary>
        /// Returns whether a process object was obtained; it does not wait for the process or check
        /// its exit code.
        /// </summary>
        public bool RunInShell(string commandLine)
        {
            using var process = Process.Start(new ProcessStartInfo
            {
                FileName = _executableFile,
                Arguments = commandLine,
                UseShellExecute = true
            });
            return process != null;
        }
    }
}
