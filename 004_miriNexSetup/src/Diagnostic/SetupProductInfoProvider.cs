/*
 * Holds product naming, version and build flags passed in at construction and exposes them
 * read-only. One instance therefore gives the same answers for its whole life.
 */
using Core.obdaVia.Contracts;

namespace miriNex.Setup.Diagnostic
{
    public class SetupProductInfoProvider : IObdaViaProductInfoProvider
    {
        /// <summary>
        /// Values are stored exactly as given, with no checks. A null or empty string passes
        /// straight through to anyone reading the matching property.
        /// </summary>
        public SetupProductInfoProvider(
            string brokerName,
            string immutableSimplifiedBrokerName,
            string applicationName,
            string threeComponentVersion,
            string twoComponentVersion,
            string revisionNumber,
            bool showTestTools,
            bool isLocalBuild)
        {
            BrokerName = brokerName;
            ImmutableSimplifiedBrokerName = immutableSimplifiedBrokerName;
            ApplicationName = applicationName;
            ThreeComponentVersion = threeComponentVersion;
            TwoComponentVersion = twoComponentVersion;
            RevisionNumber = revisionNumber;
            ShowTestTools = showTestTools;
            IsLocalBuild = isLocalBuild;
        }

        public string BrokerName { get; }
        public string ImmutableSimplifiedBrokerName { get; }
        public string ApplicationName { get; }
        public string ThreeComponentVersion { get; }
        public string TwoComponentVersion { get; }
        public string RevisionNumber { get; }
        public bool ShowTestTools { get; }
        public bool IsLocalBuild { get; }
    }
}
