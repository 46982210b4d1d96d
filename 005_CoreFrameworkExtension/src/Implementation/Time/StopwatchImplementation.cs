/*
 * Wraps System.Diagnostics.Stopwatch and adds an IsStarted flag that follows Start, Restart and
 * Stop. Start resumes and adds to the existing Elapsed. Restart clears Elapsed to zero and runs.
 * Stop pauses the stopwatch but keeps Elapsed.
 */
using System;
using System.Diagnostics;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Implementation.Time
{
    public sealed class StopwatchImplementation : IStopwatch
    {
        private readonly Stopwatch _stopWatch;

        public StopwatchImplementation()
        {
            _stopWatch = new Stopwatch();
            IsStarted = false;
        }

        public TimeSpan Elapsed => _stopWatch.Elapsed;

        public bool IsStarted { get; private set; }

        public void Start()
        {
            IsStarted = true;
            _stopWatch.Start();
        }

        public void Restart()
        {
            IsStarted = true;
            _stopWatch.Restart();
        }

        public void Stop()
        {
            IsStarted = false;
            _stopWatch.Stop();
        }
    }
}
