/*
 * Decides which root url requests should use, guarding one RootUrlCandidates instance with a
 * single lock so probe callbacks and request code can call in from different threads. Probe
 * results reorder the candidates: responders move to the front in the order they answered, and
 * silent urls move to the back. The first allowed responder becomes the current url. Reading
 * CurrentRootUrl falls through to the next usable url when the current one is marked Bad, and once
 * all are Bad it resets every mark and starts again from the top.
 */
using System.Globalization;
using miriNex.Setup.Diagnostic;
using Core.Framework.Extension.Exceptions;

namespace miriNex.Setup.Web
{
    internal sealed class RootUrlSelection
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(RootUrlSelection));

        private readonly RootUrlCandidates _rootUrls;
        private readonly object _syncObject = new object();
        /// <summary>
        /// Set by the first allowed successful probe and never cleared, so later responders only
        /// change the order, not the current url.
        /// </summary>
        private bool _isProbeWinnerSelected;
        /// <summary>
        /// Counts every successful probe, including disallowed ones, and is the slot the next
        /// responder moves to, so responders end up at indexes 0, 1, 2 in the order they answered.
        /// </summary>
        private int _probeRespondedCount;

        public RootUrlSelection(string[] rootUrls)
        {
            _rootUrls = new RootUrlCandidates(rootUrls);
        }

        public int AllowedCount
        {
            get
            {
                lock (_syncObject)
                {
                    return _rootUrls.AllowedCount;
                }
            }
        }

        public string CurrentRootUrl
        {
            get
            {
                lock (_syncObject)
                {
                    // This getter can change state: when the current url is not usable it switches
                    // to another, logs the change, and returns the new url.
                    return _rootUrls.IsCurrentUsable ? _rootUrls.CurrentRootUrl : SwitchToNextRootUrl();
                }
            }
        }

        public string[] GetPriorityOrderedRootUrls()
        {
            lock (_syncObject)
            {
                return _rootUrls.GetPriorityOrderedRootUrls();
            }
        }

        public void Mark(string rootUrl, RootUrlState state)
        {
            lock (_syncObject)
            {
                // When reached from PromoteRespondedRootUrl the lock is already held; C# monitors
                // are reentrant, so taking it again does not deadlock.
                RootUrlState previousState = _rootUrls.Mark(rootUrl, state);
                if (previousState != state)
                {
                    Logger.Info(rootUrl + " mark changed " + previousState + " -> " + state);
                }
            }
        }

        public void KeepOnly(string[] rootUrls)
        {
            lock (_syncObject)
            {
                // Unknown urls are dropped, and the kept ones follow the current priority order
                // rather than the order given.
                string[] keptRootUrls = _rootUrls.FilterKnown(rootUrls);
                if (keptRootUrls.Length == 0)
                {
                    Logger.Warn("None of the root urls to keep (" + string.Join(", ", rootUrls) + ") is known, the restriction is ignored.", false);

                    return;
                }

                if (_rootUrls.AllowedSetEquals(keptRootUrls))
                {
                    Logger.Info("The root urls in use already are " + string.Join(", ", keptRootUrls) + ", the restriction changes nothing.");

                    return;
                }

                UseOnlyRootUrls(keptRootUrls);
            }
        }

        public void ApplyProbeResult(RootUrlProbeResult probeResult)
        {
            lock (_syncObject)
            {
                if (probeResult.IsSuccessful)
                {
                    PromoteRespondedRootUrl(probeResult);

                    return;
                }

                DemoteSilentRootUrl(probeResult);
            }
        }

        private void PromoteRespondedRootUrl(RootUrlProbeResult probeResult)
        {
            Mark(probeResult.RootUrl, RootUrlState.Good);
            // The url is moved even when it is outside the restriction, so it already ranks high
            // if a later KeepOnly allows it again.
            _rootUrls.MoveToPriority(probeResult.RootUrl, _probeRespondedCount);
            _probeRespondedCount = checked(_probeRespondedCount + 1);

            string responseSummary = "responded to the probe in " + probeResult.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture) + "ms";

            if (!_rootUrls.IsAllowed(probeResult.RootUrl))
            {
                Logger.Info(probeResult.RootUrl + " " + responseSummary + ", but it is outside the current root url restriction.");

                return;
            }

            if (_isProbeWinnerSelected)
            {
                Logger.Info(probeResult.RootUrl + " " + responseSummary + " and was queued as a fallback.");

                return;
            }

            _isProbeWinnerSelected = true;
            SetCurrentRootUrl(probeResult.RootUrl, "it " + responseSummary + " before the others");
        }

        private void DemoteSilentRootUrl(RootUrlProbeResult probeResult)
        {
            // TotalCount - 1 is the last index, and because MoveToPriority removes before
            // inserting, the url lands last; a url demoted later ends up below one demoted
            // earlier.
            _rootUrls.MoveToPriority(probeResult.RootUrl, checked(_rootUrls.TotalCount - 1));

            Logger.Info(probeResult.RootUrl + " did not respond to the probe within " + probeResult.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture) + "ms and was moved to the lowest priority.");
        }

        private void UseOnlyRootUrls(string[] keptRootUrls)
        {
            string previousRootUrl = _rootUrls.CurrentRootUrl;

            _rootUrls.UseOnly(keptRootUrls);

            Logger.Info("The root urls in use are set to " + string.Join(", ", keptRootUrls) + ".");

            LogRootUrlChange(previousRootUrl, _rootUrls.CurrentRootUrl, "the root urls in use changed");
        }

        private string SwitchToNextRootUrl()
        {
            // For example, with a, b and c all marked Bad, TryGetNextUsable fails, every mark
            // returns to Indeterminate, and the highest-priority allowed url is used again.
            if (!_rootUrls.TryGetNextUsable(out string rootUrl))
            {
                Logger.Info("Every root url failed, all of them are retried starting from the highest priority one.");
                _rootUrls.ResetEveryRootUrl();
                rootUrl = _rootUrls.GetHighestPriorityAllowed();
            }

            SetCurrentRootUrl(rootUrl.NotNull(), "the previously used root url failed");

            return rootUrl.NotNull();
        }

        private void SetCurrentRootUrl(string rootUrl, string reason)
        {
            string previousRootUrl = _rootUrls.CurrentRootUrl;
            _rootUrls.SetCurrentRootUrl(rootUrl);

            LogRootUrlChange(previousRootUrl, rootUrl, reason);
        }

        private static void LogRootUrlChange(string previousRootUrl, string rootUrl, string reason)
        {
            // Uses ordinal comparison, like RootUrlCandidates, so only a real change of url is
            // logged.
            if (string.Equals(previousRootUrl, rootUrl, System.StringComparison.Ordinal))
            {
                return;
            }

            Logger.Info("Current root url changed " + previousRootUrl + " -> " + rootUrl + " because " + reason + ".");
        }
    }
}
