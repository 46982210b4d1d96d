/*
 * Contract for trace messages and for warnings carrying an exception.
 */
using System;

namespace Core.obdaVia.Contracts
{
    public interface IObdaViaLogger
    {
        void Trace(string message);
        void Warn(Exception exception, string message, bool includeStackTrace);
    }
}
