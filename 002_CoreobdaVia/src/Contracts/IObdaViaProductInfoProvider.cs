namespace Core.obdaVia.Contracts
{
    /// <summary>
    /// Every string member may be null, so consumers must handle missing product details.
    /// </summary>
    public interface IObdaViaProductInfoProvider
    {
        /// <summary>
        ///     Full broker name
        ///     (suitable to display to end users as is)
        /// </summary>
        string? BrokerName { get; }


        /// <summary>
        ///     Simplified broker name (should fit to file system path limitations, no spaces etc.)
        /// </summary>
        string? ImmutableSimplifiedBrokerName { get; }


        /// <summary>
        ///     Application name, e.g.
        ///     <br /><para><c>miriNex</c></para>
        /// </summary>
        string? ApplicationName { get; }


        /// <summary>
        ///     Application version, e.g.
        ///     <br /><para><c>3.7.3505</c></para>
        /// </summary>
        string? ThreeComponentVersion { get; }


        /// <summary>
        ///     Application version, e.g.
        ///     <br /><para><c>3.7</c></para>
        /// </summary>
        string? TwoComponentVersion { get; }


        /// <summary>
        ///     Application build revision, e.g.
        ///     <br /><para><c>50300</c></para>
        /// </summary>
        string? RevisionNumber { get; }
        /// <summary>
        /// Unlike the string members, this flag is never null.
        /// </summary>
        bool ShowTestTools { get; }


        /// <summary>
        ///     Determines if a client is built locally or on <c>TeamCity</c> build server
        /// </summary>
        bool IsLocalBuild { get; }
    }
}
