/*
 * Carries the names and paths that AlgoFileAssociationService turns into a single file association
 * registration.
 */
namespace miriNex.Setup.Registry
{
    public record AlgoFileAssociationOptions(
        string FriendlyProductName,
        string ImmutableSimplifiedBrokerName,
        string ImmutableApplicationName,
        string ExecutablePath,
        string AlgoIconPath);
}
