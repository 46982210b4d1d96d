using System;

namespace Core.Framework.Extension.Threading
{
    /// <summary>
    /// Schedules retries whose delay doubles with each retry; DelayElapsed is raised when the
    /// scheduled delay has passed.
    /// </summary>
    public interface IExponentialRetryScheduler
    {
        event Action DelayElapsed;

        bool IsMaxRetryReached(int retryCount);

        TimeSpan GetDelay(int retryCount);

        void Schedule(int retryCount);
    }
}
