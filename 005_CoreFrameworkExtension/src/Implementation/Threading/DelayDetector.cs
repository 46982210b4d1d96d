/*
 * Acts as a watchdog: each Detect restarts a main-thread timer, so Delay fires only when a full
 * Interval passes without another Detect call. The Tick handler stops the timer, which means Delay
 * fires at most once per Detect. Set Interval before calling Detect.
 */
using System;
using Core.Framework.Extension.Implementation.Threading.Timers;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading
{
    public class DelayDetector : IDelayDetector
    {
        private readonly IMainThreadTimer _mainThreadTimer;

        public DelayDetector(IMainThreadTimerFactory timerFactory)
        {
            _mainThreadTimer = timerFactory.Create(ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks, false);
            _mainThreadTimer.Tick += MainThreadTimerOnTick;
        }

        public TimeSpan Interval
        {
            set => _mainThreadTimer.Interval = value;
        }

        public event Action Delay;

        public void Detect()
        {
            // Stopping before starting resets the countdown if the timer is already running.
            _mainThreadTimer.Stop();
            _mainThreadTimer.Start();
        }

        private void MainThreadTimerOnTick()
        {
            _mainThreadTimer.Stop();
            Delay?.Invoke();
        }
    }
}
