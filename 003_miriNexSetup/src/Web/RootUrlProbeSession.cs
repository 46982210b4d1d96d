/*
 * Probes several root urls at once and reports each finished probe to a callback, with all
 * continuations running on one supplied scheduler. For more than one url, Start schedules a task
 * that launches one probe per url and attaches a result handler to each. That task completes once
 * every handler has run. Probes that fault or are cancelled are only logged and never reach the
 * callback.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Web
{
    /// <summary>
    /// Outcome of one probe; the elapsed time is carried for failed probes too and is logged by
    /// RootUrlSelection when it demotes them.
    /// </summary>
    public readonly struct RootUrlProbeResult
    {
        public RootUrlProbeResult(string rootUrl, bool isSuccessful, long elapsedMilliseconds)
        {
            RootUrl = rootUrl;
            IsSuccessful = isSuccessful;
            ElapsedMilliseconds = elapsedMilliseconds;
        }

        public string RootUrl { get; }

        public bool IsSuccessful { get; }

        public long ElapsedMilliseconds { get; }
    }

    internal sealed class RootUrlProbeSession
    {
        public const int TimeoutMilliseconds = 3000;

        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(RootUrlProbeSession));
        private static readonly TimeSpan Timeout = TimeSpan.FromMilliseconds(TimeoutMilliseconds);

        private readonly Action<RootUrlProbeResult> _probeResultHandler;
        private readonly TaskFactory _probeTaskFactory;
        private readonly TaskScheduler _probeScheduler;
        private readonly IRootUrlProbe _rootUrlProbe;

        public RootUrlProbeSession(
            IRootUrlProbe rootUrlProbe,
            TaskScheduler probeScheduler,
            Action<RootUrlProbeResult> probeResultHandler)
        {
            _rootUrlProbe = rootUrlProbe;
            _probeScheduler = probeScheduler;
            _probeTaskFactory = new TaskFactory(probeScheduler);
            _probeResultHandler = probeResultHandler;
        }

        public Task Start(string[] rootUrls, string relativeUri)
        {
            // With zero or one url there is nothing to rank, so an already completed task is
            // returned and the callback is never called.
            if (rootUrls.Length <= 1)
            {
                Logger.Info("A single root url is configured, probing is skipped.");

                return Extensions.TaskExtensions.CompletedTask;
            }

            Logger.Info("Probing " + rootUrls.Length.ToString(CultureInfo.InvariantCulture) + " root urls for " + relativeUri + " with a timeout of " + TimeoutMilliseconds.ToString(CultureInfo.InvariantCulture) + "ms.");

            // StartNew runs ProbeInParallel on the probe scheduler and yields a task of a task.
            // Unwrap makes the returned task finish only when all probes have been handled, not
            // merely started.
            return _probeTaskFactory.StartNew(() => ProbeInParallel(rootUrls, relativeUri)).Unwrap();
        }

        private Task ProbeInParallel(string[] rootUrls, string relativeUri)
        {
            Task[] probeTasks = rootUrls.Select(rootUrl => Probe(rootUrl, relativeUri)).ToArray();

            return _probeTaskFactory.ContinueWhenAll(probeTasks, _ => Logger.Info("Probing of the root urls completed."));
        }

        private Task Probe(string rootUrl, string relativeUri)
        {
            // The continuation runs for every outcome of the probe task and on the probe
            // scheduler, so the handler and the callback it invokes execute there.
            return _rootUrlProbe
                .ProbeAsync(rootUrl, relativeUri, Timeout)
                .ContinueWith(probeTask => HandleProbeResult(probeTask, rootUrl), _probeScheduler);
        }

        private void HandleProbeResult(Task<RootUrlProbeResult> probeTask, string rootUrl)
        {
            if (probeTask.Status != TaskStatus.RanToCompletion)
            {
                Logger.WarnFailure(probeTask, "Probing of " + rootUrl + " failed.");

                return;
            }

            _probeResultHandler(probeTask.Result);
        }
    }
}
