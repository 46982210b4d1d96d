using System;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.Web
{
    /// <summary>
    /// Uses the root url that answered the probe first. When a consumer fails on a root url, that
    /// url is marked Bad and the consumer is tried again on the next one, at most once for each
    /// allowed url; after that the last failure is thrown.
    /// </summary>
    public sealed class BestRootUrlService : IBestRootUrlService
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(BestRootUrlService));

        private readonly IRootUrlProbe _rootUrlProbe;
        private readonly RootUrlSelection _selection;

        public BestRootUrlService(string[] rootUrls, IRootUrlProbe rootUrlProbe)
        {
            _selection = new RootUrlSelection(rootUrls);
            _rootUrlProbe = rootUrlProbe;
        }

        public int RootUrlsCount => _selection.AllowedCount;

        public Task ProbeRootUrls(string relativeUri)
        {
            return new RootUrlProbeSession(_rootUrlProbe, TaskScheduler.Default, _selection.ApplyProbeResult).Start(_selection.GetPriorityOrderedRootUrls(), relativeUri);
        }

        public async Task ExecuteWithBestRootUrl(Func<string, Task> rootUrlConsumer)
        {
            for (int attempt = 1; ; attempt++)
            {
                string rootUrl = _selection.CurrentRootUrl;
                try
                {
                    await rootUrlConsumer(rootUrl).ConfigureAwait(false);

                    return;
                }
                catch (Exception exception)
                {
                    Logger.Info(exception, "Using the root url " + rootUrl + " failed.");
                    _selection.Mark(rootUrl, RootUrlState.Bad);
                    if (attempt >= _selection.AllowedCount)
                    {
                        throw;
                    }
                }
            }
        }

        public void KeepOnlyRootUrls(string[] rootUrls)
        {
            _selection.KeepOnly(rootUrls);
        }

        public T UseBestRootUrl<T>(Func<string, T> rootUrlConsumer)
        {
            // The consumer is synchronous, so the returned task has already ended.
            T result = default;
            ExecuteWithBestRootUrl(rootUrl =>
            {
                result = rootUrlConsumer(rootUrl);

                return Task.CompletedTask;
            }).GetAwaiter().GetResult();

            return result;
        }
    }
}
