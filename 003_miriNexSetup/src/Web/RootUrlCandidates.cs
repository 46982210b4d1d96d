/*
 * Keeps the candidate root urls in three views: a priority order that can be rearranged, an
 * allowed subset that can be narrowed, and a health state per url. A url counts as usable when it
 * is allowed and not marked Bad. There is no locking here, so concurrent callers must serialize
 * access, as RootUrlSelection does under its single lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace miriNex.Setup.Web
{
    internal sealed class RootUrlCandidates
    {
        private readonly HashSet<string> _allowedRootUrls;
        private readonly List<string> _priorityOrderedRootUrls;
        private readonly Dictionary<string, RootUrlState> _rootUrlStates;
        private string _currentRootUrl;

        public RootUrlCandidates(string[] rootUrls)
        {
            // Duplicates are dropped with ordinal comparison, so urls differing only in case stay
            // distinct; for example {a, b, a} becomes {a, b}, and a starts as the current url.
            string[] candidates = rootUrls.Distinct(StringComparer.Ordinal).ToArray();
            if (candidates.Length == 0)
            {
                throw new ArgumentException("rootUrls does not have any root url.");
            }

            _priorityOrderedRootUrls = candidates.ToList();
            _allowedRootUrls = new HashSet<string>(candidates, StringComparer.Ordinal);
            // Every distinct url gets a state entry here and none is added later, so Mark throws
            // KeyNotFoundException for a url not passed to the constructor.
            _rootUrlStates = candidates.ToDictionary(rootUrl => rootUrl, _ => RootUrlState.Indeterminate, StringComparer.Ordinal);
            _currentRootUrl = candidates[0];
        }

        public int AllowedCount => _allowedRootUrls.Count;

        public int TotalCount => _priorityOrderedRootUrls.Count;

        public string CurrentRootUrl => _currentRootUrl;

        public bool IsCurrentUsable => IsUsable(_currentRootUrl);

        public string[] GetPriorityOrderedRootUrls()
        {
            return _priorityOrderedRootUrls.ToArray();
        }

        public string[] FilterKnown(string[] rootUrls)
        {
            var requested = new HashSet<string>(rootUrls, StringComparer.Ordinal);

            return _priorityOrderedRootUrls.Where(requested.Contains).ToArray();
        }

        public bool AllowedSetEquals(string[] rootUrls)
        {
            return _allowedRootUrls.SetEquals(rootUrls);
        }

        public bool IsAllowed(string rootUrl)
        {
            return _allowedRootUrls.Contains(rootUrl);
        }

        /// <summary>
        /// Removing first shrinks the list, so the index is clamped against the shorter count: with
        /// four urls, moving one to index 3 or beyond places it last.
        /// </summary>
        public void MoveToPriority(string rootUrl, int priorityIndex)
        {
            _priorityOrderedRootUrls.Remove(rootUrl);
            _priorityOrderedRootUrls.Insert(Math.Min(priorityIndex, _priorityOrderedRootUrls.Count), rootUrl);
        }

        public RootUrlState Mark(string rootUrl, RootUrlState state)
        {
            RootUrlState previousState = _rootUrlStates[rootUrl];
            _rootUrlStates[rootUrl] = state;

            return previousState;
        }

        /// <summary>
        /// Replaces the allowed set rather than intersecting it, so urls excluded earlier can
        /// become allowed again. The current url moves to the first kept url only when it falls
        /// outside the new set, and keptRootUrls must be non-empty or the indexing throws.
        /// </summary>
        public void UseOnly(string[] keptRootUrls)
        {
            _allowedRootUrls.Clear();
            foreach (string rootUrl in keptRootUrls)
            {
                _allowedRootUrls.Add(rootUrl);
            }

            if (!_allowedRootUrls.Contains(_currentRootUrl))
            {
                _currentRootUrl = keptRootUrls[0];
            }
        }

        public bool TryGetNextUsable(out string rootUrl)
        {
            // Scans in priority order, so a promoted url is chosen ahead of lower ones. It returns
            // false only when every url is disallowed or Bad.
            rootUrl = _priorityOrderedRootUrls.FirstOrDefault(IsUsable);

            return rootUrl != null;
        }

        public string GetHighestPriorityAllowed()
        {
            // Throws InvalidOperationException if no url in the priority list is allowed.
            return _priorityOrderedRootUrls.First(_allowedRootUrls.Contains);
        }

        public void SetCurrentRootUrl(string rootUrl)
        {
            _currentRootUrl = rootUrl;
        }

        public void ResetEveryRootUrl()
        {
            foreach (string rootUrl in _priorityOrderedRootUrls)
            {
                _rootUrlStates[rootUrl] = RootUrlState.Indeterminate;
            }
        }

        private bool IsUsable(string rootUrl)
        {
            return _allowedRootUrls.Contains(rootUrl) && _rootUrlStates[rootUrl] != RootUrlState.Bad;
        }
    }
}
