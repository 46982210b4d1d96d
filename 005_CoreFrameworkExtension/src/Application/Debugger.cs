/*
 * Wraps the runtime debugger; calls to BreakIfAttached are dropped from callers compiled without
 * DEBUG, and otherwise break only while a debugger is attached.
 */
using System.Diagnostics;

namespace Core.Framework.Extension.Application;

public static class Debugger
{
    public static bool IsAttached
    {
        get => System.Diagnostics.Debugger.IsAttached;
    }

    public static void Break()
    {
        System.Diagnostics.Debugger.Break();
    }
    
    [Conditional("DEBUG")]
    public static void BreakIfAttached()
    {
        if (IsAttached)
        {
            Break();
        }
    }
}
