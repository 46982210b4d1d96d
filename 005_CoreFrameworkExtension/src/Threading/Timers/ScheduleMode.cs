namespace Core.Framework.Extension.Threading.Timers
{
    /// <summary>
    /// How a dispatcher timer schedules its next tick.
    /// </summary>
    public enum ScheduleMode
    {
        /// <summary>
        /// The underlying timer is stopped on each tick and rearmed only after the handlers have
        /// run, so at least one interval lies between the end of a tick and the next one.
        /// </summary>
        WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks,

        /// <summary>
        /// The underlying timer keeps its period, so a tick is queued every interval whether or
        /// not the handlers of the previous one have run.
        /// </summary>
        DoNotWaitForHandlerCompletion
    }
}
