using System;
using System.Diagnostics;

namespace Core.Framework.Extension.Application.Instrumentation.Log
{
    /// <summary>
    /// Logs the time from its creation to its disposal under its label.
    /// </summary>
    public sealed class EnabledTimeLog : IDisposable
    {
        private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(TimeLog));

        private readonly string _label;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public EnabledTimeLog(string label)
        {
            _label = label;
        }

        public void Dispose()
        {
            _stopwatch.Stop();
            Logger.Info($"{_label}: {_stopwatch.ElapsedMilliseconds} ms");
        }
    }
}
