using System;
using Core.Framework.Extension.Application.Instrumentation.Log;

namespace Core.Framework.Extension.Instrumentation
{
    public interface IStopwatchMeasurementsService
    {
        /// <summary>
        /// После окончания замера удобно воспользоваться using(){}
        /// </summary>
        IDisposable Measure(ILogger logger, string title, params object[] parameters);
    }
}
