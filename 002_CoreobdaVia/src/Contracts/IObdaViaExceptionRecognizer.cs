/*
 * Contract that tests an exception as recognized or as report-only.
 */
using System;

namespace Core.obdaVia.Contracts
{
    public interface IObdaViaExceptionRecognizer
    {
        bool IsRecognized(Exception exception);
        bool IsReportOnlyException(Exception exception);
    }
}
