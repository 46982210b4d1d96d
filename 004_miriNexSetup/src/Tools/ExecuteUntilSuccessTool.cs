/*
 * Retries a delegate until a call completes without throwing, up to 20 attempts with a 100 ms
 * pause between them. Each failed attempt except the last logs a warning with the caller's name,
 * taken through CallerMemberName, and the attempt number. The last failure rethrows the original
 * exception. The overloads differ only in argument count and whether a result is returned. Pauses
 * block the calling thread, so a call that always fails sleeps about 1.9 s in total before it
 * throws.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.Tools
{
    public static class ExecuteUntilSuccessTool
    {
        /// <summary>
        /// Attempts are counted from 1, so 20 allows at most 19 retries after the first try.
        /// </summary>
        private const int ExecuteUntilSuccessAttemptsMaxCount = 20;
        private const int ExecuteUntilSuccessNewTryPauseInMilliseconds = 100;

        public static void Execute<TParam1>(Action<TParam1> actionToExecute, TParam1 param1,
            [CallerMemberName] string methodName = null)
        {
            for (var i = 1; i <= ExecuteUntilSuccessAttemptsMaxCount; i++)
            {
                try
                {
                    actionToExecute.Invoke(param1);
                }
                catch (Exception e)
                {
                    // On the last attempt the bare throw keeps the original exception and its
                    // stack trace instead of wrapping it.
                    if (i == ExecuteUntilSuccessAttemptsMaxCount)
                    {
                        throw;
                    }

                    // Example text: "Failed to execute [CopyFiles] on attempt #3. The next try
                    // will proceed after 100 ms." followed by the exception message.
                    Logger.Warn(e, string.Format(WarningTemplate, methodName, i, e.Message));
                    Thread.Sleep(ExecuteUntilSuccessNewTryPauseInMilliseconds);
                    continue;
                }

                // Reached only when the call did not throw, so the loop ends at the first success.
                break;
            }
        }

        public static void Execute<TParam1, TParam2>(Action<TParam1, TParam2> actionToExecute, TParam1 param1,
            TParam2 param2, [CallerMemberName] string methodName = null)
        {
            for (var i = 1; i <= ExecuteUntilSuccessAttemptsMaxCount; i++)
            {
                try
                {
                    actionToExecute.Invoke(param1, param2);
                }
                catch (Exception e)
                {
                    if (i == ExecuteUntilSuccessAttemptsMaxCount)
                    {
                        throw;
                    }

                    Logger.Warn(e, string.Format(WarningTemplate, methodName, i, e.Message));
                    Thread.Sleep(ExecuteUntilSuccessNewTryPauseInMilliseconds);
                    continue;
                }

                break;
            }
        }

        public static void Execute<TParam1, TParam2, TParam3>(Action<TParam1, TParam2, TParam3> actionToExecute,
            TParam1 param1, TParam2 param2, TParam3 param3, [CallerMemberName] string methodName = null)
        {
            for (var i = 1; i <= ExecuteUntilSuccessAttemptsMaxCount; i++)
            {
                try
                {
                    actionToExecute.Invoke(param1, param2, param3);
                }
                catch (Exception e)
                {
                    if (i == ExecuteUntilSuccessAttemptsMaxCount)
                    {
                        throw;
                    }

                    Logger.Warn(e, string.Format(WarningTemplate, methodName, i, e.Message));
                    Thread.Sleep(ExecuteUntilSuccessNewTryPauseInMilliseconds);
                    continue;
                }

                break;
            }
        }

        public static TResult Execute<TParam1, TResult>(Func<TParam1, TResult> funcToExecute, TParam1 param1,
            [CallerMemberName] string methodName = null)
        {
            // Set only by a successful call; if every call fails, the final attempt rethrows, so
            // the default is not what callers get back.
            var result = default(TResult);
            for (var i = 1; i <= ExecuteUntilSuccessAttemptsMaxCount; i++)
            {
                try
                {
                    result = funcToExecute.Invoke(param1);
                }
                catch (Exception e)
                {
                    if (i == ExecuteUntilSuccessAttemptsMaxCount)
                    {
                        throw;
                    }

                    Logger.Warn(e, string.Format(WarningTemplate, methodName, i, e.Message));
                    Thread.Sleep(ExecuteUntilSuccessNewTryPauseInMilliseconds);
                    continue;
                }

                break;
            }

            return result;
        }

        public static TResult Execute<TParam1, TParam2, TResult>(Func<TParam1, TParam2, TResult> funcToExecute,
            TParam1 param1, TParam2 param2, [CallerMemberName] string methodName = null)
        {
            var result = default(TResult);
            for (var i = 1; i <= ExecuteUntilSuccessAttemptsMaxCount; i++)
            {
                try
                {
                    result = funcToExecute.Invoke(param1, param2);
                }
                catch (Exception e)
                {
                    if (i == ExecuteUntilSuccessAttemptsMaxCount)
                    {
                        throw;
                    }

                    Logger.Warn(e, string.Format(WarningTemplate, methodName, i, e.Message));
                    Thread.Sleep(ExecuteUntilSuccessNewTryPauseInMilliseconds);
                    continue;
                }

                break;
            }

            return result;
        }

        /// <summary>
        /// The doubled braces survive this first Format as {0}, {1} and {2}, so only the pause is
        /// filled in here, and the method, attempt and message are filled in for each warning.
        /// </summary>
        private static readonly string WarningTemplate = string.Format("Failed to execute [{{0}}] on attempt #{{1}}. The next try will proceed after {0} ms. {{2}}",
            ExecuteUntilSuccessNewTryPauseInMilliseconds);

        /// <summary>
        /// Created during static initialization, so the logger factory has to work before the first
        /// Execute call.
        /// </summary>
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger("ExecuteUntilSuccessTool");
    }
}
