namespace Core.Framework.Extension.Application.Instrumentation.Log
{
    public static class LogConstants
    {
        public static class DebugOutput
        {
            public static bool IsViewModelPerformanceLogEnabled { get; } =
                              #if DEBUG
                              Debugger.IsAttached &&
                              #endif
                              false // To write into log "I'm" performance of measured actions
                              ;

            public static bool IsUIThreadPerformanceLogEnabled { get; } =
                              #if DEBUG
                              Debugger.IsAttached &&
                              #endif
                              false // To write into log "I'm" performance of measured actions
                              ;

            public static bool IsLayoutUpdatesEnabled { get; } =
                              #if DEBUG
                              Debugger.IsAttached &&
                              #endif
                              false // To write into log "I'm" performance of measured actions
                              ;
        }
    }
}
