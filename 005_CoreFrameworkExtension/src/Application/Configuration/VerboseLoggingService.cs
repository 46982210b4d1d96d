/*
 * Holds one settable flag for full logging, registered as a single shared instance under both the
 * provider and the service interface.
 */
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Application.Configuration
{
    [Export(InstanceKind.Singleton, typeof(IVerboseLoggingProvider), typeof(IVerboseLoggingService))]
    public class VerboseLoggingService : IVerboseLoggingProvider, IVerboseLoggingService
    {
        public bool IsFullLogEnabled { get; set; }
    }
}
