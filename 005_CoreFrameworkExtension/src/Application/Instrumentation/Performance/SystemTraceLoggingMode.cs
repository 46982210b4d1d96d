/*
 * Flags that choose trace logging at the start (1), the end (2), or both (3).
 */
using System;

namespace Core.Framework.Extension.Application.Instrumentation.Performance
{
    [Flags]
    public enum SystemTraceLoggingMode
    {
        None,
        LogStart,
        LogEnd,
    }
}
