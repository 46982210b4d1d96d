/*
 * Resolves a host name to its IP addresses as strings by wrapping the asynchronous DNS begin/end
 * pair in a task, and logs the outcome. A resolution failure is logged and becomes an empty array,
 * so the returned task does not fault on DNS errors.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Web.China
{
    public sealed class SystemHostAddressResolver : IHostAddressResolver
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(SystemHostAddressResolver));

        public Task<string[]> ResolveAsync(string hostName)
        {
            return Task.Factory.FromAsync(Dns.BeginGetHostAddresses, Dns.EndGetHostAddresses, hostName, null)
                .ContinueWith(resolveTask => GetAddresses(resolveTask, hostName),
                              TaskScheduler.Default);
        }

        private static string[] GetAddresses(Task<IPAddress[]> resolveTask, string hostName)
        {
            if (resolveTask.Status == TaskStatus.RanToCompletion)
            {
                var addresses = resolveTask.Result.Select(hostAddress => hostAddress.ToString())
                                           .ToArray();

                Logger.Info("Resolved host addresses for " + hostName + ": [" + string.Join(", ", addresses) + "]");

                return addresses;
            }

            Logger.InfoFailure(resolveTask, "Unable to resolve the ip addresses of " + hostName + ".");
            // Failure is signalled by an empty array rather than null, so callers can enumerate
            // the result without a null check.
            return new string[0];
        }
    }
}
